using DALSARIO.Geometry;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;

namespace DALSARIO.Road.Engine.EntityEngines.Vertical
{
    /// <summary>
    /// Engine over one vertical grade line between two vertical points (X is the chainage, Y the
    /// level). Its length is the chainage between the points.
    /// </summary>
    public class VerticalLineEngine
        : LineEngineBase<VerticalPoint, VerticalLine, VerticalCurve, VerticalLineEngine, VerticalCurveEngine>
    {
        public VerticalLineEngine(VerticalLine data,
            EngineMapping<VerticalLine, VerticalCurve, VerticalLineEngine, VerticalCurveEngine> mapping,
            HorizontalAlignmentEngine horizontal)
            : base(data, mapping)
        {
        }

        [Delegator(nameof(Line))]
        public override double Length => FromPoint == null || ToPoint == null ? 0 : ToPoint.X - FromPoint.X;

        /// <summary>
        /// The first line starts at the chainage of its first point.
        /// </summary>
        [Delegator(nameof(FromPoint), nameof(VerticalPoint.Position))]
        public override double BaseChainage => FromPoint?.X ?? 0;

        /// <summary>
        /// Grade in percent; NaN when both points stand at the same chainage.
        /// </summary>
        [Delegator(nameof(Line))]
        public double Gradient => Length == 0 ? double.NaN : (ToPoint.Y - FromPoint.Y) / Length * 100;

        public override PointD PointAt(double chainage)
        {
            return new PointD(chainage, FromPoint.Y + (chainage - FromPoint.X) * Gradient / 100);
        }
    }
}
