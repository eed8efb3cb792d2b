/*
 * One crossing point between an upper and a lower pipe, recorded by PipeVerticalClash. The entity
 * markers and the highlight profile are read through Parent, so Parent must be set before those
 * properties are used.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.CollisionDetection;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data;
using DALSARIO.Utilities.Extension;
using System.Linq;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis
{
    public class PipeClash : IClashInfo
    {
        #region Properties

        public PipeVerticalClash Parent { get; set; }
        public Point3D Location { get; set; }
        public double VerticalClearance { get; set; }
        public VerticalClashStatus State { get; set; }
        public string Identifier { get; set; }
        public EntityMarker ClashEntity1 => Parent.ClashEntity1;
        public EntityMarker ClashEntity2 => Parent.ClashEntity2;
        /// <summary>
        /// A new composite of both pipes' original outlines is built on every read.
        /// </summary>
        public CompositeShape ClashingProfile => new CompositeShape(new IHighlightShape[]
            { new LineShape(Parent.Upper.ShapeOriginal), new LineShape(Parent.Lower.ShapeOriginal) });

        public GeneralClashStatus ClashStatus
        {
            get
            {
                // Intersect is checked first, so it overrides any other flag set with it. A Clash
                // flag or a slope warning counts only as Tolerance.
                if (State.HasFlag(VerticalClashStatus.Intersect))
                    return GeneralClashStatus.Clash;

                if (State.HasFlag(VerticalClashStatus.Clash))
                    return GeneralClashStatus.Tolerance;

                if (State.HasFlag(VerticalClashStatus.SlopeWarning))
                    return GeneralClashStatus.Tolerance;

                return GeneralClashStatus.NoClash;
            }
        }
        #endregion

    }
}
