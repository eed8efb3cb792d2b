/*
 * Draws a trapezoidal retaining wall cross-section as one closed, hatched polyline. Top width,
 * bottom width and depth come from the design when it has exactly three dimensions, and otherwise
 * fall back to 2400, 4800 and 1500. Draw levels the top corner with LevelTopWall, takes the wall
 * height as the distance down to the lower point, and traces the outline from these values.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.EWReport.View
{
    public class TrapezoidWallRenderer : BaseWallRender
    {
        public TrapezoidWallRenderer(IRetainingWallDesign design) : base(design)
        {
            // Dimensions are read in the order top width, bottom width, depth.
            if (design.Dimensions.Length == 3)
            {
                TopWidth = design.Dimensions[0];
                BottomWidth = design.Dimensions[1];
                Depth = design.Dimensions[2];
            }
            else
            {
                TopWidth = 2400;
                BottomWidth = 4800;
                Depth = 1500;
            }
        }

        public string Name => "Trapezoid";

        public double TopWidth { get; set; }
        public double BottomWidth { get; set; }
        public double Depth { get; set; }

        public override List<vdFigure> Draw(PointD higherPoint, PointD lowerPoint, PointD higherLevelDirection, DrawingSettings drawingSettings)
        {
            // The top wall line runs TopWidth to the left of the higher point.
            var higherLevelTopWall = LevelTopWall(higherPoint, new LineD(higherPoint, new PointD(higherPoint.X - TopWidth, higherPoint.Y)), higherLevelDirection);
            // Uses the straight-line distance between the levelled top and the lower point, not
            // only the Y difference.
            var height = higherLevelTopWall.Distance(lowerPoint);

            var higherTopWallBottom = higherLevelTopWall - new PointD(TopWidth, 0);

            var higherLevelBottomWallPoint = higherLevelTopWall - new PointD(0, height + Depth);
            var lowerLevelBottomWallPoint = higherLevelBottomWallPoint - new PointD(BottomWidth, 0);

            var lowerBottomWallTop = higherLevelBottomWallPoint + new PointD(0, Depth);
            var lowerBottomWallBottom = lowerBottomWallTop + new PointD(0, height);

            // Example: top (0,0), lower (0,-3000), flat direction and default sizes give height
            // 3000. The vertices are then (0,0), (-2400,0), (-4800,-4500), (0,-4500), (0,-3000)
            // and (0,0).
            var poly = new vdPolyline();

            poly.AppendVertex(new Vertex(higherLevelTopWall.X, higherLevelTopWall.Y, 0));
            poly.AppendVertex(new Vertex(higherTopWallBottom.X, higherTopWallBottom.Y, 0));
            poly.AppendVertex(new Vertex(lowerLevelBottomWallPoint.X, lowerLevelBottomWallPoint.Y, 0));
            poly.AppendVertex(new Vertex(higherLevelBottomWallPoint.X, higherLevelBottomWallPoint.Y, 0));
            poly.AppendVertex(new Vertex(lowerBottomWallTop.X, lowerBottomWallTop.Y, 0));
            poly.AppendVertex(new Vertex(lowerBottomWallBottom.X, lowerBottomWallBottom.Y, 0));

            poly.Layer = drawingSettings.Layer;
            // Each polyline gets its own clone instead of sharing the settings' hatch instance.
            poly.HatchProperties = drawingSettings.HatchProperties.Clone() as vdHatchProperties;
            poly.Flag = VdConstPlineFlag.PlFlagCLOSE;
            return new List<vdFigure> { poly };
        }
    }
}
