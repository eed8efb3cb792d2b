/*
 * Builds a rotated rectangular grid over region polygons, fills grid points with values from an
 * IGridDataProvider and hands lines and values to an IGridDrawing. Generate frames the survey
 * points or region vertices between bound lines aligned with the grid angle, rounds the frame up
 * to whole multiples of Size and lays parallel x- and y-lines across it. It then samples stations
 * along the y-lines, keeps those inside a region polygon and asks the provider for each. Draw sets
 * the document on the drawer, clears it, draws all lines, then every non-NaN value.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.Parameters;
using VectorDraw.Professional.vdObjects;
using DALSARIO.EW3D.EWData;
using DALSARIO.Parameters.EW3D;
using System.Threading;

namespace DALSARIO.EW3D.EWReport
{
    /// <summary>
    /// Size is both the divisor and the step for grid spacing, Angle turns the grid, Offset is
    /// subtracted from the frame corners to shift the grid, and Region limits which points get
    /// values.
    /// </summary>
    public struct GridOption
    {
        public PointD InsertionPoint { get; set; }
        public int Size { get; set; }
        public double Angle { get; set; }
        public PointD Offset { get; set; }
        public GridDataPoint DataPoint { get; set; }
        public List<PolygonD> Region { get; set; }
        public List<PointD> SurveyPoints { get; set; }
    }

    public class GridGenerator
    {
        /// <summary>
        /// Needed for Draw(document, grid); the single-argument constructor leaves GridDrawing
        /// null, suiting only Generate or the Draw overload that takes a drawer.
        /// </summary>
        public GridGenerator(IGridDataProvider<PointD, double> provider,
            IGridDrawing<double, List<LineD>> drawing)
        {
            GridDataProvider = provider;
            GridDrawing = drawing;
        }

        public GridGenerator(IGridDataProvider<PointD, double> dataProvider)
        {
            GridDataProvider = dataProvider;
        }

        public static GridGenerator GetDefault(
            Dictionary<CutFillContourLayers, DetailCutFillContour> drawingSettings,
            ElementCoordinate3D baseSurface, ElementCoordinate3D comparisonSurface)
        {
            return new GridGenerator(new CutFillDifferenceGridDataProvider(baseSurface, comparisonSurface),
                new CutFillGridDrawing(drawingSettings));
        }

        public static GridGenerator GetDefault<T>(
            Dictionary<CutFillContourLayers, DetailCutFillContour> drawingSettings,
            Dictionary<T, CondensedMeshWithPlatForm> platformResult) where T : EWData.IPlatform
        {
            return new GridGenerator(
                new PlatformCutFillGridDataProvider<T>(platformResult),
                new CutFillGridDrawing(drawingSettings));
        }

        public IGridDataProvider<PointD, double> GridDataProvider { get; }

        public IGridDrawing<double, List<LineD>> GridDrawing { get; }

        /// <summary>
        /// Configures the drawer that is passed in, then clears and draws through that drawer.
        /// </summary>
        public void Draw(IGridDrawing<double, List<LineD>> drawer, vdDocument document, Grid grid)
        {
            (drawer as GridDrawing).SetDocument(document);
            // The drawer must derive from GridDrawing, since it is cast to set the document; X and
            // Y lines are merged so DrawGrid draws them in one pass after Clear.
            var drawingLine = new List<LineD>();

            drawingLine.AddRange(grid.XLine);
            drawingLine.AddRange(grid.YLine);
            drawer.Clear();
            drawer.DrawGrid(drawingLine);
            foreach (var item in grid.Value)
            {
                var value = item.Value;

                if (double.IsNaN(value))
                {
                    continue;
                }

                drawer.DrawValue(item.Key, value);
            }
        }

        /// <summary>
        /// Same sequence, but through the drawer given at construction, which must be set and
        /// derive from GridDrawing.
        /// </summary>
        public void Draw(vdDocument document, Grid grid)
        {
            (GridDrawing as GridDrawing).SetDocument(document);
            var drawingLine = new List<LineD>();

            drawingLine.AddRange(grid.XLine);
            drawingLine.AddRange(grid.YLine);
            GridDrawing.Clear();
            GridDrawing.DrawGrid(drawingLine);

            foreach (var item in grid.Value)
            {
                var value = item.Value;

                if (double.IsNaN(value))
                {
                    continue;
                }

                GridDrawing.DrawValue(item.Key, value);
            }
        }

        /// <summary>
        /// Recomputes every existing point in place, iterating a copy of the keys while the
        /// dictionary is written; a cancellation leaves earlier points updated and later ones
        /// unchanged.
        /// </summary>
        public void Generate(GridOption option, Grid grid, CancellationToken token = default)
        {
            var points = new List<PointD>(grid.Value.Keys);
            for (int i = 0; i < points.Count; i++)
            {
                var item = points[i];
                grid.Value[item] = GridDataProvider.GetValue(item);
                token.ThrowIfCancellationRequested();
            }
        }

        public Grid Generate(GridOption option, CancellationToken token = default)
        {
            // Without survey points the frame is spanned by all region vertices; Region must then
            // be non-null with at least one vertex, since GenerateGridLines reads the first point.
            var surveyPoints = option.SurveyPoints;
            if (option.SurveyPoints == null || option.SurveyPoints.Count == 0)
            {
                surveyPoints = option.Region.SelectMany(p => p.PointList).ToList();
            }

            var result = GenerateGridLines(option, surveyPoints, token);

            var xLines1 = new List<LineD>();
            var yLines1 = new List<LineD>();
            var values = new List<PointD>();

            if (result.Item1.Count != 0 || result.Item2.Count != 0)
            {
                xLines1.AddRange(result.Item1);
                yLines1.AddRange(result.Item2);
                // The grid starts with no values; only stations inside some region polygon are
                // added, both to values and, with a provider result, to grid.Value.
                var points = FindPoint(result.Item1, result.Item2, option, token);
                var grid = new Grid(xLines1, yLines1, values);
                for (int i = 0; i < points.Count; i++)
                {
                    var item = points[i];
                    if (option.Region.Any(p => p.Contains(item)))
                    {
                        values.Add(item);
                        grid.Value[item] = GridDataProvider.GetValue(item);
                    }

                    token.ThrowIfCancellationRequested();
                }

                return grid;
            }

            return new Grid(xLines1, yLines1, values);
        }

        /// <summary>
        /// Lays Ceiling(Width / Size) by Ceiling(Height / Size) points at Size spacing and rotates
        /// each by Angle, converted from degrees with XMath.Deg2Rad; e.g. Width 25, Height 12, Size
        /// 10 gives 3 by 2 points.
        /// </summary>
        private List<PointD> FindPoint(RectangleD boundingBox, GridOption gridOption, CancellationToken token)
        {
            List<PointD> points = new List<PointD>();
            int xSectionsCount = (int)System.Math.Ceiling(boundingBox.Width / gridOption.Size);
            int ySectionsCount = (int)System.Math.Ceiling(boundingBox.Height / gridOption.Size);

            PointD offset = new PointD(0, 0);

            for (int i = 0; i < xSectionsCount; i++)
            {
                for (int j = 0; j < ySectionsCount; j++)
                {
                    PointD offsetPoint = new PointD(i * gridOption.Size, j * gridOption.Size);
                    PointD rotatePoint = offsetPoint.Rotate(offset, XMath.Deg2Rad(gridOption.Angle));
                    points.Add(rotatePoint);
                }
            }

            return points;
        }

        /// <summary>
        /// Samples each y-line at distance Size * i from its start, with i running from 0 through
        /// xLines.Count inclusive; e.g. 4 x-lines, 3 y-lines and Size 10 give stations 0, 10, 20,
        /// 30, 40 on each y-line, 15 points in all.
        /// </summary>
        private List<PointD> FindPoint(List<LineD> xLines, List<LineD> yLines, GridOption gridOption,
            CancellationToken token)
        {
            List<PointD> points = new List<PointD>();
            for (int i = 0; i <= xLines.Count; i++)
            {
                for (int j = 0; j < yLines.Count; j++)
                {
                    points.Add(yLines[j].Interpolate_Abs(gridOption.Size * i));
                    token.ThrowIfCancellationRequested();
                }
            }

            return points;
        }

        private System.Tuple<List<LineD>, List<LineD>> GenerateGridLines(
            GridOption gridOption, List<PointD> points, CancellationToken token)
        {
            List<LineD> xLines = new List<LineD>();
            List<LineD> yLines = new List<LineD>();

            // Reference axes through the origin, rotated by Angle, against which each point's
            // distance is measured.
            PointD originPoint = new PointD(0, 0);
            LineD verticalLine = new LineD(originPoint, originPoint + new PointD(0, 1000));
            verticalLine.Rotate(gridOption.Angle);

            LineD horizontalLine = new LineD(originPoint, originPoint + new PointD(1000, 0));
            horizontalLine.Rotate(gridOption.Angle);

            // All four extremes start at the first point, so an empty list throws; 1 and 2 take
            // the smallest and largest distance from the vertical axis, 3 and 4 the largest and
            // smallest from the horizontal one.
            PointD boundPoint1 = points.First();
            PointD boundPoint2 = boundPoint1;
            PointD boundPoint3 = boundPoint1;
            PointD boundPoint4 = boundPoint1;
            for (int i = 1; i < points.Count; i++)
            {
                PointD point = points[i];
                double vd1 = verticalLine.PendDistToLine(point);
                double hd1 = horizontalLine.PendDistToLine(point);

                if (vd1 < verticalLine.PendDistToLine(boundPoint1))
                {
                    boundPoint1 = point;
                }

                if (vd1 > verticalLine.PendDistToLine(boundPoint2))
                {
                    boundPoint2 = point;
                }

                if (hd1 > horizontalLine.PendDistToLine(boundPoint3))
                {
                    boundPoint3 = point;
                }

                if (hd1 < horizontalLine.PendDistToLine(boundPoint4))
                {
                    boundPoint4 = point;
                }

                token.ThrowIfCancellationRequested();
            }

            //createBoundLines
            LineD leftBoundLine = new LineD(boundPoint1, boundPoint1 + new PointD(1000, 0));
            // Each side line passes through its extreme point along the matching grid direction
            // and is shifted parallel by 1000, with opposite signs on opposite sides.
            leftBoundLine.Rotate(gridOption.Angle + 90);
            leftBoundLine = leftBoundLine.ParallelLine(-1000);

            LineD rightBoundLine = new LineD(boundPoint2, boundPoint2 + new PointD(1000, 0));
            rightBoundLine.Rotate(gridOption.Angle + 90);
            rightBoundLine = rightBoundLine.ParallelLine(1000);

            LineD topBoundLine = new LineD(boundPoint3, boundPoint3 + new PointD(1000, 0));
            topBoundLine.Rotate(gridOption.Angle);
            topBoundLine = topBoundLine.ParallelLine(1000);

            LineD bottomBoundLine = new LineD(boundPoint4, boundPoint4 + new PointD(1000, 0));
            bottomBoundLine.Rotate(gridOption.Angle);
            bottomBoundLine = bottomBoundLine.ParallelLine(-1000);

            PointD interSectPoint1 = new PointD();
            PointD interSectPoint2 = new PointD();
            PointD interSectPoint3 = new PointD();
            PointD interSectPoint4 = new PointD();
            // Corners: 1 left-top, 2 right-top, 3 left-bottom, 4 right-bottom; subtracting Offset
            // from all four moves the frame without changing its size.
            leftBoundLine.IntersectAny(topBoundLine, out interSectPoint1);
            rightBoundLine.IntersectAny(topBoundLine, out interSectPoint2);
            leftBoundLine.IntersectAny(bottomBoundLine, out interSectPoint3);
            rightBoundLine.IntersectAny(bottomBoundLine, out interSectPoint4);

            //offset
            interSectPoint1 -= gridOption.Offset;
            interSectPoint2 -= gridOption.Offset;
            interSectPoint3 -= gridOption.Offset;
            interSectPoint4 -= gridOption.Offset;

            double horizontalDistance = System.Math.Abs(
                leftBoundLine.PendDistToLine(rightBoundLine.StartPoint)
            );

            // Rounded up to whole cells, e.g. width 2350 with Size 100 gives Ceiling(23.5) = 24
            // sections and a width of 2400.
            double xSections = System.Math.Ceiling(horizontalDistance / gridOption.Size);
            horizontalDistance = xSections * gridOption.Size;

            double verticalDistance = System.Math.Abs(
                topBoundLine.PendDistToLine(bottomBoundLine.StartPoint)
            );
            double ySections = System.Math.Ceiling(verticalDistance / gridOption.Size);
            verticalDistance = ySections * gridOption.Size;


            int i1 = 0;

            // The first x-line runs from corner 1 towards corner 3, cut to the rounded height;
            // xSections copies follow at Size steps, giving xSections + 1 lines.
            LineD xLine = new LineD(interSectPoint1, interSectPoint3);
            xLine = new LineD(xLine.StartPoint, xLine.Interpolate_Abs(verticalDistance));

            xLines.Add(xLine);
            for (; i1 < xSections; i1++)
            {
                xLines.Add(xLines[xLines.Count - 1].ParallelLine(gridOption.Size));
                token.ThrowIfCancellationRequested();
            }


            i1 = 0;
            // Y-lines start from corner 1 towards corner 2, cut to the rounded width, and step by
            // -Size, giving ySections + 1 lines.
            LineD yLine = new LineD(interSectPoint1, interSectPoint2);
            yLine = new LineD(yLine.StartPoint, yLine.Interpolate_Abs(horizontalDistance));
            yLines.Add(yLine);
            for (; i1 < ySections; i1++)
            {
                yLines.Add(yLines[yLines.Count - 1].ParallelLine(-gridOption.Size));
                token.ThrowIfCancellationRequested();
            }

            return new System.Tuple<List<LineD>, List<LineD>>(xLines, yLines);
        }
    }
}
