/*
 * Supplies the earthworks level rows of the vertical detailing table. The base renderer lays out
 * the header and the chainage labels, and this subclass gives the road's earthworks level at each
 * chainage as the printed value.
 */
using DALSARIO.Geometry;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.Parameters.Road;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class EarthworksLevelRenderer: RoadLevelRenderer
    {
        public EarthworksLevelRenderer(IRoadString rs) : this(rs, "Earthwork Level") { }

        public EarthworksLevelRenderer(IRoadString rs, string tableName, bool startChainageZero = false, double offset = 0) : base(rs, tableName, startChainageZero, offset) { }

        protected override double GetElevation(double currCH)
        {
            return Road.GetEarthWorksLevel(currCH);
        }
    }
}
