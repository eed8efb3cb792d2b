/*
 * Renders a wall cross-section along a reference line. It picks a renderer by the design name and
 * always draws from the higher end point to the lower one. When the reference line rises from
 * start to end, it reverses the line, draws, then mirrors the figures about a vertical axis
 * through the reference start X. Unknown design names yield an empty list.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.EWReport.View
{
    public class WallCutSectionRenderer
    {
        public ICollection<vdFigure> Render(LineD reference, PointD firstLevelDirection, PointD secondLevelDirection, IRetainingWallDesign retainingWallDesign, DrawingSettings drawingSettings)
        {
            // A line whose start is lower than its end is reversed, so the renderer always
            // receives the higher point first.
            var rightToLeft = reference.StartPoint.Y < reference.EndPoint.Y;

            var direction = rightToLeft ? reference.Reverse() : reference;

            // The second level direction has its Y negated, e.g. (1, 0.2) becomes (1, -0.2).
            var topWallDirection = rightToLeft
                ? new PointD(secondLevelDirection.X, -secondLevelDirection.Y)
                : firstLevelDirection;

            var wallRenderer = GetWallRenderer(retainingWallDesign);
            if (wallRenderer == null)
                return new List<vdFigure>();

            var wallCutSectionDrawings = wallRenderer.Draw(direction.StartPoint, direction.EndPoint, topWallDirection, drawingSettings);

            if (!rightToLeft)
                return wallCutSectionDrawings;

            var flippedWall = FlipWall(reference, wallCutSectionDrawings);
            return flippedWall;
        }

        /// <summary>
        /// Matches exact, case-sensitive names; any other name returns null.
        /// </summary>
        private static IWallRenderer GetWallRenderer(IRetainingWallDesign design)
        {
            switch (design.Name)
            {
                case "Trapezoid":
                    return new TrapezoidWallRenderer(design);
                case "L-Shape":
                    return new ShapeLWallRenderer(design);
                case "Inverted L-Shape":
                    return new InvertedLShapeWallRenderer(design);
                case "Inverted T-Shape":
                    return new InvertedTShapeWallRenderer(design);
                case "I-Shape":
                    return new ShapeIWallRenderer(design);
                case "Soil Nail":
                    return new SoilNailWallRenderer(design);
                case "L & I-Shape":
                    return new LAndIShapeWallRenderer(design);
                case "L & Soil Nail":
                    return new LSoilNailWallRenderer(design);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Render calls this only when start Y is below end Y, so there the early return never
        /// triggers. Equal Y values never reach this method.
        /// </summary>
        private List<vdFigure> FlipWall(LineD referenceLine, List<vdFigure> wallEntities)
        {
            if (referenceLine.StartPoint.Y > referenceLine.EndPoint.Y)
                return wallEntities;

            var toOrigin = new Matrix();
            toOrigin.TranslateMatrix(-referenceLine.StartPoint.X, 0, 0);

            var onlyFlipping = new Matrix();
            onlyFlipping.RotateYMatrix(Math.PI);

            var backToOriginal = new Matrix();
            backToOriginal.TranslateMatrix(referenceLine.StartPoint.X, 0, 0);

            // The combined transform shifts start X to the origin, rotates π about the Y axis and
            // shifts back, mirroring X about start X. For example, with start X 100, x 130 becomes
            // 70.
            var flip = toOrigin * onlyFlipping * backToOriginal;

            wallEntities.ForEach(p => p.Transformby(flip));
            return wallEntities;
        }
    }
}
