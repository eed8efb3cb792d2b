/*
 * Draws the original ground line as one polyline clipped to a chainage window. Ground levels are
 * samples spaced GroundValueInterval apart from chainage zero. Each segment that crosses the
 * window is trimmed at the window's edges by linear interpolation. Chainages are shifted so the
 * window start is x = 0, and levels are measured from the datum, with both scaled. Samples that
 * are NaN are skipped, which leaves the polyline joining across them.
 */
using System.Linq;
using DALSARIO.Geometry;
using System.Collections.Generic;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.Parameters.Road;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class GroundLevelDrawer : RendererBase 
    {
        private readonly double _y;
        private readonly double _startChainage;
        private readonly double _endChainage;

        public GroundLevelDrawer(double y, double start, double end)
        {
            _y = y;
            _startChainage = start;
            _endChainage = end;
        }

        public override IEnumerable<vdFigure> Draw()
        {
            vdLayer oglLinelyr = GetLayer(LineLayerEnum.OGL);

            //Draw polyline
            var poly = new vdPolyline { Layer = oglLinelyr };
            poly.PenColor = new vdColor(vdColor.ColorType.ByLayer);

            // With no samples nothing is yielded at all; otherwise a polyline is always yielded,
            // even if no vertices were appended.
            var groundLevels = Road.GetGroundLevels().ToList();
            if (!groundLevels.Any())
                yield break;

            //Initialize polyline
            var prevPt = new PointD(0, groundLevels[0]);
            var interval = Road.GroundValueInterval;

            //Draw ground level polyline
            for (int i = 1; i < groundLevels.Count; i++)
            {
                // Sample i sits at chainage i * interval, so index 0 is chainage 0 and seeds
                // prevPt.
                var currDist = i * interval;
                var currPt = new PointD(currDist, groundLevels[i]);

                if (currDist <= _startChainage)
                {
                    prevPt = currPt;
                    continue;
                }

                //Trimming
                var startPt = prevPt;
                // Example: interval 20, start 30. Sample 1 at 20 is skipped, then the segment from
                // 20 to 40 is cut at t = (30 - 20) / 20 = 0.5, giving the left-end point at
                // chainage 30.
                if (prevPt.X < _startChainage)
                {
                    var line = new LineD(prevPt, currPt);
                    startPt = line.Interpolate((_startChainage - prevPt.X) / (currPt.X - prevPt.X));
                    startPt.X = _startChainage;
                }

                var endPt = currPt;
                if (currPt.X > _endChainage)
                {
                    var line = new LineD(prevPt, currPt);
                    endPt = line.Interpolate((_endChainage - prevPt.X) / (currPt.X - prevPt.X));
                    endPt.X = _endChainage;
                }

                //Exception handling: Draw only if other point is not NaN.
                if (startPt.X == _startChainage && !double.IsNaN(startPt.Y))
                {
                    // The left end maps to x = 0, and y is _y plus the level above the datum times
                    // the vertical scale.
                    poly.AppendVertex(new Vertex(0, _y + (startPt.Y - Datum) * Settings.VerticalScale, 0));
                }
                if (!double.IsNaN(endPt.Y))
                {
                    poly.AppendVertex(new Vertex((endPt.X - _startChainage) * Settings.HorizontalScale, _y + (endPt.Y - Datum) * Settings.VerticalScale, 0));
                }
                // Once a segment reaches the window end, the remaining samples are not read.
                if (endPt.X == _endChainage)
                {
                    break;
                }

                prevPt = currPt;
            }

            yield return poly;
        }
    }
}
