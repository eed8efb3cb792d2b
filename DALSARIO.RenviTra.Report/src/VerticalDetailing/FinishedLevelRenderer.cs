/*
 * Supplies the finished level rows of the vertical detailing table; the base renderer handles the
 * header and chainage layout, and this subclass reads each printed value from the road's elevation
 * at that chainage.
 */
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.Parameters.Road;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class FinishedLevelRenderer: RoadLevelRenderer
    {
        public FinishedLevelRenderer(IRoadString rs) : this(rs, "Finished Level") { }

        public FinishedLevelRenderer(IRoadString rs, string tableName, bool startChainageZero = false, double offset = 0) : base(rs, tableName, startChainageZero, offset) { }

        protected override double GetElevation(double currCH)
        {
            return Road.GetElevation(currCH);
        }
    }
}
