/*
 * Draws slope symbols as perpendicular lines dropped from mark points along the drawing area's top
 * line and clipped to the platform boundary, with cut and fill drawn the same way. Mark points
 * come from GetMarkPoints at a fixed interval, and the lines alternate between full and half
 * length.
 */
namespace DALSARIO.EW3D.EWReport.AutoslopeDraw.SlopeSymbols
{
    using System.Collections.Generic;

    using DALSARIO.Geometry;

    using VectorDraw.Geometry;
    using VectorDraw.Professional.vdFigures;
    using VectorDraw.Professional.vdObjects;
    using VectorDraw.Professional.vdPrimaries;

    public class StandardLineSymbol : SlopeSymbol
    {
        /// <summary>
        /// Spacing between mark points along the top line, in drawing units.
        /// </summary>
        public double Interval = 4000d;

        public StandardLineSymbol(vdDocument document)
            : base(document)
        {
        }

        private List<vdFigure> DrawSymbol(DrawingArea drawingBound, Polygon3D polyBound, vdLayer layer)
        {
            var entities = new List<vdFigure>();
            var topLine = (LineD)drawingBound.TopLine;
            bool flag = true;
            var markPoints = this.GetMarkPoints(topLine, this.Interval);
            for (int i = 0; i < markPoints.Count; i++)
            {
                var pt = markPoints[i];
                var len = topLine.StartPoint.Distance(pt);
                // Fixed-length perpendicular at the mark; GetLine below cuts it to the platform
                // boundary when it crosses that boundary twice.
                var perpLine = topLine.GetPerpLine(len, -10000);
                // Toggled before use, so the first line keeps full length, the second is halved,
                // and so on; a single mark is always halved.
                flag = !flag;
                if (markPoints.Count == 1)
                {
                    flag = true;
                }

                var sym = this.GetLine(polyBound, perpLine.StartPoint, perpLine.EndPoint);
                if (sym.Length != 0)
                {
                    if (flag)
                    {
                        // Moves the end point to the line's midpoint, halving the line.
                        sym.EndPoint = sym.StartPoint + (sym.UnitVector() * (sym.Length * 0.5));
                    }

                    var drawSym = this.GetEntity<vdLine>();
                    drawSym.StartPoint = new gPoint(sym.StartPoint.X, sym.StartPoint.Y, drawingBound.GetZ(sym.StartPoint));
                    drawSym.EndPoint = new gPoint(sym.EndPoint.X, sym.EndPoint.Y, drawingBound.GetZ(sym.EndPoint));
                    drawSym.Layer = layer;
                    entities.Add(drawSym);
                }
            }

            return entities;
        }

        private List<PointD> GetMarkPoints(LineD referenceLine, double interval)
        {
            var markPoints = new List<PointD>();
            var l = referenceLine.Length;
            // Lines shorter than twice the interval get one mark at the midpoint; e.g. length 7000
            // with interval 4000 gives 3000 < 3500.
            if (l - interval < l / 2)
            {
                return new List<PointD> { referenceLine.MidPoint };
            }

            // Otherwise marks fall at each whole interval with both ends excluded: length 10000
            // gives ceil(2.5) = 3, so marks at 4000 and 8000.
            var numOfMarkPoint = (int)System.Math.Ceiling(referenceLine.Length / interval);
            for (int i = 1; i < numOfMarkPoint; i++)
            {
                markPoints.Add(referenceLine.Interpolate_Abs(i * interval));
            }

            return markPoints;
        }

        protected override List<vdFigure> DrawCut(DrawingArea drawingBound, Polygon3D currentPlatformBound3D, vdLayer layer)
        {
            return this.DrawSymbol(drawingBound, currentPlatformBound3D, layer);
        }

        protected override List<vdFigure> DrawFill(DrawingArea drawingBound, Polygon3D currentPlatformBound3D, vdLayer layer)
        {
            return this.DrawSymbol(drawingBound, currentPlatformBound3D, layer);
        }
    }
}
