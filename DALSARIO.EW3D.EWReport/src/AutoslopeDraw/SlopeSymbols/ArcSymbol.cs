/*
 * Draws a slope symbol as a row of arcs along the drawing area's bottom line, each arc spanning
 * two radii of that line, with cut and fill drawn the same way. The arcs and the platform boundary
 * are wrapped together into one composite object on the given layer.
 */
namespace DALSARIO.EW3D.EWReport.AutoslopeDraw.SlopeSymbols
{
    using System.Collections.Generic;

    using DALSARIO.Geometry;
    using DALSARIO.Parameters;

    using VectorDraw.Professional.vdObjects;
    using VectorDraw.Professional.vdPrimaries;

    public class ArcSymbol : SlopeSymbol
    {
        /// <summary>
        /// Arc radius, taken from the slope height; zero means the radius is derived from the
        /// drawing area instead.
        /// </summary>
        private readonly double _radius;

        public ArcSymbol(vdDocument document, double slopeHeight)
            : base(document)
        {
            this._radius = slopeHeight;
        }

        protected override List<vdFigure> DrawCut(DrawingArea drawingBound, Polygon3D currentPlatformBound3D, vdLayer layer)
        {
            return new List<vdFigure>() { this.CreatePolyHatch(currentPlatformBound3D, drawingBound, layer) };
        }

        private VDrawCompositeObject.ArcSingleLayerObject CreatePolyHatch(
            Polygon3D platformBound,
            DrawingArea drawingBound,
            vdLayer layer)
        {
            var referenceLine = drawingBound.BottomLine;
            var radius = this._radius;

            // With no slope height, the radius becomes the distance between the midpoints of the
            // top and bottom lines.
            if (radius == 0)
            {
                var straightLine = new Line3D(drawingBound.TopLine.MidPoint, drawingBound.BottomLine.MidPoint);
                radius = straightLine.Length;
            }

            var refLine = (LineD)referenceLine;
            // +1 or -1 depending on which side of the bottom line the top line's start lies, so
            // the side the arcs bulge to follows the drawing area's orientation.
            var inOut = refLine.IsPtOnRightSide((PointD)drawingBound.TopLine.StartPoint) ? 1 : -1;
            var results = new List<Arc3D>();

            // Each arc covers 2 * radius of the line, rounded up; e.g. length 10 and radius 2
            // gives ceil(2.5) = 3 arcs, the last ending at 12.
            var numOfArcRequired = (int)System.Math.Ceiling(referenceLine.Length / (2 * radius));
            for (var i = 0; i < numOfArcRequired; i++)
            {
                var refL = (LineD)referenceLine;
                var ptOnRefLine = refL.Interpolate_Abs(2 * i * radius);
                // Fraction of the line length at this arc's middle; e.g. radius 2, i = 1, length
                // 10 gives (2 + 4) / 10 = 0.6.
                var dim = (radius + (2 * i * radius)) / refL.Length;
                var ptDotPerp = refL.GetPerpPoint((inOut * radius), dim);
                var ptOnRefLine2 = refL.Interpolate_Abs(2 * radius * (i + 1));

                var arc = Arc3D.CreateArc(
                    new Point3D(ptOnRefLine, drawingBound.GetZ(ptOnRefLine)),
                    new Point3D(ptDotPerp, drawingBound.GetZ(ptDotPerp)),
                    new Point3D(ptOnRefLine2, drawingBound.GetZ(ptOnRefLine2)));

                results.Add(arc);
            }

            return new VDrawCompositeObject.ArcSingleLayerObject(
                platformBound,
                results,
                layer);
        }

        protected override List<vdFigure> DrawFill(DrawingArea drawingBound, Polygon3D currentPlatformBound3D, vdLayer layer)
        {
            return new List<vdFigure>() { this.CreatePolyHatch(currentPlatformBound3D, drawingBound, layer) };
        }
    }
}
