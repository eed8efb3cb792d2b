/*
 * Draws the road's vertical geometry as one centreline polyline for the chainage window and top y
 * given at construction. Points are clipped by LineHelper.ClippedPolyline and then scaled. An
 * elevation of 105 over a datum of 100 at vertical scale 10 lands 50 above the top line. Nothing
 * is yielded when the road has no vertical geometry.
 */
using DALSARIO.Geometry;
using DALSARIO.Parameters.Road;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.VectorDrawUtilities;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class VertCurveDrawer : RendererBase
    {
        private readonly double _y;     // y-coordinate of the top line of this part
        private readonly double _startChainage;
        private readonly double _endChainage;

        public VertCurveDrawer(double y, double start, double end)
        {
            _y = y;
            _startChainage = start;
            _endChainage = end;
        }

        public override IEnumerable<vdFigure> Draw()
        {

            List<PointD> lsPts = Road.GetGeometryVert();
            vdLayer vdlVPT = GetLayer(LineLayerEnum.Centreline);

            if (lsPts != null)
            {
                vdPolyline poly = new vdPolyline();
                var points = LineHelper.ClippedPolyline(lsPts, _startChainage, _endChainage, Road);
                // Datum is read inside the lambda, so it is recomputed for every point as the
                // sequence is enumerated.
                var scaledPoints = points.Select(p => new PointD((p.X - _startChainage) * Settings.HorizontalScale, _y + (p.Y - Datum) * Settings.VerticalScale));

                using (var blk = new vdBlock())
                {
                    yield return DrawHelper.AddPolyline(Doc, blk, scaledPoints, vdlVPT, VdConstSplineFlag.SFlagSTANDARD);
                }
            }
        }
    }
}
