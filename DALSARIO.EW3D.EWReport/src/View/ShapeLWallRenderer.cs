/*
 * Builds an L-shaped wall section as one closed, hatched polyline. A stem TopWidth wide has a slab
 * Height2 thick that reaches BottomWidth past it toward -X, the opposite side from
 * InvertedLShapeWallRenderer's slab. The four sizes use the same Dimensions order and defaults as
 * that class. Draw measures the height from the LevelTopWall point to lowerPoint and walks nine
 * vertices.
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
    public class ShapeLWallRenderer : BaseWallRender
    {
        public ShapeLWallRenderer(IRetainingWallDesign design) : base(design)
        {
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

        public double TopWidth { get; set; }
        public double Height1 { get; set; }
        public double BottomWidth { get; set; }
        public double Height2 { get; set; }

        public override List<vdFigure> Draw(PointD higherPoint, PointD lowerPoint, PointD higherLevelDirection,
            DrawingSettings drawingSettings)
        {
            var topLeftPoint = LevelTopWall(higherPoint,
                new LineD(higherPoint, new PointD(higherPoint.X - TopWidth, higherPoint.Y)), higherLevelDirection);

            var height = topLeftPoint.Distance(lowerPoint);
            var topRightPoint = new PointD(topLeftPoint.X - TopWidth, topLeftPoint.Y);
            // The stem's -X face drops height, then Height1 more before the slab's top, so the
            // slab starts Height1 below the measured height.
            var midTopPoint = new PointD(topRightPoint.X, topRightPoint.Y - height);
            var midLeftPoint = new PointD(midTopPoint.X, midTopPoint.Y - Height1);
            // With the defaults, height 5000 and topLeftPoint (0,0), the path is (-2000,0),
            // (-2000,-5000), (-2000,-6500), (-10000,-6500), (-10000,-8000), (0,-8000), (0,-5000),
            // (0,0).
            var bottomRightPoint = new PointD(midLeftPoint.X - BottomWidth, midLeftPoint.Y);
            var bottomLeftPoint = new PointD(bottomRightPoint.X, bottomRightPoint.Y - Height2);
            var topLeftPoint2 = new PointD(bottomLeftPoint.X + TopWidth + BottomWidth, bottomLeftPoint.Y);
            // Rising Height1 + Height2 from the slab bottom returns to the measured height, so the
            // stem's +X face runs straight from the slab bottom up to topLeftPoint.
            var bottomRightPoint2 = new PointD(topLeftPoint2.X, topLeftPoint2.Y + Height1 + Height2);
            var bottomLeftPoint2 = new PointD(bottomRightPoint2.X, bottomRightPoint2.Y + height);

            var shape = new vdPolyline();
            shape.AppendVertex(new Vertex(topLeftPoint.X, topLeftPoint.Y, 0));
            shape.AppendVertex(new Vertex(topRightPoint.X, topRightPoint.Y, 0));
            shape.AppendVertex(new Vertex(midTopPoint.X, midTopPoint.Y, 0));
            shape.AppendVertex(new Vertex(midLeftPoint.X, midLeftPoint.Y, 0));
            shape.AppendVertex(new Vertex(bottomRightPoint.X, bottomRightPoint.Y, 0));
            shape.AppendVertex(new Vertex(bottomLeftPoint.X, bottomLeftPoint.Y, 0));
            shape.AppendVertex(new Vertex(topLeftPoint2.X, topLeftPoint2.Y, 0));
            shape.AppendVertex(new Vertex(bottomRightPoint2.X, bottomRightPoint2.Y, 0));
            shape.AppendVertex(new Vertex(bottomLeftPoint2.X, bottomLeftPoint2.Y, 0));

            shape.Layer = drawingSettings.Layer;
            shape.HatchProperties = drawingSettings.HatchProperties.Clone() as vdHatchProperties;
            shape.Flag = VdConstPlineFlag.PlFlagCLOSE;
            return new List<vdFigure> { shape };
        }
    }
}
