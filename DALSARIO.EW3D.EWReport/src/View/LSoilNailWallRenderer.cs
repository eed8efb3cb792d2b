/*
 * Draws an L-shaped wall with soil nails. An inner LAndIShapeWallRenderer produces the wall
 * figures, and this class appends horizontal nail lines below them, NailInterval apart. The
 * constructor reads seven sizes, sets NailLength to three times Width2, and gives Width2 and Depth
 * to the inner renderer. Draw passes the LevelTopWall point to that renderer with a default
 * direction, then places the nails.
 */
using DALSARIO.Parameters.EW3D;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.EWReport.View
{
    public class LSoilNailWallRenderer : BaseWallRender
    {
        private readonly LAndIShapeWallRenderer lAndIShapeWallRenderer;

        public LSoilNailWallRenderer(IRetainingWallDesign design) : base(design)
        {
            // The order is TopWidth, Height1, Width1, Height2, NailInterval, Width2, Depth. An
            // array with fewer than seven entries falls back to the defaults.
            if (design.Dimensions.Length >= 7)
            {
                TopWidth = design.Dimensions[0];
                Height1 = design.Dimensions[1];
                Width1 = design.Dimensions[2];
                Height2 = design.Dimensions[3];
                NailInterval = design.Dimensions[4];
                Width2 = design.Dimensions[5];
                Depth = design.Dimensions[6];
            }
            else
            {
                TopWidth = 2000.0;
                Height1 = 2000.0;
                Width1 = 2000.0;
                Height2 = 2000.0;
                Depth = 10000.0;
                NailInterval = 4000.0;
                Width2 = 2000.0;
            }

            // This runs after either branch, so NailLength is 3 × Width2 in both cases (6000 with
            // the defaults). Setting Width2 later does not recompute it.
            NailLength = Width2 * 3;
            // Width2 and Depth are copied only here, so the inner renderer keeps these values even
            // if this object's properties change afterwards.
            lAndIShapeWallRenderer = new LAndIShapeWallRenderer(design)
            {
                Width2 = Width2,
                Depth = Depth
            };
        }

        public string Name => "L & Soil Nail";
        public double TopWidth { get; set; }

        public double Width1 { get; set; }

        public double Height1 { get; set; }

        public double Height2 { get; set; }

        public double Width2 { get; set; }

        public double Depth { get; set; }
        public double NailInterval { get; set; }
        public double NailLength { get; set; }

        public override List<vdFigure> Draw(PointD higherPoint, PointD lowerPoint, PointD higherLevelDirection,
            DrawingSettings drawingSettings)
        {
            //Get Start Top Point
            var topLeftPoint = LevelTopWall(higherPoint,
                new LineD(higherPoint, new PointD(higherPoint.X - TopWidth, higherPoint.Y)), higherLevelDirection);

            //Draw L&I Shape
            var figures = lAndIShapeWallRenderer.Draw(topLeftPoint, lowerPoint, new PointD(), drawingSettings);

            var figureList = new List<vdFigure>();
            figureList.AddRange(figures);

            //Draw Solid Nail
            var retainingWallLength = topLeftPoint.Distance(lowerPoint) - (Height1 + Height2) + Depth;
            // The nail zone is the top-to-lowerPoint distance, minus Height1 + Height2, plus
            // Depth. With the defaults and a distance of 8000, that is 8000 − 4000 + 10000 =
            // 14000, and ceil(14000 / 4000) = 4 nails. A zero or negative length gives a count of
            // at most zero, so no nails are drawn.
            var nailCount = (int)Math.Ceiling(retainingWallLength / NailInterval);

            //Draw Solid Lines For Nail
            var start = new PointD(topLeftPoint.X - Width2, topLeftPoint.Y - (Height1 + Height2 + 100));
            // The first nail starts Width2 toward -X and 100 below Height1 + Height2, then runs
            // NailLength further toward -X. In the example above, the nails sit 4100, 8100, 12100
            // and 16100 below the top, all above limit at 18100.
            var nail = new LineD(start, new PointD(start.X - NailLength, start.Y));
            var limit = start.Y - retainingWallLength;
            for (var i = 0; i < nailCount; i++)
            {
                if (nail.StartPoint.Y < limit)
                    break;
                figureList.Add(new vdLine(new gPoint(nail.StartPoint.X, nail.StartPoint.Y),
                    new gPoint(nail.EndPoint.X, nail.EndPoint.Y)));
                // Both ends move down after each line is added. Each vdLine was built from new
                // gPoints, so lines already added do not move.
                nail.StartPoint = new PointD(nail.StartPoint.X, nail.StartPoint.Y - NailInterval);
                nail.EndPoint = new PointD(nail.EndPoint.X, nail.EndPoint.Y - NailInterval);
            }

            return figureList;
        }
    }
}
