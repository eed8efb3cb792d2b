/*
 * Builds a structural grid layout from two families of grid lines. Each family is sorted, every
 * crossing between a line of one family and a line of the other is stored as a point keyed by the
 * pair of marks, and each cell between neighbouring lines becomes a four-node area.
 * PolygonFormation must run before PolygonList, because PolygonList looks up each area's nodes in
 * GeneratedPoints. GridNode treats its two marks as an unordered pair, and GridArea compares node
 * sets regardless of order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWData
{
    public class GridArea : IEnumerable<GridNode>
    {
        public string AreaName { get; set; }
        public List<GridNode> GridNodes { get; private set; }

        public GridArea()
            : this(new List<GridNode>())
        {
        }

        public GridArea(List<GridNode> gridNodes)
        {
            GridNodes = gridNodes;
        }

        public void Add(GridNode gridNode)
        {
            GridNodes.Add(gridNode);
        }

        public IEnumerator<GridNode> GetEnumerator()
        {
            return GridNodes.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Set equality in both directions: order and repeated nodes do not matter, so {a,b,c,d}
        /// equals {d,c,b,a} and also {a,a,b,c,d}.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = (GridArea)obj;
            var first = this.GridNodes;
            var second = other.GridNodes;
            return first.Except(second).Count() == 0 &&
                   second.Except(first).Count() == 0;
        }

        public override int GetHashCode()
        {
            // XORs the hashes of distinct nodes, starting from 0, so order and duplicates do not
            // change the result, which keeps it consistent with Equals.
            return GridNodes.Distinct().Aggregate(0, (x, y) => x.GetHashCode() ^ y.GetHashCode());
        }
    }

    public struct GridNode
    {
        public string GridLine1;
        public string GridLine2;

        public GridNode(string gridLine1, string gridLine2)
        {
            this.GridLine1 = gridLine1;
            this.GridLine2 = gridLine2;
        }

        /// <summary>
        /// The marks form an unordered pair, so (A,1) equals (1,A).
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = (GridNode)obj;
            return (Equals(GridLine1, other.GridLine1) && Equals(GridLine2, other.GridLine2)) ||
            (Equals(GridLine1, other.GridLine2) && Equals(GridLine2, other.GridLine1));
        }

        public override int GetHashCode()
        {
            // XOR is symmetric, so swapped marks give the same hash as Equals requires; both marks
            // must be non-null here.
            return GridLine1.GetHashCode() ^ GridLine2.GetHashCode();
        }
    }

    public class Grid
    {
        public PointD StartPoint { get; set; }
        public PointD EndPoint { get; set; }
        public string Mark { get; set; }
        public LineD Line
        {
            get
            {
                return new LineD(this.StartPoint, this.EndPoint);
            }
        }

        /// <summary>
        /// Equality and hash depend only on the line's endpoints; Mark is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = (Grid)obj;
            return object.Equals(this.Line, other.Line);
        }

        public override int GetHashCode()
        {
            return this.Line.GetHashCode();
        }
    }

    public class GridParallelSort : IComparer<Grid>
    {
        /// <summary>
        /// Orders by the sign of x.Line.PendDistToLine(y.Line): zero means equal, a positive value
        /// sorts x after y, a negative value sorts it before.
        /// </summary>
        public int Compare(Grid x, Grid y)
        {
            if (x.Line.PendDistToLine(y.Line) == 0)
            {
                return 0;
            }
            if (x.Line.PendDistToLine(y.Line) > 0)
            {
                return 1;
            }
            return -1;
        }
    }

    public class GridSystem
    {

        public GridSystem()
            : this(new List<Grid>(), new List<Grid>())
        {
        }

        public GridSystem(List<Grid> grids1, List<Grid> grids2)
        {
            this.GridOrient1 = grids1;
            this.GridOrient2 = grids2;
        }

        public List<Grid> GridOrient1 { get; set; }

        public List<Grid> GridOrient2 { get; set; }
        public Dictionary<GridNode, PointD> GeneratedPoints { get; private set; }

        public List<GridArea> GenerateGridArea { get; private set; }

        public List<PolygonD> PolygonList
        {
            get
            {
                var ret = new List<PolygonD>();
                foreach (var gridArea in GenerateGridArea)
                {
                    var polygon = new PolygonD();
                    foreach (var gridNode in gridArea.GridNodes)
                    {
                        polygon.Add(GeneratedPoints[gridNode]);
                    }
                    ret.Add(polygon);
                }
                return ret;
            }
        }

        /// <summary>
        /// Sorts both lists in place, which changes GridOrient1 and GridOrient2, then builds
        /// crossing points and cells from the sorted order.
        /// </summary>
        public void PolygonFormation()
        {
            GridOrient1.Sort(new GridParallelSort());
            GridOrient2.Sort(new GridParallelSort());
            GeneratedPoints = GenIntersectionNode(GridOrient2, GridOrient1);
            GenerateGridArea = GenGridArea(GridOrient2, GridOrient1);
        }

        /// <summary>
        /// Produces (n1-1)*(n2-1) cells from neighbouring line pairs, named "0", "1", and so on,
        /// with the inner index running over orientation 2. Example: 3 and 4 lines give 2*3 = 6
        /// cells named 0 to 5; a family with fewer than two lines gives none.
        /// </summary>
        private static List<GridArea> GenGridArea(IList<Grid> gridOrient2, IList<Grid> gridOrient1)
        {
            List<GridArea> ret = new List<GridArea>();
            int i = 0;
            for (int j = 0; j < gridOrient1.Count - 1; j++)
            {
                for (int k = 0; k < gridOrient2.Count - 1; k++)
                {
                    Grid startGrid1 = gridOrient1[j];
                    Grid endGrid1 = gridOrient1[j + 1];

                    Grid startGrid2 = gridOrient2[k];
                    Grid endGrid2 = gridOrient2[k + 1];
                    // Corners are listed around the cell (start/start, end/start, end/end,
                    // start/end), so the polygon built from them does not cross itself.
                    GridArea gridArea = new GridArea()
                        {
                            new GridNode(startGrid1.Mark, startGrid2.Mark),
                            new GridNode(endGrid1.Mark, startGrid2.Mark),
                            new GridNode(endGrid1.Mark, endGrid2.Mark),
                            new GridNode(startGrid1.Mark, endGrid2.Mark),
                        };
                    gridArea.AreaName = i.ToString();
                    ret.Add(gridArea);
                    i++;
                }
            }
            return ret;
        }

        /// <summary>
        /// Only line pairs whose segments actually intersect get a node. Dictionary.Add throws if
        /// two crossings give equal GridNodes, so mark pairs must be unique, and a cell corner with
        /// no crossing later makes PolygonList throw on lookup.
        /// </summary>
        internal static Dictionary<GridNode, PointD> GenIntersectionNode(List<Grid> gridOrient2, List<Grid> gridOrient1)
        {
            var ret = new Dictionary<GridNode, PointD>();
            var node = new PointD();
            foreach (var g1 in gridOrient1)
            {
                foreach (var g2 in gridOrient2)
                {
                    if (g1.Line.IsIntersectOnLine(g2.Line, out node))
                    {
                        ret.Add(new GridNode(g1.Mark, g2.Mark), node);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Passes its arguments in the swapped order GenIntersectionNode expects and keeps only the
        /// points, dropping the mark keys.
        /// </summary>
        internal static List<PointD> GenIntersectionPoint(List<Grid> gridOrient1, List<Grid> gridOrient2)
        {
            return GenIntersectionNode(gridOrient2, gridOrient1).Values.ToList();
        }
    }
}
