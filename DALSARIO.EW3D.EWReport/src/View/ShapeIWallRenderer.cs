/*
 * Draws an I-shaped wall section: a rectangle Width wide reaching Depth below the height measured
 * from the LevelTopWall point to lowerPoint. It returns one closed polyline with drawingSettings'
 * layer and a cloned hatch. SoilNailWallRenderer reuses this class and sets Width and Depth itself
 * before drawing.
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
    public class ShapeIWallRenderer : BaseWallRender
    {
        public ShapeIWallRenderer(IRetainingWallDesign design) : base(design)
        {
            // Dimensions[0] is Width and Dimensions[1] is Depth. A shorter array falls back to
            // 2000 and 1500.
            if (design.Dimensions.Length >= 2)
            {
                Width = design.Dimensions[0];
                Depth = design.Dimensions[1];
            }
            else
            {
                Width = 2000.0;
                Depth = 1500.0;
            }
        }

        public string Name => "I-Shape";
        public double Width { get; set; }
        public double Depth { get; set; }

        public override List<vdFigure> Draw(PointD higherPoint, PointD lowerPoint, PointD higherLevelDirection,
            DrawingSettings drawingSettings)
        {
            var topLeftPoint = LevelTopWall(higherPoint,
                new LineD(higherPoint, new PointD(higherPoint.X - Width, higherPoint.Y)), higherLevelDirection);

            var height = topLeftPoint.Distance(lowerPoint);
            var topRigPoint = topLeftPoint - new PointD(Width, 0);
            // With the defaults, height 5000 and topLeftPoint (0,0), the vertices are (0,0),
            // (-2000,0), (-2000,-6500), (0,-6500), (0,-5000), (0,0). The fifth vertex marks the
            // measured height on the +X face, and the last returns to the start.
            var bottomRightPoint = topRigPoint - new PointD(0, height + Depth);
            var bottomLeftPoint = bottomRightPoint + new PointD(Width, 0);
            var bottomRight2Point = bottomLeftPoint + new PointD(0, Depth);
            var bottomLeft2Point = bottomRight2Point + new PointD(0, height);

            var shape = new vdPolyline();
            shape.AppendVertex(new Vertex(topLeftPoint.X, topLeftPoint.Y, 0));
            shape.AppendVertex(new Vertex(topRigPoint.X, topRigPoint.Y, 0));
            shape.AppendVertex(new Vertex(bottomRightPoint.X, bottomRightPoint.Y, 0));
            shape.AppendVertex(new Vertex(bottomLeftPoint.X, bottomLeftPoint.Y, 0));
            shape.AppendVertex(new Vertex(bottomRight2Point.X, bottomRight2Point.Y, 0));
            shape.AppendVertex(new Vertex(bottomLeft2Point.X, bottomLeft2Point.Y, 0));

            shape.Layer = drawingSettings.Layer;
            shape.HatchProperties = drawingSettings.HatchProperties.Clone() as vdHatchProperties;
            shape.Flag = VdConstPlineFlag.PlFlagCLOSE;
            return new List<vdFigure> { shape };
        }
    }
}
