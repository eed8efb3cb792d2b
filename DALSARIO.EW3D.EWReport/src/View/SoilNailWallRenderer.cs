using DALSARIO.Parameters.EW3D;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.EWReport.View
{
    public class SoilNailWallRenderer : BaseWallRender
    {
        private readonly ShapeIWallRenderer iShapeWallRenderer;

        public SoilNailWallRenderer(IRetainingWallDesign design) : base(design)
        {
            // The order here is Width, NailInterval, Depth. An array with fewer than three entries
            // falls back to the defaults.
            if (design.Dimensions.Length >= 3)
            {
                Width = design.Dimensions[0];
                NailInterval = design.Dimensions[1];
                Depth = design.Dimensions[2];
            }
            else
            {
                Width = 2000.0;
                Depth = 1500.0;
                NailInterval = 4000.0;
            }

            NailLength = Width;
            // The inner constructor reads the same array and would take Dimensions[1], the nail
            // interval here, as its Depth, so Depth is overwritten.
            iShapeWallRenderer = new ShapeIWallRenderer(design)
            {
                Depth = Depth
            };
        }

        public string Name => "Soil Nail";
        public double Depth { get; set; }
        public double Width { get; set; }
        public double NailInterval { get; set; }
        public double NailLength { get; set; }

        public override List<vdFigure> Draw(PointD higherPoint, PointD lowerPoint, PointD higherLevelDirection,
            DrawingSettings drawingSettings)
        {
            // These are re-copied on every call so that changes to this object's Width and Depth
            // reach the inner renderer.
            iShapeWallRenderer.Depth = Depth;
            iShapeWallRenderer.Width = Width;
            //Get Start Top Point
            var topLeftPoint = LevelTopWall(higherPoint,
                new LineD(higherPoint, new PointD(higherPoint.X - Width, higherPoint.Y)), higherLevelDirection);

            //Draw I Shape
            var figures = iShapeWallRenderer.Draw(topLeftPoint, lowerPoint, new PointD(), drawingSettings);

            var figureList = new List<vdFigure>();
            figureList.AddRange(figures);

            //Draw Solid Nail
            var retainingWallLength = topLeftPoint.Distance(lowerPoint) + Depth - NailInterval;
            // The first interval is skipped. With the defaults and a distance of 9000, the length
            // is 9000 + 1500 − 4000 = 6500 and ceil(6500 / 4000) = 2 nails. They sit 4000 and 8000
            // below the top, each Width long, running from Width to 2 × Width toward -X.
            var nailCount = (int)Math.Ceiling(retainingWallLength / NailInterval);

            //Draw Solid Lines For Nail
            var start = new PointD(topLeftPoint.X - Width, topLeftPoint.Y - NailInterval);
            var nail = new LineD(start, new PointD(start.X - NailLength, start.Y));
            var limit = start.Y - retainingWallLength;
            for (var i = 0; i < nailCount; i++)
            {
                if (nail.StartPoint.Y < limit)
                    break;
                figureList.Add(new vdLine(new gPoint(nail.StartPoint.X, nail.StartPoint.Y),
                    new gPoint(nail.EndPoint.X, nail.EndPoint.Y)));
                nail.StartPoint = new PointD(nail.StartPoint.X, nail.StartPoint.Y - NailInterval);
                nail.EndPoint = new PointD(nail.EndPoint.X, nail.EndPoint.Y - NailInterval);
            }

            return figureList;
        }
    }
}
