/*
 * Builds an inverted L wall section as one closed, hatched polyline. The stem is TopWidth wide,
 * and a slab Height1 thick runs BottomWidth past the stem on the +X side. The constructor fills
 * the four sizes from design.Dimensions or from defaults. Draw takes the point LevelTopWall
 * returns, measures the height to lowerPoint, and walks nine vertices around the outline.
 */
using DALSARIO.Parameters.EW3D;
using DALSARIO.Geometry;
using System.Collections.Generic;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.EWReport.View
{
    public class InvertedLShapeWallRenderer : BaseWallRender
    {
        public InvertedLShapeWallRenderer(IRetainingWallDesign design) : base(design)
        {
            // Dimensions are read by position as TopWidth, Height1, BottomWidth, Height2. Any
            // array with fewer than four entries is ignored, and all four sizes take the defaults.
            if (design.Dimensions.Length >= 4)
            {
                TopWidth = design.Dimensions[0];
                Height1 = design.Dimensions[1];
                BottomWidth = design.Dimensions[2];
                Height2 = design.Dimensions[3];
            }
            else
            {
                TopWidth = 2000.0;
                Height1 = 1500.0;
                BottomWidth = 8000.0;
                Height2 = 1500.0;
            }
        }

        public string Name => "Inverted L-Shape";
        public double TopWidth { get; set; }
        public double Height1 { get; set; }
        public double BottomWidth { get; set; }
        public double Height2 { get; set; }

        public override List<vdFigure> Draw(PointD higherPoint, PointD lowerPoint, PointD higherLevelDirection,
            DrawingSettings drawingSettings)
        {
            var topLeftPoint = LevelTopWall(higherPoint,
                new LineD(higherPoint, new PointD(higherPoint.X - TopWidth, higherPoint.Y)), higherLevelDirection);

            // Height is the straight-line distance, not only the Y difference, so a horizontal
            // offset between the two points adds to it.
            var height = topLeftPoint.Distance(lowerPoint);
            // With the defaults, height 5000 and topLeftPoint (0,0), the points are: topRight
            // (-2000,0), topToUnder (-2000,-5000), leftUnder (-2000,-8000), topLeft2 (8000,-8000),
            // topRight2 (8000,-6500), topToUnderRight (0,-6500), bottomRight (0,-5000) and
            // bottomLeft (0,0).
            var topRightPoint = new PointD(topLeftPoint.X - TopWidth, topLeftPoint.Y);
            var topToUnderPoint = new PointD(topRightPoint.X, topRightPoint.Y - height);
            var leftUnderPoint = new PointD(topToUnderPoint.X, topToUnderPoint.Y - (Height1 + Height2));
            var topLeftPoint2 = new PointD(leftUnderPoint.X + TopWidth + BottomWidth, leftUnderPoint.Y);
            var topRightPoint2 = new PointD(topLeftPoint2.X, topLeftPoint2.Y + Height1);
            var topToUnderRightPoint = new PointD(topRightPoint2.X - BottomWidth, topRightPoint2.Y);
            var bottomRightPoint = new PointD(topToUnderRightPoint.X, topToUnderRightPoint.Y + Height2);
            // Each later step undoes an earlier offset, so bottomLeftPoint lands exactly on
            // topLeftPoint. The stem's +X face therefore spans height + Height2 down to the slab
            // top.
            var bottomLeftPoint = new PointD(bottomRightPoint.X, bottomRightPoint.Y + height);

            var shape = new vdPolyline();
            shape.AppendVertex(new Vertex(topLeftPoint.X, topLeftPoint.Y, 0));
            shape.AppendVertex(new Vertex(topRightPoint.X, topRightPoint.Y, 0));
            shape.AppendVertex(new Vertex(topToUnderPoint.X, topToUnderPoint.Y, 0));
            shape.AppendVertex(new Vertex(leftUnderPoint.X, leftUnderPoint.Y, 0));
            shape.AppendVertex(new Vertex(topLeftPoint2.X, topLeftPoint2.Y, 0));
            shape.AppendVertex(new Vertex(topRightPoint2.X, topRightPoint2.Y, 0));
            shape.AppendVertex(new Vertex(topToUnderRightPoint.X, topToUnderRightPoint.Y, 0));
            shape.AppendVertex(new Vertex(bottomRightPoint.X, bottomRightPoint.Y, 0));
            shape.AppendVertex(new Vertex(bottomLeftPoint.X, bottomLeftPoint.Y, 0));

            shape.Layer = drawingSettings.Layer;
            // The polyline gets its own clone of the settings' hatch rather than sharing the
            // object held by drawingSettings.
            shape.HatchProperties = drawingSettings.HatchProperties.Clone() as vdHatchProperties;
            shape.Flag = VdConstPlineFlag.PlFlagCLOSE;
            return new List<vdFigure> { shape };
        }
    }
}
