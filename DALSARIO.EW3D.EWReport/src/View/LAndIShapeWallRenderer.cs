/*
 * Draws a wall section as two closed, hatched polylines: an L-shaped block and a rectangular pile
 * under it. The constructor takes six dimensions from the design or uses defaults. Draw places
 * both outlines relative to the point LevelTopWall returns. The block is Height1 + Height2 deep,
 * and the pile's bottom sits height + Depth below that top point, where height is the
 * straight-line distance to the lower point. Both figures go on the settings' layer and are
 * returned together.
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
    public class LAndIShapeWallRenderer : BaseWallRender
    {
        public LAndIShapeWallRenderer(IRetainingWallDesign design) : base(design)
        {
            // Fewer than six dimensions falls back to all six defaults.
            if (design.Dimensions.Length >= 6)
            {
                TopWidth = design.Dimensions[0];
                Height1 = design.Dimensions[1];
                Width1 = design.Dimensions[2];
                Height2 = design.Dimensions[3];
                Width2 = design.Dimensions[4];
                Depth = design.Dimensions[5];
            }
            else
            {
                TopWidth = 2000.0;
                Height1 = 2000.0;
                Width1 = 2000.0;
                Height2 = 2000.0;
                Width2 = 2000.0;
                Depth = 10000.0;
            }
        }

        public string Name => "L & I Shape";
        public double TopWidth { get; set; }
        public double Height1 { get; set; }
        public double Width1 { get; set; }
        public double Height2 { get; set; }
        public double Width2 { get; set; }
        public double Depth { get; set; }

        public override List<vdFigure> Draw(PointD higherPoint, PointD lowerPoint, PointD higherLevelDirection,
            DrawingSettings drawingSettings)
        {
            //Get Start Top Point
            var topLeftPoint = LevelTopWall(higherPoint,
                new LineD(higherPoint, new PointD(higherPoint.X - TopWidth, higherPoint.Y)), higherLevelDirection);

            //Draw L Shape
            var height = topLeftPoint.Distance(lowerPoint);
            var topRigPoint = new PointD(topLeftPoint.X - TopWidth, topLeftPoint.Y);
            var topMidPoint = new PointD(topRigPoint.X, topRigPoint.Y - Height1);
            var l1Point = new PointD(topMidPoint.X - Width1, topMidPoint.Y);
            var l2Point = new PointD(l1Point.X, l1Point.Y - Height2);
            // Adding Width1 + TopWidth undoes the two leftward steps, so this point lies straight
            // below topLeftPoint, Height1 + Height2 down.
            var topRLRigPoint = new PointD(l2Point.X + Width1 + TopWidth, l2Point.Y);
            // This vertex lands on topLeftPoint, so closing the polyline adds a zero-length edge.
            var topRigTopPoint = new PointD(topRLRigPoint.X, topRLRigPoint.Y + (Height1 + Height2));
            // The pile's length is measured from the block's bottom. For example, height 5000 with
            // the defaults gives 10000 + 5000 - 4000 = 11000, which puts the pile bottom 15000
            // below the top.
            var depth = Depth + (height - (Height1 + Height2));

            // Taken when the block is deeper than height. For example, the defaults with height
            // 3000 give c = 1000 and depth 9000.
            if (topRLRigPoint.Distance(topRigTopPoint) > height)
            {
                var c = (Height1 + Height2) - height;
                depth = Depth - c;
            }

            // The pile runs Width2 leftward from the block's lower-right corner, hangs depth below
            // it, and closes back at topRLRigPoint.
            var iShapeL = new PointD(topRLRigPoint.X - Width2, topRLRigPoint.Y);
            var iShapeR = new PointD(iShapeL.X, iShapeL.Y - depth);
            var iShapeMid = new PointD(iShapeR.X + Width2, iShapeR.Y);

            //Draw Solid
            var lShape = new vdPolyline();
            lShape.AppendVertex(new Vertex(topLeftPoint.X, topLeftPoint.Y, 0));
            lShape.AppendVertex(new Vertex(topRigPoint.X, topRigPoint.Y, 0));
            lShape.AppendVertex(new Vertex(topMidPoint.X, topMidPoint.Y, 0));
            lShape.AppendVertex(new Vertex(l1Point.X, l1Point.Y, 0));
            lShape.AppendVertex(new Vertex(l2Point.X, l2Point.Y, 0));
            lShape.AppendVertex(new Vertex(topRLRigPoint.X, topRLRigPoint.Y, 0));
            lShape.AppendVertex(new Vertex(topRigTopPoint.X, topRigTopPoint.Y, 0));

            lShape.Layer = drawingSettings.Layer;
            // Each polyline gets its own cloned hatch properties instead of sharing the settings'
            // instance.
            lShape.HatchProperties = drawingSettings.HatchProperties.Clone() as vdHatchProperties;
            lShape.Flag = VdConstPlineFlag.PlFlagCLOSE;

            //Draw I Shape
            var iShape = new vdPolyline();
            iShape.AppendVertex(new Vertex(iShapeL.X, iShapeL.Y, 0));
            iShape.AppendVertex(new Vertex(iShapeR.X, iShapeR.Y, 0));
            iShape.AppendVertex(new Vertex(iShapeMid.X, iShapeMid.Y, 0));
            iShape.AppendVertex(new Vertex(topRLRigPoint.X, topRLRigPoint.Y, 0));

            iShape.Layer = drawingSettings.Layer;
            iShape.HatchProperties = drawingSettings.HatchProperties.Clone() as vdHatchProperties;
            iShape.Flag = VdConstPlineFlag.PlFlagCLOSE;

            // The L block comes first in the list, then the pile.
            return new List<vdFigure> { lShape, iShape };
        }
    }
}
