/*
 * Builds an inverted T wall section as one closed, hatched polyline. A stem TopWidth wide stands
 * on a slab Depth1 thick, which reaches BottomWidth1 past the stem on the -X side and BottomWidth2
 * on the +X side. The constructor takes the five sizes from design.Dimensions or from defaults.
 * Draw measures the height from the LevelTopWall point to lowerPoint and walks ten vertices,
 * setting the slab top Depth2 below that height.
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
    public class InvertedTShapeWallRenderer : BaseWallRender
    {
        public InvertedTShapeWallRenderer(IRetainingWallDesign design) : base(design)
        {
            // Positions are TopWidth, BottomWidth1, Depth1, BottomWidth2, Depth2, so widths and
            // depths alternate. The defaults below are listed in another order but fill the same
            // properties. An array with fewer than five entries is ignored.
            if (design.Dimensions.Length >= 5)
            {
                TopWidth = design.Dimensions[0];
                BottomWidth1 = design.Dimensions[1];
                Depth1 = design.Dimensions[2];
                BottomWidth2 = design.Dimensions[3];
                Depth2 = design.Dimensions[4];
            }
            else
            {
                TopWidth = 2000.0;
                BottomWidth1 = 4000.0;
                BottomWidth2 = 4000.0;
                Depth1 = 2000.0;
                Depth2 = 2000.0;
            }
        }

        public double TopWidth { get; set; }
        public double BottomWidth1 { get; set; }
        public double BottomWidth2 { get; set; }
        public double Depth1 { get; set; }
        public double Depth2 { get; set; }

        public override List<vdFigure> Draw(PointD higherPoint, PointD lowerPoint, PointD higherLevelDirection,
            DrawingSettings drawingSettings)
        {
            var topLeftPoint = LevelTopWall(higherPoint,
                new LineD(higherPoint, new PointD(higherPoint.X - TopWidth, higherPoint.Y)), higherLevelDirection);

            var height = topLeftPoint.Distance(lowerPoint);
            var topRightPoint = new PointD(topLeftPoint.X - TopWidth, topLeftPoint.Y);
            // The stem's -X face drops height + Depth2 before the slab begins, so the slab's top
            // sits Depth2 below the measured height.
            var topToUnderPoint = new PointD(topRightPoint.X, topRightPoint.Y - (height + Depth2));
            var bottomLeftPoint = new PointD(topToUnderPoint.X - BottomWidth1, topToUnderPoint.Y);
            var leftUnderBottomPoint = new PointD(bottomLeftPoint.X, bottomLeftPoint.Y - Depth1);
            // Adding all three widths back from the slab's -X corner ends BottomWidth2 beyond
            // topLeftPoint.X. With the defaults, height 5000 and topLeftPoint (0,0), the path is
            // (-2000,-7000), (-6000,-7000), (-6000,-9000), (4000,-9000), (4000,-7000), (0,-7000),
            // (0,-5000), (0,0).
            var topLeftPoint2 = new PointD(leftUnderBottomPoint.X + BottomWidth1 + TopWidth + BottomWidth2,
                leftUnderBottomPoint.Y);
            var topRightPoint2 = new PointD(topLeftPoint2.X, topLeftPoint2.Y + Depth1);
            var topToUnderRightPoint = new PointD(topRightPoint2.X - BottomWidth2, topRightPoint2.Y);
            var bottomRightPoint = new PointD(topToUnderRightPoint.X, topToUnderRightPoint.Y + Depth2);
            var bottomLeftPoint2 = new PointD(bottomRightPoint.X, bottomRightPoint.Y + height);

            var shape = new vdPolyline();
            shape.AppendVertex(new Vertex(topLeftPoint.X, topLeftPoint.Y, 0));
            shape.AppendVertex(new Vertex(topRightPoint.X, topRightPoint.Y, 0));
            shape.AppendVertex(new Vertex(topToUnderPoint.X, topToUnderPoint.Y, 0));
            shape.AppendVertex(new Vertex(bottomLeftPoint.X, bottomLeftPoint.Y, 0));
            shape.AppendVertex(new Vertex(leftUnderBottomPoint.X, leftUnderBottomPoint.Y, 0));
            shape.AppendVertex(new Vertex(topLeftPoint2.X, topLeftPoint2.Y, 0));
            shape.AppendVertex(new Vertex(topRightPoint2.X, topRightPoint2.Y, 0));
            shape.AppendVertex(new Vertex(topToUnderRightPoint.X, topToUnderRightPoint.Y, 0));
            shape.AppendVertex(new Vertex(bottomRightPoint.X, bottomRightPoint.Y, 0));
            // The tenth vertex coincides with the first, and the close flag then joins the
            // outline.
            shape.AppendVertex(new Vertex(bottomLeftPoint2.X, bottomLeftPoint2.Y, 0));

            shape.Layer = drawingSettings.Layer;
            // The hatch is cloned per figure, so the returned polyline does not share
            // drawingSettings' hatch object.
            shape.HatchProperties = drawingSettings.HatchProperties.Clone() as vdHatchProperties;
            shape.Flag = VdConstPlineFlag.PlFlagCLOSE;
            return new List<vdFigure> { shape };
        }
    }
}
