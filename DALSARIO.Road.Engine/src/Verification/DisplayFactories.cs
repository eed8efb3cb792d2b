/*
 * Groups the display factories that verification classes use to build the displays attached to
 * their outputs. It holds settable properties and no logic, so any factory not assigned by the
 * caller stays null. Consumers pick the factory for the entity they report on;
 * IndividualJunctionVerification hands RoadString, VertPoint and Junction to its junction checks.
 */
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Junctions;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Data.Entities.Superelevation;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;
using DALSARIO.Road.Engine.EntityEngines.Vertical;

namespace DALSARIO.Road.Engine.Verification
{
  /// <summary>
  /// Both single-entity factories and IEnumerable factories exist for points and curves, so a check
  /// can point at one entity or at several.
  /// </summary>
  public class DisplayFactories
  {
    public IEntityDisplayFactory<HorizontalPoint> HorzPoint { get; set; }
    public IEntityDisplayFactory<IEnumerable<HorizontalPoint>> HorzPoints { get; set; }
    public IEntityDisplayFactory<HorizontalLine> HorzLine { get; set; }
    public IEntityDisplayFactory<HorzCurveEngine> HorzCurve { get; set; }
    public IEntityDisplayFactory<IEnumerable<HorzCurveEngine>> HorzCurves { get; set; }
    public IEntityDisplayFactory<VerticalPoint> VertPoint { get; set; }
    public IEntityDisplayFactory<IEnumerable<VerticalPoint>> VertPoints { get; set; }
    public IEntityDisplayFactory<VerticalLine> VertLine { get; set; }
    public IEntityDisplayFactory<VerticalLineEngine> VertLineEngine { get; set; }
    public IEntityDisplayFactory<VerticalCurveEngine> VertCurve { get; set; }
    public IEntityDisplayFactory<IEnumerable<VerticalCurveEngine>> VertCurves { get; set; }
    public IEntityDisplayFactory<RoadString> RoadString { get; set; }
    public IEntityDisplayFactory<RoadStringEngine> RoadStringEngine { get; set; }
    public IEntityDisplayFactory<JunctionT> Junction { get; set; }
    public IEntityDisplayFactory<IEnumerable<IMarkedEntity>> RoadEntities { get; set; }
    public IEntityDisplayFactory<RoadOffsetItem> RoadOffsetItem { get; set; }
    /// <summary>
    /// Superelevation uses its own factory interface; HorizontalCurveVerification passes it a
    /// display built by the curve factory, so it layers on top of an entity display.
    /// </summary>
    public ISuperelevationDisplayFactory Superelevation { get; set; }
  }
}
