/*
 * The result of one clash: an identifier, the two entities involved, a general status, and the
 * clashing shape.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis
{
    public interface IClashInfo
    {
        string Identifier { get; set; }
        EntityMarker ClashEntity1 { get; }
        EntityMarker ClashEntity2 { get; }
        GeneralClashStatus ClashStatus { get; }
        CompositeShape ClashingProfile { get; }
    }
}
