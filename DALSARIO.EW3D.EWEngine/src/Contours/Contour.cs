/*
 * Builds filled contour bands and contour lines over a mesh whose nodes each carry a scalar value.
 * The constructor takes the node positions, the element node indices and the node values, and
 * every generator reads them. GenerateContour(int) turns the value range into evenly spaced levels
 * and passes them to GenerateContour(List<double>), which walks each element as a triangle and
 * stores in Data the band polygons (CPolygon) and the level crossings (ContLine).
 * FindSingleContourLine returns one level's segments without touching Data, and the static Cut
 * samples a finished ContourData along a section line. The other helpers handle edge crossings,
 * polygon repair and line merging.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using System.Collections;

namespace DALSARIO.EW3D.EWEngine.Contours
{
    public class Contour
    {
        private bool Is2D;
        /// <summary>
        /// Each Element lists indices into NodeXYZs, and NodeValueList holds one value per node at
        /// the same index. The second constructor stores the caller's lists themselves, not copies.
        /// </summary>
        List<Element> elements = new List<Element>();
        List<Point3D> NodeXYZs = new List<Point3D>();
        List<double> NodeValueList = new List<double>();
        private List<double> zvalues;
        public int ProgressBoundary { get; set; } = 100;
        public Contour()
        {
            Data = new ContourData();
            TotalProgress = 0;
        }
        public Contour(List<Point3D> points, List<Element> elements, List<double> nodevalues, bool is2DContour)
        {
            TotalProgress = 0;
            this.elements = elements;
            this.NodeXYZs = points;
            this.NodeValueList = nodevalues;
            Data = new ContourData();
            Is2D = is2DContour;
        }
        public ContourData Data { get; private set; }

        /// <summary>
        /// LINQ Min and Max throw InvalidOperationException on an empty list, so
        /// GenerateContour(int) checks for values before calling these.
        /// </summary>
        public double Zmin => NodeValueList.Min();

        public double Zmax => NodeValueList.Max();

        public List<double> Zvalues { get => zvalues; set => zvalues = value; }

        public int TotalProgress { get; set; }

        /// <summary>
        /// Returns contourLevelNumber1 + 1 evenly spaced boundaries, both ends included. For
        /// example, 4, 0 and 100 give 0, 25, 50, 75, 100, and band i lies between levels[i] and
        /// levels[i + 1].
        /// </summary>
        private static List<double> GenerateLevel(int contourLevelNumber1, double zmin, double zmax)
        {
            double heightChange = (zmax - zmin) / contourLevelNumber1;
            List<double> levels1 = new List<double>(2);
            for (int i = 0; i <= (contourLevelNumber1); i++)
            {
                levels1.Add(zmin + i * heightChange);
            }
            return levels1;
        }

        /// <summary>
        /// Flattens the nodes to x0, y0, x1, y1, … in node order and drops Z, so the result has two
        /// entries per node.
        /// </summary>
        public List<double> CreateCoordinates()
        {
            int nd = NodeXYZs.Count;
            List<double> coords = new List<double>();
            for (int i = 0; i < nd; i++)
            {
                var pt = NodeXYZs[i];
                coords.Add(pt.X);
                coords.Add(pt.Y);
            }
            return coords;
        }

        int FindPtIndex()
        {
            for (int i = 0; i < NodeXYZs.Count; i++)
            {
                Point3D node = NodeXYZs[i];
                if (node.X > 195400 || node.X < 195300)
                {
                    continue;
                }
                if (node.Y > 298800 || node.Y < 268600)
                {
                    continue;
                }
                if (node.Z > 74100 || node.Z < 73900)
                {
                    continue;
                }
                return i;
            }
            return -1;
        }

        public IEnumerable<Tuple<PolyHoles, double>> GetContourSplitLevel(double zLevel)
        {
            return new ContourSplitLevelGenerator().GetContourSplitLevel(elements, NodeXYZs, NodeValueList, zLevel);
        }

        /// <summary>
        /// Treats each element's nodes as a closed ring, with the last node linking back to the
        /// first, and gives one segment for each element whose edge values pass the level.
        /// </summary>
        public List<LineD> FindSingleContourLine(double level)
        {
            List<LineD> contourLines = new List<LineD>();
            foreach (Element ele in elements)
            {
                List<PointD> pts = new List<PointD>();
                for (int i = 0; i < ele.NodeList.Count; ++i)
                {
                    int j = (i + 1) % ele.NodeList.Count;
                    int startNode = ele.NodeList[i];
                    int endNode = ele.NodeList[j];
                    double v1 = NodeValueList[startNode];
                    double v2 = NodeValueList[endNode];
                    // t is the fraction along the edge from startNode where the value equals
                    // level. Edges with equal values give null, and crossings beyond either end (t
                    // outside 0..1) are skipped.
                    double? t = Calculatet(v1, v2, level);
                    if (t == null || (t > 1 || t < 0))
                    {
                        continue;
                    }
                    PointD sp = (PointD)NodeXYZs[startNode];
                    PointD ep = (PointD)NodeXYZs[endNode];
                    var line = new LineD(sp, ep);
                    PointD point = line.Interpolate(t.Value);
                    // A crossing exactly at a node is found from both edges that meet there, so
                    // repeats are dropped before counting.
                    if(pts.Contains(point))
                    {
                        continue;
                    }
                    pts.Add(point);
                }
                // Only the first two distinct crossings make the segment. A single crossing gives
                // nothing, and any further crossings are ignored.
                if (pts.Count >= 2)
                {
                    contourLines.Add(new LineD(pts[0], pts[1]));
                }
            }
            return contourLines;
        }

        /// <summary>
        /// For n1 = 10, n2 = 20 and level 15, (10 - 15) / (10 - 20) = 0.5, the midpoint. Values
        /// closer than 1e-8 return null, which avoids dividing by zero.
        /// </summary>
        double? Calculatet(double n1, double n2, double level)
        {
            if (Math.Abs(n1 - n2) < 1e-8)
                return null;
            return (n1 - level) / (n1 - n2);
        }

        /// <summary>
        /// Reads each element as a triangle from its first three nodes. It adds the whole triangle,
        /// coloured with the band that holds its highest value. Then, for each lower boundary that
        /// cuts the triangle, it adds the part at or below that boundary (coloured with the lower
        /// band index) and the cut segment as a ContLine. The levels are read as ascending, and at
        /// least two are needed because zc[li + 1] is read.
        /// </summary>
        public void GenerateContour(List<double> zLevel)
        {
            FindPtIndex();
            int colorCount = zLevel.Count;
            Data.Clear();
            Data.zs = zLevel;
            List<double> zc = Data.zs;
            Point3D pz1 = default, pz2 = default;
            for (int i = 0; i < elements.Count; i++)
            {
                Element el = elements[i];
                double[] z = new double[3];
                double[] x = new double[3];
                double[] y = new double[3];
                // Despite the names, the loop leaves the smallest of the three values in zmax and
                // the largest in zmin.
                double zmax = double.MaxValue;
                double zmin = double.MinValue;
                for (int n = 0; n < 3; n++)
                {
                    x[n] = NodeXYZs[el.NodeList[n]].X;
                    y[n] = NodeXYZs[el.NodeList[n]].Y;
                    z[n] = NodeValueList[el.NodeList[n]];
                    if (z[n] < zmax)
                        zmax = z[n];
                    if (z[n] > zmin)
                        zmin = z[n];
                }
                // An element with three equal values adds nothing, not even its base triangle.
                if (zmax != zmin)
                {
                    // Example with levels 0, 25, 50, 75, 100 and values 10, 30, 60: MaxLevel(60)
                    // returns 2, so the triangle is coloured 2 and li walks 2, 1, 0, trying
                    // boundaries 75, 50 and 25.
                    int lvmax = MaxLevel(zmin, zc);
                    CPolygon mpg = new CPolygon();
                    mpg.Add(new Point3D(x[0], y[0], z[0]));
                    mpg.Add(new Point3D(x[1], y[1], z[1]));
                    mpg.Add(new Point3D(x[2], y[2], z[2]));
                    mpg.Color = lvmax;
                    Data.AddPolygon(mpg);
                    List<CPolygon> polys = new List<CPolygon>() { mpg };
                    for (int li = lvmax; li >= 0; li--)
                    {
                        double zlevel = zc[li + 1];
                        // Once the boundary falls below the element's smallest value, no lower
                        // boundary can cut the element, so the walk stops.
                        if (zlevel < zmax)
                        {
                            break;
                        }
                        // The branches below pair the cut edges so that edges 1 and 2 meet at
                        // vertex 2, edges 2 and 0 meet at vertex 0, and edges 0 and 1 meet at
                        // vertex 1.
                        if (ContourHelper.GetCutLine(zlevel, z, x, y, out PointD pt1, out PointD pt2, out int[] edgeId))
                        {
                            if (!pt1.Equals(pt2))
                            {
                                CPolygon poly = new CPolygon();
                                if ((edgeId[0] == 2 && edgeId[1] == 1) || (edgeId[0] == 1 && edgeId[1] == 2))
                                {
                                    var l = new LineD(x[2], y[2], x[0], y[0]);
                                    bool isSwaped = false;
                                    if (!l.IsPointOnLine(pt1, 1))
                                    {
                                        isSwaped = true;
                                    }
                                    // Both cut points lie on the contour, so each gets height
                                    // zlevel.
                                    double zt = zlevel;
                                    double zb = zlevel;
                                    if (isSwaped)
                                    {
                                        var temp = zt;
                                        zt = zb;
                                        zb = temp;
                                    }
                                    // Both vertices other than vertex 2 are at or below the level,
                                    // so the kept part is a quadrilateral. The cut point on edge
                                    // 1, next to vertex 1, goes first so the ring stays in order.
                                    if (zlevel >= z[0] && zlevel >= z[1])
                                    {
                                        poly.Add(new Point3D(x[0], y[0], z[0]));
                                        poly.Add(new Point3D(x[1], y[1], z[1]));
                                        if (edgeId[0] == 1)
                                        {
                                            pz1 = new Point3D(pt1.X, pt1.Y, zt);
                                            poly.Add(pz1);
                                            pz2 = new Point3D(pt2.X, pt2.Y, zb);
                                            poly.Add(pz2);
                                        }
                                        else
                                        {
                                            pz2 = new Point3D(pt2.X, pt2.Y, zb);
                                            poly.Add(pz2);
                                            pz1 = new Point3D(pt1.X, pt1.Y, zt);
                                            poly.Add(pz1);
                                        }
                                    }
                                    else if (zlevel >= z[2])
                                    {
                                        // Only vertex 2 is at or below the level, so the kept part
                                        // is the triangle made by the two cut points and vertex 2.
                                        pz1 = new Point3D(pt1.X, pt1.Y, zt);
                                        pz2 = new Point3D(pt2.X, pt2.Y, zb);
                                        poly.Add(pz1);
                                        poly.Add(pz2);
                                        poly.Add(new Point3D(x[2], y[2], z[2]));
                                    }
                                }
                                else if ((edgeId[0] == 2 && edgeId[1] == 0) || (edgeId[0] == 0 && edgeId[1] == 2))
                                {
                                    // Same construction, with vertex 0 as the vertex the two cut
                                    // edges share.
                                    var l = new LineD(x[0], y[0], x[1], y[1]);
                                    bool isSwaped = false;
                                    if (!l.IsPointOnLine(pt1, 1))
                                    {
                                        isSwaped = true;
                                    }
                                    double zt = zlevel;
                                    double zb = zlevel;
                                    if (isSwaped)
                                    {
                                        var temp = zt;
                                        zt = zb;
                                        zb = temp;
                                    }
                                    if (zlevel >= z[1] && zlevel >= z[2])
                                    {
                                        poly.Add(new Point3D(x[1], y[1], z[1]));
                                        poly.Add(new Point3D(x[2], y[2], z[2]));
                                        if (edgeId[0] == 2)
                                        {
                                            pz1 = new Point3D(pt1.X, pt1.Y, zt);
                                            poly.Add(pz1);
                                            pz2 = new Point3D(pt2.X, pt2.Y, zb);
                                            poly.Add(pz2);
                                        }
                                        else
                                        {
                                            pz2 = new Point3D(pt2.X, pt2.Y, zb);
                                            poly.Add(pz2);
                                            pz1 = new Point3D(pt1.X, pt1.Y, zt);
                                            poly.Add(pz1);
                                        }
                                    }
                                    else if (zlevel >= z[0])
                                    {
                                        pz1 = new Point3D(pt1.X, pt1.Y, zt);
                                        pz2 = new Point3D(pt2.X, pt2.Y, zb);
                                        poly.Add(pz1);
                                        poly.Add(pz2);
                                        poly.Add(new Point3D(x[0], y[0], z[0]));
                                    }
                                }
                                else if ((edgeId[0] == 0 && edgeId[1] == 1) || (edgeId[0] == 1 && edgeId[1] == 0))
                                {
                                    // Same construction, with vertex 1 as the shared vertex.
                                    var l = new LineD(x[1], y[1], x[2], y[2]);
                                    bool isSwaped = false;
                                    if (!l.IsPointOnLine(pt1, 1))
                                    {
                                        isSwaped = true;
                                    }
                                    double zt = zlevel;
                                    double zb = zlevel;
                                    if (isSwaped)
                                    {
                                        var temp = zt;
                                        zt = zb;
                                        zb = temp;
                                    }
                                    if (zlevel >= z[0] && zlevel >= z[2])
                                    {
                                        poly.Add(new Point3D(x[2], y[2], z[2]));
                                        poly.Add(new Point3D(x[0], y[0], z[0]));
                                        if (edgeId[0] == 0)
                                        {
                                            pz1 = new Point3D(pt1.X, pt1.Y, zt);
                                            poly.Add(pz1);
                                            pz2 = new Point3D(pt2.X, pt2.Y, zb);
                                            poly.Add(pz2);
                                        }
                                        else
                                        {
                                            pz2 = new Point3D(pt2.X, pt2.Y, zb);
                                            poly.Add(pz2);
                                            pz1 = new Point3D(pt1.X, pt1.Y, zt);
                                            poly.Add(pz1);
                                        }
                                    }
                                    else if (zlevel >= z[1])
                                    {
                                        pz1 = new Point3D(pt1.X, pt1.Y, zt);
                                        pz2 = new Point3D(pt2.X, pt2.Y, zb);
                                        poly.Add(pz1);
                                        poly.Add(pz2);
                                        poly.Add(new Point3D(x[1], y[1], z[1]));
                                    }
                                }
                                // A part is kept only if it has more than two points and a lower
                                // colour than the last one kept, so each band index appears at
                                // most once per element.
                                if (poly.pts.Count > 2 && polys[polys.Count - 1].Color > li)
                                {
                                    poly.Color = li;
                                    Data.AddPolygon(poly);
                                    polys.Add(poly);
                                }
                                // The segment is recorded even when no polygon was kept. Its
                                // colour li maps back to level zc[li + 1] in GetGroupedLines.
                                ContLine l1 = new ContLine(pz1, pz2, li);
                                Data.AddLine(l1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An empty value list returns at once and leaves Data untouched.
        /// </summary>
        public void GenerateContour(int numOfLevels)
        {
            if (NodeValueList.Count == 0)
            {
                return;
            }
            GenerateContour(GenerateLevel(numOfLevels, Zmin, Zmax));
        }

        /// <summary>
        /// Returns the band i for which zc[i] &lt; value &lt;= zc[i + 1], where the lowest band
        /// also takes a value equal to zc[0]. A value outside every band gives 0 if it lies below
        /// zc[0], and zc.Count - 2 otherwise. With levels 0, 25, 50, the value 25 gives 0 and the
        /// value 30 gives 1.
        /// </summary>
        int MaxLevel(double zmax, List<double> zc)
        {
            int numLevels = zc.Count - 1;
            for (int i = 0; i < numLevels; i++)
            {
                double lvl = zc[i + 1];
                if (i == 0)
                {
                    if (zmax < lvl || Epsilon.IsValueZero(zmax-lvl))
                    {
                        if (zmax > zc[i] || Epsilon.IsValueZero(zmax -zc[i]))
                        {
                            return i;
                        }
                    }
                }
                if (zmax < lvl || Epsilon.IsValueZero(zmax - lvl))
                {
                    if (zmax > zc[i])
                    {
                        return i;
                    }
                }
            }
            if (zmax - 1e-8 < zc[0])
            {
                return 0;
            }
            else
            {
                double lvl = zmax - 1e-8;
                double zt = zc[numLevels - 1];
                return numLevels - 1;
            }
        }

        /// <summary>
        /// Finds where zc crosses the edges of a triangle with vertex values zz. Each hit is
        /// returned as weights (r, s) for gct3, with an edge id in cs: 1 for vertex 2 to 1, 2 for
        /// vertex 2 to 0, and 0 for vertex 0 to 1. Fractions up to 1e-4 outside 0..1 still count,
        /// and the search stops at two hits. For zz = {0, 10, 20} and zc = 15, edge 1 gives s = 0.5
        /// and edge 2 gives r = 0.25.
        /// </summary>
        void epcv(double zc, double[] zz, out double[] r, out double[] s, out int[] cs)
        {
            r = new double[2];
            s = new double[2];
            cs = new int[2];
            double o, dz32 = zz[1] - zz[2], dz31 = zz[0] - zz[2], dz21 = zz[1] - zz[0];
            int jl = -1;
            // Values closer than 1e-8 mean a flat edge, which is skipped to avoid dividing by
            // zero.
            if (Math.Abs(dz32) > 1e-8)
            {
                o = (zc - zz[2]) / dz32;
                if (o > -1e-4 && o < (1.0001))
                {
                    jl++;
                    if (o > -1e-4 && o < (0))
                        s[jl] = 0;
                    else if (o > 1 && o < 1.0001)
                        s[jl] = 1;
                    else
                        s[jl] = o;
                    r[jl] = 0;
                    cs[jl] = 1;
                    if (jl == 1)
                        return;
                }
            }
            if (Math.Abs(dz31) > 1e-8)
            {
                var ot = (zc - zz[2]) / dz31;
                if (ot > -1e-4 && ot < (1.0001))
                {
                    jl++;
                    s[jl] = 0;
                    if (ot > -1e-4 && ot < (0))
                        r[jl] = 0;
                    else if (ot > 1 && ot < 1.0001)
                        r[jl] = 1;
                    else
                        r[jl] = ot;
                    cs[jl] = 2;
                    if (jl == 1)
                        return;
                }
            }
            if (Math.Abs(dz21) > 1e-8)
            {
                o = (zc - zz[0]) / dz21;
                if (o > -1e-4 && o < 1.0001)
                {
                    jl++;
                    s[jl] = o;
                    if (o > -1e-4 && o < 0)
                        r[jl] = 1;
                    else if (o > 1 && o < 1.0001)
                        r[jl] = 0;
                    else
                        r[jl] = 1 - o;
                    cs[jl] = 0;
                    return;
                }
            }

        }

        /// <summary>
        /// Puts weight r on vertex 0, s on vertex 1 and the remainder on vertex 2. With r = 0.25, s
        /// = 0 and x = {0, 0, 8}, xp = 0.75 · 8 = 6.
        /// </summary>
        void gct3(double r, double s, double[] xx, double[] yy, out double xp, out double yp)
        {

            double sc = 1.0 - r - s;

            xp = r * xx[0] + s * xx[1] + sc * xx[2];

            yp = r * yy[0] + s * yy[1] + sc * yy[2];
        }

        /// <summary>
        /// Takes the fraction t from the 2D distance of pt1 along the segment, then reads Z at that
        /// fraction. Halfway along, with z running from 0 to 20, gives 10.
        /// </summary>
        double AddZ(double x1, double x2, double y1, double y2, double z1, double z2, PointD pt1)
        {
            LineD l1 = new LineD(x1, y1, x2, y2);
            double t = l1.StartPoint.Distance(pt1) / l1.Length;
            Line3D l2 = new Line3D(x1, y1, z1, x2, y2, z2);
            var output = l2.Interpolate(t);
            return output.Z;
        }

        /// <summary>
        /// Rounds each coordinate to two decimals by formatting it as text and parsing it back.
        /// </summary>
        Point3D Round(Point3D pt)
        {
            double x = double.Parse(pt.X.ToString("0.00"));
            double y = double.Parse(pt.Y.ToString("0.00"));
            double z = double.Parse(pt.Z.ToString("0.00"));
            return new Point3D(x, y, z);
        }

        /// <summary>
        /// Runs BreakPoly on each neighbouring pair, in list order.
        /// </summary>
        void EditPolygon1(List<CPolygon> cpolygons)
        {
            if (cpolygons.Count < 2)
            {
                return;
            }
            for (int i = 0; i < cpolygons.Count - 1; ++i)
            {
                BreakPoly(cpolygons[i], cpolygons[i + 1]);
            }
        }

        /// <summary>
        /// Skipped when cp2 has the higher colour. Otherwise it keeps cp1's vertices that cp2
        /// lacks, and inserts after each edge every cp2 vertex lying strictly inside that edge. The
        /// new ring replaces cp1's points only if it has at least as many points as before.
        /// </summary>
        void BreakPoly(CPolygon cp1, CPolygon cp2)
        {
            if (cp2.Color > cp1.Color)
            {
                return;
            }
            CreatePoly(cp1);

            List<Point3D> ptsNew = new List<Point3D>();
            for (int i = 0; i < cp1.pts.Count; i++)
            {

                Point3D pti = cp1.pts[i];
                PointD ptdi = (PointD)pti;
                if (!cp2.pts.Contains(pti))
                {
                    ptsNew.Add(pti);
                }
                PointD ptdj;
                if (i == cp1.pts.Count - 1)
                {
                    ptdj = (PointD)cp1.pts[0];
                }
                else
                {
                    ptdj = (PointD)cp1.pts[i + 1];
                }
                if (!ptdi.Equals(ptdj))
                {
                    var lg = new LineD(ptdi, ptdj);
                    double lgl = lg.Length;
                    for (int j = 0; j < cp2.pts.Count; j++)
                    {
                        Point3D ptj = cp2.pts[j];
                        PointD ptdt = (PointD)ptj;
                        if (lg.IsPointOnLine(ptdt, 0.1, out double t))
                        {
                            var setl = t * lgl;
                            // t times the length is the distance along the edge. A point within
                            // Epsilon of either end already coincides with a cp1 vertex, so it is
                            // not inserted.
                            if (!Epsilon.IsValueZero(setl) && !Epsilon.IsValueZero(setl - lgl))
                            {
                                ptsNew.Add(ptj);
                            }
                        }
                    }
                }
            }
            if (ptsNew.Count >= cp1.pts.Count)
            {
                StraightenPoly(ptsNew);
                cp1.pts = ptsNew;
            }
        }
        PolygonD CreatePoly(CPolygon cpol)
        {
            PolygonD pld = new PolygonD();
            foreach (Point3D p in cpol.pts)
            {
                pld.Add((PointD)p);
            }
            return pld;
        }
        /// <summary>
        /// Removes repeated points, keeping the first copy. For rings of more than three points, it
        /// then looks for a pair of edges that cross and swaps the end of the first edge with the
        /// start of the second. Only the first crossing found is swapped.
        /// </summary>
        void StraightenPoly(List<Point3D> ptlist)
        {
            for (int i = ptlist.Count - 1; i >= 0; i--)
            {
                Point3D pi = ptlist[i];
                for (int j = i - 1; j >= 0; j--)
                {
                    Point3D pj = ptlist[j];
                    if (pi == pj)
                    {
                        ptlist.RemoveAt(i);
                        break;
                    }
                }
            }
            if (ptlist.Count == 3)
            {
                return;
            }
            PointD pnt = new PointD();
            var polyD = new PolygonD();
            foreach (var pt in ptlist)
            {
                polyD.Add((PointD)pt);
            }
            for (int i = 0; i < polyD.PCount; ++i)
            {
                int next;
                if (i == polyD.PCount - 1)
                {
                    next = 0;
                }
                else
                {
                    next = i + 1;
                }
                LineD l = new LineD(polyD[i], polyD[next]);
                GetTopBottomY(l, out double ytop, out double ybot);
                // An edge is compared with another only if their Y ranges overlap once this edge's
                // range is widened by 10 on each side.
                ytop = ytop + 10; ybot = ybot - 10;
                for (int j = i + 1; j < polyD.PCount; ++j)
                {
                    int nextm;
                    if (j == polyD.PCount - 1)
                    {
                        nextm = 0;
                    }
                    else
                    {
                        nextm = j + 1;
                    }
                    LineD m = new LineD(polyD[j], polyD[nextm]);
                    GetTopBottomY(m, out double ytopm, out double ybotm);
                    if (ytopm < ybot)
                    {
                        continue;
                    }
                    if (ybotm > ytop)
                    {
                        continue;
                    }
                    if (l.IsIntersectWithinLine(m, out pnt))
                    {
                        Point3D p2 = ptlist[next];
                        ptlist[next] = ptlist[j];
                        ptlist[j] = p2;
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Builds a profile along cutline. Each polygon edge the line crosses gives a point whose X
        /// is the distance from cutline's start, rounded to 0.1, and whose Y is the height along
        /// that edge, negated if InvertSign is set. The points are returned sorted by distance.
        /// </summary>
        public static List<PointD> Cut(ContourData cdata, LineD cutline, bool InvertSign)
        {
            Hashtable pts = new Hashtable();
            List<double> Ys = new List<double>();
            int j;
            {
                GetTopBottomY(cutline, out double ytopc, out double ybotc);
                ytopc = ytopc + 10; ybotc = ybotc - 10;
                int i = 0;
                while (i < cdata.polygons.Count)
                {
                    var poly = cdata.polygons[i];
                    // j trails ix, so the first edge checked is the closing edge from the last
                    // vertex to the first.
                    j = poly.pts.Count - 1;
                    for (int ix = 0; ix < poly.pts.Count; ix++)
                    {
                        var pt1 = poly.pts[j];
                        var pt2 = poly.pts[ix];
                        var p1 = (PointD)pt1;
                        var p2 = (PointD)pt2;
                        var l = new LineD(p1, p2);
                        GetTopBottomY(l, out double ytop, out double ybot);
                        if (ytop < ybotc)
                        {
                            j = ix;
                            continue;
                        }
                        if (ybot > ytopc)
                        {
                            j = ix;
                            continue;
                        }
                        PointD op;
                        if (cutline.IsIntersectOnLine(l, out op, 1))
                        {
                            var dist = p1.Distance(op);
                            var l1 = new LineD(new PointD(0, pt1.Z), new PointD(dist, pt2.Z));
                            // Only l1's Y is used: pt1.Z plus the fraction dist / length of the
                            // rise to pt2.Z. An edge of length 10 rising from 10 to 20 and crossed
                            // 4 from p1 gives 14.
                            var p = l1.Interpolate((dist) / l.Length);

                            // Crossings that round to the same key keep only the first hit, so an
                            // edge shared by two polygons yields one point.
                            var key = Math.Round(cutline.StartPoint.Distance(op), 1);
                            if (!pts.Contains(key))
                            {
                                Ys.Add(key);
                                if (InvertSign)
                                {
                                    pts.Add(key, new PointD(key, -p.Y));
                                }
                                else
                                {
                                    pts.Add(key, new PointD(key, p.Y));
                                }
                            }
                        }
                        j = ix;
                    }
                    i++;
                }
            }

            Ys.Sort();
            List<PointD> returnpts = new List<PointD>();
            Epsilon.WithValue(1, () =>
            {
                int i = 0;
                while (i < Ys.Count)
                {
                    PointD p1 = (PointD)pts[Ys[i]];
                    if (!returnpts.Contains(p1))
                    {
                        returnpts.Add(p1);
                    }
                    ++i;
                }
            });
            return returnpts;
        }
        /// <summary>
        /// Orders LineD objects by the distance of their start point from refpt, treating distances
        /// within 0.01 as equal; any other pair compares as equal.
        /// </summary>
        private class SortDistanceHelper : IComparer
        {
            PointD pt;
            double epsilon = 0.01;
            public SortDistanceHelper(PointD refpt)
            {
                pt = refpt;
            }
            int IComparer.Compare(object obj1, object obj2)
            {
                if (obj1.GetType() == typeof(LineD) && obj2.GetType() == typeof(LineD))
                {
                    PointD p1 = ((LineD)obj1).StartPoint;
                    PointD p2 = ((LineD)obj2).StartPoint;

                    double d1 = pt.Distance(p1);
                    double d2 = pt.Distance(p2);
                    if (Math.Abs(d1 - d2) < epsilon)
                        return 0;
                    else if (d1 > (d2 + epsilon))
                        return 1;
                    else if (d1 < (d2 - epsilon))
                        return -1;
                }
                return 0;
            }

            internal static IComparer SortDistance(PointD refpt)
            {
                return new SortDistanceHelper(refpt);
            }
        }
        /// <summary>
        /// Puts the larger Y of the segment in ytop and the smaller in ybot, for the overlap
        /// prefilters in StraightenPoly and Cut.
        /// </summary>
        static void GetTopBottomY(LineD line, out double ytop, out double ybot)
        {
            if (line.StartPoint.Y > line.EndPoint.Y)
            {
                ytop = line.StartPoint.Y;
                ybot = line.EndPoint.Y;
            }
            else
            {
                ytop = line.EndPoint.Y;
                ybot = line.StartPoint.Y;
            }
        }

        /// <summary>
        /// Makes an X-axis segment between each pair of consecutive distances, unless both ends are
        /// opening distances. Distances 0, 2, 5, 7 with openings 2 and 5 give 0 to 2 and 5 to 7.
        /// </summary>
        static void SortIntersectLines(List<LineD> lines, List<double> distances, List<double> openingdistances)
        {
            for (int i = 0; i < distances.Count - 1; ++i)
            {
                var d1 = distances[i];
                var d2 = distances[i + 1];
                if (openingdistances.Contains(d1) && openingdistances.Contains(d2))
                {
                    continue;
                }
                var l = new LineD(new PointD(d1, 0), new PointD(d2, 0));
                lines.Add(l);
            }
        }
        /// <summary>
        /// Removes repeated lines, then joins runs where one line ends at the next line's start.
        /// (0,0)-(2,0), (2,0)-(5,0), (7,0)-(9,0) become (0,0)-(5,0) and (7,0)-(9,0). The list must
        /// not be empty, because lines[0] is read.
        /// </summary>
        static List<LineD> TrimIntersectLines(List<LineD> lines)
        {
            for (int i = lines.Count - 1; i > 0; --i)
            {
                var li = lines[i];
                for (int j = i - 1; j >= 0; --j)
                {
                    var lj = lines[j];
                    if (li.Equals(lj))
                    {
                        lines.RemoveAt(i);
                        break;
                    }
                }
            }
            var newlines = new List<LineD>(2);
            var li1 = lines[0];
            for (int i = 1; i < lines.Count; ++i)
            {
                var li2 = lines[i];
                if (li1.EndPoint == li2.StartPoint)
                {
                    li1.EndPoint = li2.EndPoint;
                }
                else
                {
                    newlines.Add(li1);
                    li1 = li2;
                }
            }
            newlines.Add(li1);
            return newlines;
        }
    }
}
