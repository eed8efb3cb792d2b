/*
 * Models a design platform as a closed polygon of 3D vertices plus per-edge attribute lists
 * (auto-slope flag, direction, cut, fill and slope-in ratios, wall heights, retaining flags, slope
 * design limits). These lists are kept index-aligned with Points3D, and entry i belongs to the
 * edge from vertex i to vertex i+1. Elevation is either uniform or set edge by edge; the Z string
 * and ZValue rebuild the shared labeledEdge map, which Reset reads back. Break, AddVertex and
 * RemoveVertex must change every parallel list together, and most edits record an undo point on
 * the owning Project. Convert builds the EWData form, and Serialize writes format 11, which
 * Deserialize reads by chaining older format readers.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Utilities.Interface;
using static System.Math;
using System.Windows.Forms;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;

namespace DALSARIO.EW3D.Data
{
    using Parameter = DALSARIO.Parameters.Parameter;
    /// <summary>
    /// Implements the binary serialization and copy interfaces. Copying in both directions is
    /// delegated to Copy.CopyObject, and the stored layout is fixed by Serialize and the
    /// Deserialize readers below.
    /// </summary>
    public class Platform : IMESSerialize,IMESCopy<Platform>
    {
        /// <summary>
        /// Sentinel elevation for a vertex with no defined height. Reset writes it into unlabelled
        /// vertices, and the labelling code skips edges that start at it. ValidPoint3D and
        /// IsCompletePlan leave such vertices out because it equals double.MinValue.
        /// </summary>
        public static readonly double undefineZValue = double.MinValue;

        string mark;
        bool showMark;
        /// <summary>
        /// Position of this platform in the project's DesignPlatforms list, found by IndexOf on
        /// each read. It is -1 when there is no project or the platform is not in the list.
        /// </summary>
        public int Index { get { return ProjectRef == null ? -1 : ProjectRef.DesignPlatforms.List.IndexOf(this); } }

        public string Mark
        {
            get
            {
                // When the project asks for index-based marks, the stored mark is ignored and the
                // one-based position is shown instead, so the third platform in the list reads
                // "3". A platform missing from the list shows "0" because Index is -1.
                if (ProjectRef != null && ProjectRef.Parameter.EW3DAnalysis.PlatformMark == DALSARIO.Parameters.EW3D.PlatformMarkEnum.FollowIndex)
                {
                    return (Index + 1).ToString();
                }
                return mark;
            }
            set
            {
                // An undo point is recorded only on a real change, so assigning the same text
                // again leaves no empty undo step.
                if (mark != value)
                {
                    mark = value;
                    if(ProjectRef != null)
                        ProjectRef.SetUndoPoint("Update platform mark");
                }
            }
        }

        public bool ShowMark
        {
            get { return showMark; }
            // Records an undo point on every assignment, even when the value is unchanged.
            // ShowHeight, FixHeight and PlatformType follow the same pattern.
            set
            {
                showMark = value;
                if (ProjectRef != null)
                    ProjectRef.SetUndoPoint("Update show mark");
            }
        }

        // in m
        double pavementThickness;

        public double PavementThickness
        {
            get { return pavementThickness; }
            set
            {
                // Stored rounded to three decimals, so 0.12345 becomes 0.123. Convert later
                // multiplies this rounded value by 1000.
                pavementThickness = Round(value, 3);
                if (ProjectRef != null)
                    ProjectRef.SetUndoPoint("Update pavement thickness");
            }
        }

        /// <summary>
        /// Lazily yields (index, elevation) pairs describing the platform's height. A uniform
        /// platform yields one pair keyed -1 with the first vertex's Z. Otherwise the method
        /// rebuilds labeledEdge as a side effect, so Reset depends on this sequence or the Z getter
        /// having been enumerated last. Nothing runs until the caller enumerates.
        /// </summary>
        private IEnumerable<Tuple<int, double>> GetZValue()
        {
            if (UniformLevel)
            {
                yield return Tuple.Create(-1, Points3D[0].Z);
            }
            else
            {
                // labeledEdge is emptied here, so the Count == 0 test below is true after the
                // clear, and the edge-pairing branch runs whenever LabelByEdge holds.
                labeledEdge.Clear();
                if (!LabelByEdge)
                {
                    // Without parallel level edges, every vertex is listed under its own
                    // zero-based index with Z rounded to three decimals. For example, vertices at
                    // 10, 10 and 12.0004 give {0:10, 1:10, 2:12}.
                    for (int i = 0; i < Points3D.Count; i++)
                        labeledEdge[i] = Round(Points3D[i].Z, 3);
                }
                else if (Points3D.Count(point => Abs(point.Z - undefineZValue) < double.Epsilon) != 0 || labeledEdge.Count == 0)
                {
                    // Collects candidate edges. Edge i runs from vertex i to vertex i+1, with the
                    // last wrapping back to 0, and it qualifies when its start Z is defined and
                    // both ends agree within Epsilon.Value. Only the 2D line is kept, for the
                    // parallel and overlap tests.
                    var checkPair = new List<KeyValuePair<int, LineD>>();
                    for (int i = 0; i < Points3D.Count; i++)
                    {
                        var p1 = Points3D[i];
                        var p2 = Points3D[(i + 1) % Points3D.Count];
                        var z1 = p1.Z;
                        var z2 = p2.Z;
                        if (Abs(z1 - undefineZValue) > Epsilon.Value && Abs(z1 - z2) < Epsilon.Value)
                            checkPair.Add(new KeyValuePair<int, LineD>(i, new LineD(p1.X, p1.Y, p2.X, p2.Y)));
                    }

                    // Pairs candidate edges that are parallel but do not overlap within 0.1, such
                    // as opposite sides of a rectangle. Each match labels both edges with their
                    // start-vertex Z and removes them, and then the scan restarts from the first
                    // remaining candidate. A rectangle whose edge 0 is level at 10 and edge 2 at
                    // 12 ends with labeledEdge {0:10, 2:12}.
                    for (int i = 0; i < checkPair.Count - 1; i++)
                    {
                        bool hasMatch = false;
                        for (int j = checkPair.Count - 1; j > i; j--)
                        {
                            var kvp1 = checkPair[i];
                            var kvp2 = checkPair[j];
                            if (kvp1.Value.IsLineParallel(kvp2.Value))
                            {
                                if (!kvp1.Value.IsLineOverlapEx(kvp2.Value, 0.1))
                                {
                                    labeledEdge[kvp1.Key] = Points3D[kvp1.Key].Z;
                                    labeledEdge[kvp2.Key] = Points3D[kvp2.Key].Z;
                                    // j is removed before i because j is the larger index.
                                    // Removing i first would shift the j element down one place
                                    // and delete the wrong candidate.
                                    checkPair.RemoveAt(j);
                                    checkPair.RemoveAt(i);
                                    hasMatch = true;
                                    j = checkPair.Count; //跳出当前循环
                                }
                            }
                        }
                        if (hasMatch)
                            i = -1; // resetting Index to 0 to recheck the platform
                    }
                }
                // Keys stay zero-based here; only the Z getter adds one for display. Values are
                // rounded again, so the unrounded Z written by the pairing loop is reported to
                // three decimals.
                foreach (var item in labeledEdge)
                {
                    yield return Tuple.Create(item.Key, Round(item.Value, 3));
                }


            }
            yield break;
        }

        /// <summary>
        /// Every enumeration reruns GetZValue and rewrites labeledEdge, so reading this property
        /// changes what Reset will restore.
        /// </summary>
        public IEnumerable<Tuple<int, double>> ZValue { get { return GetZValue(); } }

        /// <summary>
        /// Text form of the elevation, used for both display and editing. The getter returns one
        /// rounded number for a uniform platform, and otherwise a "k(z); k(z)" list with one-based
        /// keys built from the same labelling as GetZValue. The setter accepts either form.
        /// </summary>
        public string Z
        {
            get
            {

                if (UniformLevel)
                {
                    var pt = Points3D[0];
                    var roundedZ = Round(pt.Z, 3);
                    return roundedZ.ToString();
                }
                else
                {
                    var diff = string.Empty;
                    // Rebuilds labeledEdge as GetZValue does, but here the level test compares Z
                    // values already rounded to three decimals against double.Epsilon. So 10.0001
                    // and 10.0004 count as level, and every stored value is rounded.
                    labeledEdge.Clear();
                    if (!LabelByEdge)
                    {
                        for (int i = 0; i < Points3D.Count; i++)
                            labeledEdge[i] = Round(Points3D[i].Z, 3);
                    }
                    else if (Points3D.Count(point => Abs(point.Z - undefineZValue) < double.Epsilon) != 0 || labeledEdge.Count == 0)
                    {
                        // 线为水平
                        var checkPair = new List<KeyValuePair<int, LineD>>();
                        for (int i = 0; i < Points3D.Count; i++)
                        {
                            var p1 = Points3D[i];
                            var p2 = Points3D[(i + 1) % Points3D.Count];
                            var z1 = Round(p1.Z, 3);
                            var z2 = Round(p2.Z, 3);
                            if (Abs(z1 - undefineZValue) > double.Epsilon && Abs(z1 - z2) < double.Epsilon)
                                checkPair.Add(new KeyValuePair<int, LineD>(i, new LineD(p1.X, p1.Y, p2.X, p2.Y)));
                        }

                        for (int i = 0; i < checkPair.Count - 1; i++)
                        {
                            bool hasMatch = false;
                            for (int j = checkPair.Count - 1; j > i; j--)
                            {
                                var kvp1 = checkPair[i];
                                var kvp2 = checkPair[j];
                                if (kvp1.Value.IsLineParallel(kvp2.Value))
                                {
                                    if (!kvp1.Value.IsLineOverlapEx(kvp2.Value, 0.1))
                                    {
                                        labeledEdge[kvp1.Key] = Round(Points3D[kvp1.Key].Z, 3);
                                        labeledEdge[kvp2.Key] = Round(Points3D[kvp2.Key].Z, 3);
                                        checkPair.RemoveAt(j);
                                        checkPair.RemoveAt(i);
                                        hasMatch = true;
                                        j = checkPair.Count; //跳出当前循环
                                    }
                                }
                            }
                            if (hasMatch)
                                i = -1; // resetting Index to 0 to recheck the platform
                        }
                    }
                    foreach (var item in labeledEdge)
                    {
                        // Keys are shown one-based: labeledEdge {0:10, 2:12} becomes "1(10);
                        // 3(12); " before the trailing separator is cut.
                        diff += $"{item.Key + 1}({item.Value}); ";
                    }

                    // An empty list means edge labelling applied but no parallel pair was found.
                    // In that case the plain, unrounded average of all vertex Z values is shown
                    // instead.
                    if (string.IsNullOrEmpty(diff))
                    {
                        var z = Points3D.Select(p => p.Z).Average();
                        return z.ToString();
                    }
                    else
                    {
                        // Drops the final "; " (two characters), turning "1(10); 3(12); " into
                        // "1(10); 3(12)".
                        diff = diff.Substring(0, diff.Length - 2);
                        return diff;
                    }
                }


            }
            // A plain number is accepted when it parses or when the platform is uniform. It sets
            // every vertex to that value rounded to three decimals; for example, "12.3456" gives
            // 12.346 everywhere. Any other text on a non-uniform platform is read as the per-edge
            // "k(z)" list.
            set
            {
                if (UniformLevel || double.TryParse(value, out var result))
                {
                    // This message branch is reached only when the platform is uniform and the
                    // text does not parse, because parseable text always passes the outer test.
                    // The user gets a message and nothing changes.
                    if (!double.TryParse(value, out var zz))
                        System.Windows.Forms.MessageBox.Show("Please enter a valid numeric value.");

                    else if (!UniformLevel || (Points3D[0].Z != zz))
                    {
                        // Runs when the platform was not uniform or the value differs from the
                        // current level, so re-entering the same uniform level records no undo
                        // point.
                        for (int i = 0; i < Points3D.Count; i++)
                            Points3D[i] = new Point3D(Points3D[i].X, Points3D[i].Y, Round(zz, 3));
                        if (ProjectRef != null)
                            ProjectRef.SetUndoPoint("Update platform level");
                    }
                }
                else
                {
                    // horIndex lists the one-based edge numbers that may receive a value, in edge
                    // order. For a triangle this is every vertex; otherwise it is each edge whose
                    // start Z is defined and whose ends are level within Epsilon.Value.
                    var horIndex = new List<int>();
                    if (Points3D.Count == 3)
                    {
                        for (int i = 0; i < Points3D.Count; i++)
                            horIndex.Add(i + 1);
                    }
                    else
                    {
                        for (int i = 0; i < Points3D.Count; i++)
                        {
                            if (Abs(Points3D[i].Z - undefineZValue) > Epsilon.Value)
                            {
                                if (Abs(Points3D[i].Z - Points3D[(i + 1) % Points3D.Count].Z) < Epsilon.Value)
                                    horIndex.Add(i + 1);
                            }
                        }
                    }

                    Dictionary<int, double> zz = new Dictionary<int, double>();
                    // Each ';' token must look like "key(value)", and the first malformed token
                    // ends parsing. Token i is kept only when its key equals horIndex[i], so
                    // values must follow the order of the level edges. With horIndex [1, 3],
                    // "1(10.5); 3(12)" yields {1:10.5, 3:12}, while "3(12); 1(10.5)" yields
                    // nothing.
                    var strs = value.Split(new[] { ';' });
                    for (int i = 0; i < strs.Length; i++)
                    {
                        var str = strs[i].Trim();
                        var ii = str.IndexOf("(");
                        // dotIndex holds the position of the closing parenthesis; the text between
                        // the parentheses is parsed as the elevation.
                        var dotIndex = str.Trim().IndexOf(")");
                        if (ii == -1 || dotIndex == -1 || !int.TryParse(str.Substring(0, ii), out var key) ||
                            !double.TryParse(str.Substring(ii + 1, dotIndex - ii - 1), out var val))
                            break;
                        if (horIndex.Count > i && key == horIndex[i])
                            zz.Add(key, val);
                    }
                    // Changes are applied only when every level edge received a value; a partial
                    // list leaves the vertices untouched.
                    if (zz.Keys.Count == horIndex.Count)
                    {
                        if (Points3D.Count == 3)
                        {
                            // For a triangle, each key k sets vertex k-1 alone.
                            foreach (var item in zz.Keys)
                            {
                                var pt = Points3D[item - 1];
                                Points3D[item - 1] = new Point3D(pt.X, pt.Y, zz[item]);
                            }
                        }
                        else
                        {
                            // Otherwise key k sets both ends of edge k-1: vertex k-1 and vertex k
                            // modulo the count. On a four-vertex platform, "4(9)" sets vertices 3
                            // and 0 to 9.
                            foreach (var item in zz.Keys)
                            {
                                var pt = Points3D[item - 1];
                                Points3D[item - 1] = new Point3D(pt.X, pt.Y, zz[item]);
                                pt = Points3D[item % Points3D.Count];
                                Points3D[item % Points3D.Count] = new Point3D(pt.X, pt.Y, zz[item]);
                            }
                        }
                    }
                }
            }
        }

        bool showHeight;

        public bool ShowHeight
        {
            get { return showHeight; }
            set
            {
                showHeight = value;
                if (ProjectRef != null)
                    ProjectRef.SetUndoPoint("Update show height");
            }
        }

        bool fixHeight;

        public bool FixHeight
        {
            get { return fixHeight; }
            set
            {
                fixHeight = value;
                if (ProjectRef != null)
                    ProjectRef.SetUndoPoint("Update fix height");
            }
        }

        PlatformType platformType;

        public PlatformType PlatformType
        {
            get { return platformType; }
            set
            {
                platformType = value;
                if (ProjectRef != null)
                    ProjectRef.SetUndoPoint("Update platform type");
            }
        }

        #region Calculated Properties

        /// <summary>
        /// Returns the edges in vertex order plus the closing edge from the last vertex back to the
        /// first, so three points give (0,1), (1,2), (2,0). Fewer than two points give an empty
        /// list.
        /// </summary>
        public List<LineD> Lines
        {
            get
            {
                var result = new List<LineD>();
                for (int i = 1; i < Points2D.Count(); i++)
                {
                    result.Add(new LineD(Points2D[i - 1], Points2D[i]));
                    if (i == Points2D.Count() - 1)
                        result.Add(new LineD(Points2D[i], Points2D[0]));
                }
                return result;
            }
        }



        /// <summary>
        /// Compares consecutive Z values with exact equality, so any difference, however small,
        /// makes the platform non-uniform. An empty or one-vertex platform counts as uniform.
        /// </summary>
        public bool UniformLevel
        {
            get
            {
                bool result = true;
                for (int i = 0; i < Points3D.Count - 1; i++)
                {
                    if (Points3D[i].Z != Points3D[i + 1].Z)
                    {
                        result = false;
                        break;
                    }
                }

                return result;
            }
        }

        public PolygonD Poly
        {
            get
            {
                var pts = Points2D;
                // The collection initializer passes the whole 2D vertex list to PolygonD's Add,
                // giving a fresh polygon on each read.
                return new PolygonD() { pts };
            }

        }
        #endregion

        public List<Point3D> Points3D { get; set; }

        /// <summary>
        /// Keeps only vertices with a usable height. The sentinel, double.MaxValue, infinities and
        /// any magnitude of 1e100 or more are dropped, and NaN also fails the last test. Break
        /// interpolates new heights from the polygon built over these points.
        /// </summary>
        public List<Point3D> ValidPoint3D =>
            Points3D.Where(pt => 
                        (pt.Z != double.MaxValue && 
                        pt.Z != double.MinValue && 
                        !double.IsInfinity(pt.Z) &&
                        System.Math.Abs(pt.Z) < 1e100)).ToList();

        

        /// <summary>
        /// Projects each vertex to 2D through the Point3D-to-PointD conversion. The list is rebuilt
        /// on every read, so changing it does not change Points3D.
        /// </summary>
        public List<PointD> Points2D
        {
            get
            {
                var result = new List<PointD>();
                for (int i = 0; i < Points3D.Count; i++)
                    result.Add((PointD)Points3D[i]);
                return result;
            }
        }

        /// <summary>
        /// 重置平台高程信息
        /// </summary>
        public void Reset()
        {
            // Writes the elevations stored in labeledEdge back onto the vertices, restoring
            // whatever the last Z or ZValue evaluation recorded. A uniform platform is left as it
            // is.
            if (UniformLevel)
            {
                return;
            }

            // A triangle is labelled per vertex, so keys 0 to 2 must all be present in
            // labeledEdge.
            if (Points3D.Count == 3)
            {
                for (int i = 0; i < Points3D.Count; i++)
                {
                    var pt = Points3D[i];
                    pt.Z = labeledEdge[i];
                    Points3D[i] = pt;
                }
            }
            else
            {
                // Walks the vertices. A labelled edge i gives its elevation to vertex i and vertex
                // i+1, and the walk then skips the next vertex; an unlabelled vertex becomes
                // undefineZValue. With four vertices and {0:10, 2:12}, vertices 0 and 1 become 10
                // and vertices 2 and 3 become 12. With {1:10}, vertices 1 and 2 become 10 while
                // vertices 0 and 3 become undefined.
                int step = 1;
                for (int i = 0; i < Points3D.Count; i += step)
                {
                    var pt = Points3D[i];
                    if (labeledEdge.ContainsKey(i))
                    {
                        pt.Z = labeledEdge[i];
                        var pt1 = Points3D[(i + 1) % Points3D.Count];
                        pt1.Z = labeledEdge[i];
                        Points3D[(i + 1) % Points3D.Count] = pt1;
                        step = 2;
                    }
                    else
                    {
                        pt.Z = undefineZValue;
                        step = 1;
                    }
                    Points3D[i] = pt;
                }
            }
        }

        /// <summary>
        /// The plan is complete when at least three vertices have a defined finite Z: not the
        /// sentinel, not double.MaxValue and not infinite.
        /// </summary>
        public bool IsCompletePlan()
        {
            var pts = Points3D.Where(pt => pt.Z != double.MaxValue && pt.Z != double.MinValue && !double.IsInfinity(pt.Z));
            return pts.Count() >= 3;
        }

        /// <summary>
        /// 判定是否依据边线择定平台标高
        /// </summary>
        public bool LabelByEdge
        {
            // Decides whether height labelling works edge by edge. It returns true when two level
            // edges with a defined height are parallel within Epsilon.Value yet do not overlap
            // within 0.1, like the bottom and top of a rectangle held at 10 and 12. Edges whose
            // ends differ in height, including any touching an undefined vertex, get the sentinel
            // height and are skipped.
            get
            {
                var lns = new LineD[Points3D.Count];
                var heights = new double[Points3D.Count];
                for (int i = 0; i < Points3D.Count; i++)
                {
                    var p1 = Points3D[i];
                    var p2 = Points3D[(i + 1) % Points3D.Count];
                    var ln = new LineD((PointD)p1, (PointD)p2);
                    lns[i] = ln;
                    if (Abs(p1.Z - p2.Z) < Epsilon.Value)
                    {
                        heights[i] = Round(p1.Z, 3);
                    }
                    else
                    {
                        heights[i] = undefineZValue;
                    }
                }

                for (int i = 0; i < lns.Length; i++)
                {
                    if (Abs(heights[i] - undefineZValue) < Epsilon.Value)
                    {
                        continue;
                    }
                    for (int j = i + 1; j < lns.Length; j++)
                    {
                        if (Abs(heights[j] - undefineZValue) < Epsilon.Value)
                        {
                            continue;
                        }
                        if (lns[i].IsLineParallel(lns[j], Epsilon.Value) && !lns[i].IsLineOverlapEx(lns[j], 0.1))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Per-edge lists with private setters, so only this class replaces them wholesale, as
        /// Break does. Entry i belongs to the edge from vertex i to vertex i+1, and each list must
        /// stay as long as Points3D for the index-based edits and for Convert.
        /// </summary>
        public List<AutoSlope> AutoSlopes { get; private set; }

        public List<StartEndWallHeight> WallHeights { get; private set; }

        public List<Direction> Directions { get; private set; }

        public List<double> CutSlopeRatios { get; private set; }

        public List<double> FillSlopeRatios { get; private set; }

        public List<double> SlopeInRatios { get; private set; }

        /// <summary>
        /// Backing list for HasRetainingStructures. Break and Deserialize8 assign it directly, and
        /// RemoveVertex and Break read the field rather than the property.
        /// </summary>
        List<bool> hasRetainingStructures;

        public List<bool> HasRetainingStructures
        {
            get
            {
                // Created lazily as all-false, one entry per vertex, only when missing or empty. A
                // non-empty list is returned unchanged even if its length differs from the vertex
                // count.
                if (hasRetainingStructures == null || hasRetainingStructures.Count == 0)
                {
                    hasRetainingStructures = new List<bool>(Points3D.Count);
                    hasRetainingStructures.AddRange(Enumerable.Repeat(false, Points3D.Count));
                }
                return hasRetainingStructures;
            }
        }

        List<AutoSlopeLimitingInfo> slopeDesigns;

        public List<AutoSlopeLimitingInfo> SlopeDesign
        {
            get
            {
                // Filled lazily with one entry per vertex when empty. Values come from the
                // project's typical slope settings, including a drain from SlopeDrainConverter, or
                // from fixed built-in limits when there is no project. Serialize and Convert read
                // through this property, so an empty list is filled before saving or converting.
                if (slopeDesigns == null || slopeDesigns.Count == 0)
                {
                    slopeDesigns = new List<AutoSlopeLimitingInfo>(Points3D.Count);
                    var ts = ProjectRef == null ? null : ProjectRef.Parameter;
                    var cutMaxHeight = ts == null ? 4570 : ts.EW3DTypicalSlope.CutSlopeMaximumHeight;
                    var fillMaxHeight = ts == null ? 4570 : ts.EW3DTypicalSlope.FillSlopeMaximumHeight;
                    var slopeInMaxHeight = ts == null ? 4570 : ts.EW3DTypicalSlope.SlopeInMaximumHeight;
                    var bermLength = ts == null ? 1500 : ts.EW3DTypicalSlope.BermLength;
                    for (int i = 0; i < Points3D.Count; ++i)
                    {
                        slopeDesigns.Add(ts == null
                            ? new AutoSlopeLimitingInfo(cutMaxHeight, fillMaxHeight, slopeInMaxHeight, bermLength)
                            : new AutoSlopeLimitingInfo(cutMaxHeight, fillMaxHeight, slopeInMaxHeight, bermLength, SlopeDrainConverter.CreateSlopeDrain( ts.EW3DTypicalSlope)));
                    }
                }
                return slopeDesigns;
            }
        }

        public double Level
        {
            get
            {
                // Returns the vertex height only for a single-vertex platform; every other
                // platform reports 0.
                if (Points3D.Count == 1)
                    return Points3D[0].Z;
                else
                    return 0;
            }
        }

        /// <summary>
        /// 平台是否是导入的，道路模块和通用场地斜坡设计
        /// </summary>
        public bool ImportFromRoad { get; private set; }

        /// <summary>
        /// 工程，指明平台属于哪个工程
        /// </summary>
        public Project ProjectRef { get; }
      
        //存放第几个边线，以及标高 用于重置标高
        Dictionary<int, double> labeledEdge;

        /// <summary>
        /// Creates a platform with no project and with mark left null, so setters record no undo
        /// points and Mark returns the stored value. Vertex and attribute lists start empty.
        /// </summary>
        public Platform()
        {
            Points3D = new List<Point3D>();
            AutoSlopes = new List<AutoSlope>();
            Directions = new List<Direction>();
            CutSlopeRatios = new List<double>();
            FillSlopeRatios = new List<double>();
            SlopeInRatios = new List<double>();
            labeledEdge = new Dictionary<int, double>();
            slopeDesigns = new List<AutoSlopeLimitingInfo>();
            WallHeights = new List<StartEndWallHeight>();
        }

        /// <summary>
        /// Creates a project-bound platform with empty geometry and default flags: mark shown,
        /// height shown, height not fixed, and type Road.
        /// </summary>
        public Platform(Project proj)
        {
            ProjectRef = proj;
            mark = string.Empty;
            showMark = true;
            Points3D = new List<Point3D>();
            pavementThickness = 0;
            showHeight = true;
            fixHeight = false;
            platformType = PlatformType.Road;
            AutoSlopes = new List<AutoSlope>();
            Directions = new List<Direction>();
            CutSlopeRatios = new List<double>();
            FillSlopeRatios = new List<double>();
            SlopeInRatios = new List<double>();
            labeledEdge = new Dictionary<int, double>();
            slopeDesigns = new List<AutoSlopeLimitingInfo>();
            WallHeights = new List<StartEndWallHeight>();
        }

        /// <summary>
        /// Uses the given vertex list itself rather than a copy, so later edits to Points3D are
        /// visible through the caller's list. It builds one attribute entry per vertex, taking
        /// ratios and slope limits from the project's typical slope, or the fixed defaults 1.5, 2
        /// and 2 when there is no project.
        /// </summary>
        public Platform(Project proj, string mark, bool showMark, List<Point3D> pts, double pavementThickness, bool showHeight, bool fixHeight, PlatformType platformType)
        {
            ProjectRef = proj;
            this.mark = mark;
            this.showMark = showMark;
            Points3D = pts;
            this.pavementThickness = pavementThickness;
            this.showHeight = showHeight;
            this.fixHeight = fixHeight;
            this.platformType = platformType;
            AutoSlopes = new List<AutoSlope>();
            Directions = new List<Direction>();
            CutSlopeRatios = new List<double>();
            FillSlopeRatios = new List<double>();
            SlopeInRatios = new List<double>();
            labeledEdge = new Dictionary<int, double>();
            slopeDesigns = new List<AutoSlopeLimitingInfo>();
            WallHeights = new List<StartEndWallHeight>();
            Parameter ts = proj == null ? null : proj.Parameter;
            for (int i = 0; i < Points3D.Count; i++)
            {
                AutoSlopes.Add(AutoSlope.Yes);
                Directions.Add(Direction.Boundary);
                if (ts == null)
                {
                    CutSlopeRatios.Add(1.5);
                    FillSlopeRatios.Add(2);
                    SlopeInRatios.Add(2);
                    slopeDesigns.Add(new AutoSlopeLimitingInfo(4570, 4570, 4570, 1500));
                    WallHeights.Add(new StartEndWallHeight());
                }
                else
                {
                    var tts = ts.EW3DTypicalSlope;
                    CutSlopeRatios.Add(tts.CutSlopeRatio);
                    FillSlopeRatios.Add(tts.FillSlopeRatio);
                    SlopeInRatios.Add(tts.SlopeInRatio);
                    slopeDesigns.Add(new AutoSlopeLimitingInfo(tts.CutSlopeMaximumHeight, tts.FillSlopeMaximumHeight, tts.SlopeInMaximumHeight, tts.BermLength, SlopeDrainConverter.CreateSlopeDrain(tts)));
                    WallHeights.Add(new StartEndWallHeight());
                }
            }
        }

        /// <summary>
        /// Same as the previous constructor, except that the auto-slope flag is inverted from
        /// slopes (true gives AutoSlope.No) and ImportFromRoad is set. slopes needs at least one
        /// entry per vertex.
        /// </summary>
        public Platform(Project proj, string mark, bool showMark, List<Point3D> pts, double pavementThickness, bool showHeight, bool fixHeight, PlatformType platformType, bool[] slopes)
        {
            ProjectRef = proj;
            this.mark = mark;
            this.showMark = showMark;
            Points3D = pts;
            this.pavementThickness = pavementThickness;
            this.showHeight = showHeight;
            this.fixHeight = fixHeight;
            this.platformType = platformType;
            AutoSlopes = new List<AutoSlope>();
            Directions = new List<Direction>();
            CutSlopeRatios = new List<double>();
            FillSlopeRatios = new List<double>();
            SlopeInRatios = new List<double>();
            labeledEdge = new Dictionary<int, double>();
            slopeDesigns = new List<AutoSlopeLimitingInfo>();
            WallHeights = new List<StartEndWallHeight>();
            Parameter ts = proj == null ? null : proj.Parameter;
            for (int i = 0; i < Points3D.Count; i++)
            {
                AutoSlopes.Add(slopes[i] ? AutoSlope.No : AutoSlope.Yes);
                Directions.Add(Direction.Boundary);
                if (ts == null)
                {
                    CutSlopeRatios.Add(1.5);
                    FillSlopeRatios.Add(2);
                    SlopeInRatios.Add(2);
                    slopeDesigns.Add(new AutoSlopeLimitingInfo(4570, 4570, 4570, 1500));
                    WallHeights.Add(new StartEndWallHeight());
                }
                else
                {
                    var tts = ts.EW3DTypicalSlope;
                    CutSlopeRatios.Add(tts.CutSlopeRatio);
                    FillSlopeRatios.Add(tts.FillSlopeRatio);
                    SlopeInRatios.Add(tts.SlopeInRatio);
                    slopeDesigns.Add(new AutoSlopeLimitingInfo(tts.CutSlopeMaximumHeight, tts.FillSlopeMaximumHeight, tts.SlopeInMaximumHeight, tts.BermLength, SlopeDrainConverter.CreateSlopeDrain(tts)));
                    WallHeights.Add(new StartEndWallHeight());
                }
            }
            ImportFromRoad = true;
        }

        /// <summary>
        /// Combines the per-edge lists index by index into CutFillRatio values. The other lists
        /// must be at least as long as cutRatios.
        /// </summary>
        private static List<CutFillRatio> GenCutFillRatios(List<double> cutRatios, List<double> fillRatios, List<double> slopeInRatios, List<AutoSlope> autoSlopes, List<Direction> directions)
        {
            return cutRatios.Select((t, i) => new CutFillRatio(t, fillRatios[i], slopeInRatios[i], autoSlopes[i], directions[i])).ToList();
        }

        /// <summary>
        /// Recomputed on every read, so each access returns a new list.
        /// </summary>
        public List<CutFillRatio> GetCutFillRatio {
            get => GenCutFillRatios(CutSlopeRatios, FillSlopeRatios, SlopeInRatios, AutoSlopes, Directions);
        }

        /// <summary>
        /// Converts to the EWData form. Vertex Z and pavement thickness are multiplied by 1000
        /// while X and Y stay as they are, so Z 12.5 becomes 12500. SlopeDesign is copied into a
        /// new list, whereas WallHeights is handed over as the same list.
        /// </summary>
        public EWData.Platform Convert()
        {
            return new EWData.Platform() {
                Name = Mark,
                PavementThickness = PavementThickness * 1000,
                PtList = Points3D.Select(pt => new Point3D(pt.X, pt.Y, pt.Z * 1000)).ToList(),
                CutFillRatios = GenCutFillRatios(CutSlopeRatios, FillSlopeRatios, SlopeInRatios, AutoSlopes, Directions),
                PlatformType = this.platformType,
                SlopeDesigns = this.SlopeDesign.ToList(),
                FixHeight = this.fixHeight,
                WallHeight = WallHeights,
            };
        }


        /// <summary>
        /// Splits the platform along the chord between two of its vertices. This object keeps the
        /// part from sPt forward to ePt, and a new platform holding the part from ePt forward to
        /// sPt is added to the project. Returns false with a message when the split is rejected.
        /// </summary>
        public bool Break(PointD sPt, PointD ePt)
        {
            var pts1 = Points2D;

            // Vertex positions are found by exact 2D equality, so both points must be existing
            // vertices.
            int st = Points2D.IndexOf(sPt);
            int et = Points2D.IndexOf(ePt);
            PolygonD poly1 = new PolygonD();
            List<Point3D> pts13d = new List<Point3D>();
            List<AutoSlope> autos1 = new List<AutoSlope>();
            List<Direction> dir1 = new List<Direction>();
            List<double> cuts1 = new List<double>();
            List<double> fills1 = new List<double>();
            List<StartEndWallHeight> wallHeights1 = new List<StartEndWallHeight>();
            List<double> inSlopes1 = new List<double>();
            List<bool> hasRetainingStructures1 = new List<bool>();
            List<AutoSlopeLimitingInfo> slopeDesign1 = new List<AutoSlopeLimitingInfo>();
            var ts = ProjectRef.Parameter.EW3DTypicalSlope;
            //第一个平台
            int i = st;
            // Copies vertices and edge attributes from st up to the vertex before et. The closing
            // edge from et back to st is the new cut, so et receives default attributes from the
            // typical slope. On a square 0-3 with st 0 and et 2, this part is 0,1,2 with edge
            // attributes from 0 and 1 plus a default cut edge.
            while (i != et)
            {
                poly1.Add(pts1[i]);
                pts13d.Add(new Point3D(pts1[i].X, pts1[i].Y, Points3D[i].Z));
                autos1.Add(this.AutoSlopes[i]);
                dir1.Add(this.Directions[i]);
                cuts1.Add(this.CutSlopeRatios[i]);
                fills1.Add(this.FillSlopeRatios[i]);
                wallHeights1.Add(this.WallHeights[i]);
                inSlopes1.Add(this.SlopeInRatios[i]);
                hasRetainingStructures1.Add(this.HasRetainingStructures[i]);
                slopeDesign1.Add(this.slopeDesigns[i]);
                i = (i + 1) % pts1.Count;
            }
            poly1.Add(pts1[et]);
            pts13d.Add(new Point3D(pts1[et].X, pts1[et].Y, Points3D[et].Z));
            autos1.Add(AutoSlope.Yes);
            dir1.Add(Direction.Boundary);
            cuts1.Add(ts.CutSlopeRatio);
            fills1.Add(ts.FillSlopeRatio);
            wallHeights1.Add(new StartEndWallHeight());
            inSlopes1.Add(ts.SlopeInRatio);
            hasRetainingStructures1.Add(false);
            slopeDesign1.Add(new AutoSlopeLimitingInfo(ts.CutSlopeMaximumHeight,
                                                       ts.FillSlopeMaximumHeight,
                                                       ts.SlopeInMaximumHeight,
                                                       ts.BermLength,
                                                       SlopeDrainConverter.CreateSlopeDrain(ts)));
            //第二个平台
            PolygonD poly2 = new PolygonD();
            List<Point3D> pts23d = new List<Point3D>();
            List<AutoSlope> autos2 = new List<AutoSlope>();
            List<Direction> dir2 = new List<Direction>();
            List<double> cuts2 = new List<double>();
            List<double> fills2 = new List<double>();
            List<StartEndWallHeight> wallHeights2 = new List<StartEndWallHeight>();
            List<double> inSlopes2 = new List<double>();
            List<bool> hasRetainingStructures2 = new List<bool>();
            List<AutoSlopeLimitingInfo> slopeDesign2 = new List<AutoSlopeLimitingInfo>();
            i = et;

            // Same walk for the other part: from et forward to the vertex before st, then st with
            // default attributes for the cut edge back to et. In the square example this gives
            // 2,3,0.
            while (i != st)
            {
                poly2.Add(pts1[i]);
                pts23d.Add(new Point3D(pts1[i].X, pts1[i].Y, Points3D[i].Z));
                autos2.Add(this.AutoSlopes[i]);
                dir2.Add(this.Directions[i]);
                cuts2.Add(this.CutSlopeRatios[i]);
                fills2.Add(this.FillSlopeRatios[i]);
                inSlopes2.Add(this.SlopeInRatios[i]);
                wallHeights2.Add(this.WallHeights[i]);
                hasRetainingStructures2.Add(this.hasRetainingStructures[i]);
                slopeDesign2.Add(this.slopeDesigns[i]);
                i = (i + 1) % pts1.Count;
            }
            poly2.Add(pts1[st]);
            pts23d.Add(new Point3D(pts1[st].X, pts1[st].Y, Points3D[st].Z));
            autos2.Add(AutoSlope.Yes);
            dir2.Add(Direction.Boundary);
            cuts2.Add(ts.CutSlopeRatio);
            fills2.Add(ts.FillSlopeRatio);
            inSlopes2.Add(ts.SlopeInRatio);
            wallHeights2.Add(new StartEndWallHeight());
            slopeDesign2.Add(new AutoSlopeLimitingInfo(ts.CutSlopeMaximumHeight, ts.FillSlopeMaximumHeight,
                                                       ts.SlopeInMaximumHeight, ts.BermLength,
                                                       SlopeDrainConverter.CreateSlopeDrain(ts)));
            hasRetainingStructures2.Add(false);
            // The split is rejected when either part has only two vertices, which happens when the
            // chosen vertices are neighbours.
            bool isInvalidBreak = pts13d.Count == 2 || pts23d.Count == 2;
            var ln = new LineD(sPt, ePt);
            // The split is also rejected when any other vertex lies on the cutting line within
            // 0.1; the chord's own endpoints are skipped in this test.
            for (i = 0; i < pts1.Count; i++)
            {
                var p1 = pts1[i];
                if (ln.StartPoint != p1 && ln.EndPoint != p1)
                {
                    if (ln.IsPointOnLine(p1, 0.1))
                    {
                        isInvalidBreak = true;
                        break;
                    }
                }

            }

            //断开的自交
            if (poly1.IsSelfIntersect() || poly2.IsSelfIntersect())
            {
                isInvalidBreak = true;
            }

            if (isInvalidBreak)
            {
                MessageBox.Show("Break fail!");
                return false;
            }
            // The 3D polygon is built from the current, unsplit vertices, so it has to be made
            // before Points3D is replaced. Both parts then take their Z values from it by
            // interpolation.
            var ply = GetValid3DPolygon();
            if (ply == null)
            {
                MessageBox.Show("Break fail!");
                return false;
            }
            for (i = 0; i < pts13d.Count; i++)
            {
                pts13d[i] = new Point3D(pts13d[i].X, pts13d[i].Y, ply.GetZ((PointD)pts13d[i]));
            }
            for (i = 0; i < pts23d.Count; i++)
            {
                pts23d[i] = new Point3D(pts23d[i].X, pts23d[i].Y, ply.GetZ((PointD)pts23d[i]));
            }
            // Assigning new lists replaces all per-edge attributes at once, keeping them aligned
            // with the new vertex list.
            this.Points3D = pts13d;
            this.AutoSlopes = autos1;
            this.Directions = dir1;
            this.CutSlopeRatios = cuts1;
            this.FillSlopeRatios = fills1;
            this.WallHeights = wallHeights1;
            this.SlopeInRatios = inSlopes1;
            this.hasRetainingStructures = hasRetainingStructures1;
            this.slopeDesigns = slopeDesign1;
            // The constructor fills default attribute lists, which are then replaced by the lists
            // collected for the second part. The new platform keeps this one's mark and flags.
            var pl = new Platform(ProjectRef, mark, showMark, pts23d, pavementThickness, showHeight, fixHeight, platformType);
            pl.AutoSlopes = autos2;
            pl.Directions = dir2;
            pl.CutSlopeRatios = cuts2;
            pl.FillSlopeRatios = fills2;
            pl.WallHeights = wallHeights2;
            pl.SlopeInRatios = inSlopes2;
            pl.hasRetainingStructures = hasRetainingStructures2;
            pl.slopeDesigns = slopeDesign2;

            ProjectRef.DesignPlatforms.List.Add(pl);
            if (ProjectRef != null)
                ProjectRef.SetUndoPoint("Break platform");
            return true;
        }

        /// <summary>
        /// Splits the platform by a straight cutting line and returns the new platform holding the
        /// second part. It returns null when the line does not cross the outline at exactly two
        /// points or a later check fails.
        /// </summary>
        public Platform Break(LineD ln)
        {
            LineD extend = new LineD();
            // The line is extended by 100000 in both directions so it acts as an unbounded cut
            // across the polygon.
            extend.StartPoint = ln.Interpolate_Abs(-100000);
            extend.EndPoint = ln.Interpolate_Abs(+100000);
            var intersects = Poly.Intersect(extend, Epsilon.DefaultValue);
            if (intersects.Count == 2)
            {
                var pts = Points2D;
                int startIndex = -1, endIndex = -1;
                double startZ = 0, endZ = 0;
                // Finds the side holding each intersection and records the index of that side's
                // end vertex. Zero-length sides are skipped so the interpolation never divides by
                // zero. If an intersection sits on a shared vertex, the first matching side wins.
                for (int i = 0; i < pts.Count; i++)
                {
                    PointD pt = pts[i];
                    int j = (i + 1) % pts.Count;
                    var side = new LineD(pt, pts[j]);
                    if (side.Length == 0d)
                    {
                        continue;
                    }
                    if (startIndex == -1 && side.IsPointOnLine(intersects[0], Epsilon.DefaultValue))
                    {
                        // Interpolates Z linearly along the side. On a side from Z 10 to Z 14 of
                        // length 20, an intersection 5 from the start gets 10 + 4 * 5 / 20 = 11.
                        startIndex = j; startZ = (Points3D[j].Z - Points3D[i].Z) * side.StartPoint.Distance(intersects[0]) / side.Length + Points3D[i].Z;
                    }
                    if (endIndex == -1 && side.IsPointOnLine(intersects[1], Epsilon.DefaultValue))
                    {
                        endIndex = j; endZ = (Points3D[j].Z - Points3D[i].Z) * side.StartPoint.Distance(intersects[1]) / side.Length + Points3D[i].Z;
                    }
                }

                TypicalSlope typicalSlope = this.ProjectRef.Parameter.EW3DTypicalSlope;
                // 从startIndex遍历到endIndex得到一个平台。两个intersect点和端点所在的边属于该平台
                // 然后再从endIndex遍历到startIndex得到另一个平台。
                if (startIndex != -1 && endIndex != -1)
                {
                    // first tuple: startPoint -> vertexes strats -> end -> endPoint
                    PolygonD linePts = new PolygonD();
                    // First part: intersects[0], then the original vertices from startIndex up to
                    // the one before endIndex, then intersects[1]. The Contains checks keep an
                    // intersection that coincides with a vertex from being added twice.
                    var line3dPts = new List<Point3D>();
                    linePts.Add(intersects[0]);
                    line3dPts.Add(new Point3D(intersects[0].X, intersects[0].Y, startZ));
                    while (startIndex != endIndex)
                    {
                        if (!linePts.PointList.Contains(pts[startIndex]))
                        {
                            linePts.Add(pts[startIndex]);
                            line3dPts.Add(new Point3D(pts[startIndex].X, pts[startIndex].Y, Points3D[startIndex].Z));
                        }
                        startIndex = (startIndex + 1) % pts.Count;
                    }
                    if (!linePts.PointList.Contains(intersects[1]))
                    {
                        linePts.Add(intersects[1]);
                        line3dPts.Add(new Point3D(intersects[1].X, intersects[1].Y, endZ));
                    }

                    // second tuple: startPoint ->: endPoint -> vertexes end -> start -> intersects[0]
                    PolygonD polyPts = new PolygonD();
                    // Second part: intersects[1], then the vertices from endIndex up to the one
                    // before startIndex, then intersects[0]. The Z values set in this section are
                    // provisional; every one is replaced by re-interpolation further down.
                    var poly3dPts = new List<Point3D>();

                    polyPts.Add(intersects[1]);
                    poly3dPts.Add(new Point3D(intersects[1].X, intersects[1].Y, startZ));
                    while (endIndex != startIndex)
                    {
                        if (!polyPts.PointList.Contains(pts[endIndex]))
                        {
                            polyPts.Add(pts[endIndex]);
                            poly3dPts.Add(new Point3D(pts[endIndex].X, pts[endIndex].Y, Points3D[endIndex].Z));
                        }
                        endIndex = (endIndex + 1) % pts.Count;
                    }
                    if (!polyPts.PointList.Contains(intersects[0]))
                    {
                        polyPts.Add(intersects[0]);
                        poly3dPts.Add(new Point3D(intersects[0].X, intersects[0].Y, startZ));
                    }
                    // in case NaN
                    if (line3dPts.Count < 3 || poly3dPts.Count < 3
                        || line3dPts.Any(pt3 => double.IsNaN(pt3.Z)) || poly3dPts.Any((pt => double.IsNaN(pt.Z))))
                    {
                        // Nothing has been changed yet, so rejecting a part with fewer than three
                        // vertices or a NaN height leaves this platform intact.
                        MessageBox.Show("Break fail!");
                        return null;
                    }
                    List<AutoSlope> autoSlopes1 = new List<AutoSlope>(), autoSlopes2 = new List<AutoSlope>();
                    List<Direction> directions1 = new List<Direction>(), directions2 = new List<Direction>();
                    List<double> cutRatios1 = new List<double>(), cutRatios2 = new List<double>();
                    List<double> fillRatios1 = new List<double>(), fillRatios2 = new List<double>();
                    List<double> slopeInRatios1 = new List<double>(), slopeInRatios2 = new List<double>();
                    List<bool> hasRetainingStructures1 = new List<bool>(), hasRetainingStructures2 = new List<bool>();
                    List<AutoSlopeLimitingInfo> slopeDesigns1 = new List<AutoSlopeLimitingInfo>(), slopeDesigns2 = new List<AutoSlopeLimitingInfo>();
                    List<StartEndWallHeight> wallHeights1 = new List<StartEndWallHeight>(), wallHeights2 = new List<StartEndWallHeight>();


                    // Gives each edge of the first part the attributes of the first original edge
                    // it overlaps within 0.01. A part edge lying on an original side therefore
                    // keeps that side's ratios, flags and limits.
                    for (int i = 0; i < linePts.PCount; i++)
                    {
                        var ls = new LineD(linePts[i], linePts[(i + 1) % linePts.PCount]);
                        bool beLine = false;
                        for (int j = 0; j < pts.Count; j++)
                        {
                            var ls1 = new LineD(pts[j], pts[(j + 1) % pts.Count]);
                            if (ls.IsLineOverlap(0.01, ls1))
                            {
                                autoSlopes1.Add(this.AutoSlopes[j]);
                                directions1.Add(this.Directions[j]);
                                cutRatios1.Add(this.CutSlopeRatios[j]);
                                fillRatios1.Add(this.FillSlopeRatios[j]);
                                slopeInRatios1.Add(this.SlopeInRatios[j]);
                                hasRetainingStructures1.Add(this.hasRetainingStructures[j]);
                                slopeDesigns1.Add(this.slopeDesigns[j]);
                                wallHeights1.Add(this.WallHeights[j]);
                                beLine = true;
                                break;
                            }
                        }
                        // no edge share this intersect, which means "ls" must be the link of two platform.
                        // Or there happenes some unexpected reason. Sidestep here.
                        if (!beLine)
                        {
                            // These defaults come from the project's typical slope, the same
                            // values the vertex-to-vertex Break gives its cut edge.
                            autoSlopes1.Add(AutoSlope.Yes);
                            directions1.Add(Direction.Boundary);
                            cutRatios1.Add(typicalSlope.CutSlopeRatio);
                            fillRatios1.Add(typicalSlope.FillSlopeRatio);
                            slopeInRatios1.Add(typicalSlope.SlopeInRatio);
                            hasRetainingStructures1.Add(false);
                            slopeDesigns1.Add(new AutoSlopeLimitingInfo(typicalSlope.CutSlopeMaximumHeight, typicalSlope.FillSlopeMaximumHeight, typicalSlope.SlopeInMaximumHeight, typicalSlope.BermLength, SlopeDrainConverter.CreateSlopeDrain(typicalSlope)));
                            wallHeights1.Add(new StartEndWallHeight());
                        }
                    }

                    // Same attribute matching for the second part.
                    for (int i = 0; i < polyPts.PCount; i++)
                    {
                        var ls = new LineD(polyPts[i], polyPts[(i + 1) % polyPts.PCount]);
                        bool beLine = false;
                        for (int j = 0; j < pts.Count; j++)
                        {
                            var ls1 = new LineD(pts[j], pts[(j + 1) % pts.Count]);
                            if (ls.IsLineOverlap(0.01, ls1))
                            {
                                autoSlopes2.Add(this.AutoSlopes[j]);
                                directions2.Add(this.Directions[j]);
                                cutRatios2.Add(this.CutSlopeRatios[j]);
                                fillRatios2.Add(this.FillSlopeRatios[j]);
                                slopeInRatios2.Add(this.SlopeInRatios[j]);
                                hasRetainingStructures2.Add(this.hasRetainingStructures[j]);
                                slopeDesigns2.Add(this.slopeDesigns[j]);
                                wallHeights2.Add(this.WallHeights[j]);
                                beLine = true;
                                break;
                            }
                        }
                        // no edge share this intersect, which means "ls" must be the link of two platform.
                        // Or there happenes some unexpected reason. Sidestep here.
                        if (!beLine)
                        {
                            autoSlopes2.Add(AutoSlope.Yes);
                            directions2.Add(Direction.Boundary);
                            cutRatios2.Add(ProjectRef.Parameter.EW3DTypicalSlope.CutSlopeRatio);
                            fillRatios2.Add(ProjectRef.Parameter.EW3DTypicalSlope.FillSlopeRatio);
                            slopeInRatios2.Add(ProjectRef.Parameter.EW3DTypicalSlope.SlopeInRatio);
                            hasRetainingStructures2.Add(false);
                            slopeDesigns2.Add(new AutoSlopeLimitingInfo(typicalSlope.CutSlopeMaximumHeight, typicalSlope.FillSlopeMaximumHeight, typicalSlope.SlopeInMaximumHeight, typicalSlope.BermLength, SlopeDrainConverter.CreateSlopeDrain(typicalSlope)));
                            wallHeights2.Add(new StartEndWallHeight());
                        }
                    }

                    // must rebuild the 3d polygon here
                    var poly3d = this.GetValid3DPolygon();
                    // Built from the vertices before the split, so it must come before Points3D is
                    // reassigned. An empty result aborts the split without changes.
                    if (poly3d == null || poly3d.Count() == 0)
                    {
                        MessageBox.Show("Break fail!");
                        return null;
                    }
                    // Every vertex of both parts takes its Z from the original 3D polygon; a point
                    // where GetZ gives NaN is set to 0.
                    for (int i = 0; i < line3dPts.Count; ++i)
                    {
                        var z1 = poly3d.GetZ((PointD)line3dPts[i]);
                        var z = double.IsNaN(z1) ? 0 : z1;
                        line3dPts[i] = new Point3D(line3dPts[i].X, line3dPts[i].Y, z);
                    }
                    for (int i = 0; i < poly3dPts.Count; ++i)
                    {
                        var z1 = poly3d.GetZ((PointD)poly3dPts[i]);
                        var z = double.IsNaN(z1) ? 0 : z1;
                        poly3dPts[i] = new Point3D(poly3dPts[i].X, poly3dPts[i].Y, z);
                    }

                    // This platform keeps the first part and all its edge lists. The second part
                    // becomes a new platform sharing this one's mark and flags, which is appended
                    // to the project and returned.
                    this.Points3D = line3dPts;
                    this.AutoSlopes = autoSlopes1;
                    this.Directions = directions1;
                    this.CutSlopeRatios = cutRatios1;
                    this.FillSlopeRatios = fillRatios1;
                    this.WallHeights = wallHeights1;
                    this.SlopeInRatios = slopeInRatios1;
                    this.hasRetainingStructures = hasRetainingStructures1;
                    this.slopeDesigns = slopeDesigns1;
                    var newPlatform = new Platform(ProjectRef, this.mark, this.showMark, poly3dPts, pavementThickness, showHeight, fixHeight, platformType);
                    newPlatform.AutoSlopes = autoSlopes2;
                    newPlatform.Directions = directions2;
                    newPlatform.CutSlopeRatios = cutRatios2;
                    newPlatform.FillSlopeRatios = fillRatios2;
                    newPlatform.WallHeights = wallHeights2;
                    newPlatform.SlopeInRatios = slopeInRatios2;
                    newPlatform.hasRetainingStructures = hasRetainingStructures2;
                    newPlatform.slopeDesigns = slopeDesigns2;

                    ProjectRef.DesignPlatforms.List.Add(newPlatform);
                    if (ProjectRef != null)
                        ProjectRef.SetUndoPoint("Break platform");

                    return newPlatform;
                }
            }
            return null;


        }

        /// <summary>
        /// Moves the first vertex whose X and Y each lie within Epsilon.Value of oldPt, keeping its
        /// Z. Returns false without recording an undo point when no vertex matches.
        /// </summary>
        public bool UpdatePoint(PointD oldPt, PointD newPt)
        {
            for (int i = 0; i < Points3D.Count; i++)
            {
                if (Abs(Points3D[i].X - oldPt.X) < Epsilon.Value)
                    if (Abs(Points3D[i].Y - oldPt.Y) < Epsilon.Value)
                    {
                        var pt = Points3D[i];
                        Points3D[i] = new Point3D(newPt.X, newPt.Y, pt.Z);
                        // After the move, a non-uniform platform is flattened to its highest
                        // vertex, so heights 10, 10, 12, 12 all become 12.
                        if (!UniformLevel)
                        {
                            var max = Points3D.Max(p => p.Z);
                            for (int j = 0; j < Points3D.Count; j++)
                                Points3D[j] = new Point3D(Points3D[j].X, Points3D[j].Y, max);
                        }
                        if (ProjectRef != null)
                            ProjectRef.SetUndoPoint("Move corner");
                        return true;
                    }
            }

            return false;
        }

        /// <summary>
        /// Builds the polygon over ValidPoint3D only, so undefined or extreme heights take no part
        /// when Break interpolates Z with GetZ.
        /// </summary>
        public Polygon3D GetValid3DPolygon()
        {
            return new Polygon3D(ValidPoint3D);
        }

        /// <summary>
        /// Inserts a vertex on the first edge that passes within 0.01 of pt. The new vertex splits
        /// that edge, and each half keeps the original edge's attributes.
        /// </summary>
        public bool AddVertex(PointD pt)
        {
            for (int i = 0; i < Points3D.Count; i++)
            {
                var edge = new LineD((PointD)Points3D[i], (PointD)Points3D[(i + 1) % Points3D.Count]);
                if (edge.IsPointOnLine(pt, 0.01))
                {
                    // Prevent add two vertexes which are so close in this line
                    double distanceTh = 1; // in m
                    // A point within 1 m of either end of the edge is refused for this edge, and
                    // the search moves on to the following edges.
                    if (pt.Distance(edge.StartPoint) > distanceTh && pt.Distance(edge.EndPoint) > distanceTh)
                    {
                        // Height by linear interpolation along the edge: going from Z 10 to Z 20
                        // over length 10, a point 3 from the start gets 13.
                        double height = (Points3D[(i + 1) % Points3D.Count].Z - Points3D[i].Z) / edge.Length * pt.Distance(edge.StartPoint) + Points3D[i].Z;
                        // HasRetainingStructures is read through the property so the list exists
                        // before insertion. Every per-edge list gets a copy of entry i at i+1,
                        // keeping all lists aligned with Points3D.
                        HasRetainingStructures.Insert(i + 1, HasRetainingStructures[i]);
                        Points3D.Insert(i + 1, new Point3D(pt.X, pt.Y, height));
                        AutoSlopes.Insert(i + 1, AutoSlopes[i]);
                        Directions.Insert(i + 1, Directions[i]);
                        CutSlopeRatios.Insert(i + 1, CutSlopeRatios[i]);
                        FillSlopeRatios.Insert(i + 1, FillSlopeRatios[i]);
                        SlopeInRatios.Insert(i + 1, SlopeInRatios[i]);
                        slopeDesigns.Insert(i + 1, slopeDesigns[i]);
                        WallHeights.Insert(i + 1, WallHeights[i]);
                        if (ProjectRef != null)
                            ProjectRef.SetUndoPoint("Add vertex");
                        return true;
                    }
                }
            }
            MessageBox.Show("Add vertex fail!");
            return false;
        }

        public bool RemoveVertex(PointD pt)
        {
            // At least four vertices are required so the result still has three. The vertex is
            // found by exact 2D equality, and its index is removed from every parallel list.
            if (this.Points3D.Count > 3)
            {
                for (int i = 0; i < Points3D.Count; i++)
                {
                    if ((PointD)Points3D[i] == pt)
                    {
                        Points3D.RemoveAt(i);
                        AutoSlopes.RemoveAt(i);
                        Directions.RemoveAt(i);
                        CutSlopeRatios.RemoveAt(i);
                        FillSlopeRatios.RemoveAt(i);
                        SlopeInRatios.RemoveAt(i);
                        hasRetainingStructures.RemoveAt(i);
                        slopeDesigns.RemoveAt(i);
                        WallHeights.RemoveAt(i);
                        if (ProjectRef != null)
                            ProjectRef.SetUndoPoint("Remove vertex");
                        return true;
                    }
                }
            }
            MessageBox.Show("Remove vertex fail!");
            return false;
        }

        public void Serialize(BinaryWriter writer)
        {
            // Format 11 layout: mark, showMark, vertices, thickness, showHeight, fixHeight, type,
            // then count-prefixed lists of auto-slopes, directions, cut and fill ratios, the
            // ImportFromRoad flag, retaining flags, slope designs, slope-in ratios and wall
            // heights. Deserialize11 reads the same order through its chain, so files already
            // written as 11 would be misread if this order changed under the same number.
            var version = 11;
            writer.Write(version);

            writer.Write(mark);
            writer.Write(showMark);
            writer.Write(Points3D.Count);
            for (int i = 0; i < Points3D.Count; i++)
                Points3D[i].Serialize(writer);
            writer.Write(pavementThickness);
            writer.Write(showHeight);
            writer.Write(fixHeight);
            writer.Write((int)platformType);
            writer.Write(AutoSlopes.Count);
            for (int i = 0; i < AutoSlopes.Count; i++)
            {
                writer.Write((int)AutoSlopes[i]);
            }
            writer.Write(Directions.Count);
            for (int i = 0; i < Directions.Count; i++)
            {
                writer.Write((int)Directions[i]);
            }
            writer.Write(CutSlopeRatios.Count);
            for (int i = 0; i < CutSlopeRatios.Count; i++)
                writer.Write(CutSlopeRatios[i]);
            writer.Write(FillSlopeRatios.Count);
            for (int i = 0; i < FillSlopeRatios.Count; i++)
                writer.Write(FillSlopeRatios[i]);
            writer.Write(ImportFromRoad);
            writer.Write(HasRetainingStructures.Count);
            for (int i = 0; i < HasRetainingStructures.Count; ++i)
                writer.Write(HasRetainingStructures[i]);
            // Read through SlopeDesign, so an empty list is filled with defaults before it is
            // written.
            writer.Write(SlopeDesign.Count);
            for (int i = 0; i < SlopeDesign.Count; ++i)
                SlopeDesign[i].Serialize(writer);
            writer.Write(SlopeInRatios.Count);
            for (int i = 0; i < SlopeInRatios.Count; i++)
                writer.Write(SlopeInRatios[i]);
            writer.Write(WallHeights.Count);
            for (int i = 0; i < WallHeights.Count; i++)
                WallHeights[i].Serialize(writer);
        }

        /// <summary>
        /// Reads the leading version number and dispatches to the matching reader. An unknown
        /// number consumes only that integer and leaves the platform unchanged.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
                case 3:
                    Deserialize3(reader);
                    break;
                case 4:
                    Deserialize4(reader);
                    break;
                case 5:
                    Deserialize5(reader);
                    break;
                case 6:
                    Deserialize6(reader);
                    break;
                case 7:
                    Deserialize7(reader);
                    break;
                case 8:
                    Deserialize8(reader);
                    break;
                case 9:
                    Deserialize9(reader);
                    break;
                case 10:
                    Deserialize10(reader);
                    break;
                case 11:
                    Deserialize11(reader);
                    break;
            }
        }

        /// <summary>
        /// Format 1 holds only mark, vertices and thickness. Every per-edge list is refilled with
        /// one default entry per vertex.
        /// </summary>
        void Deserialize1(BinaryReader reader)
        {
            mark = reader.ReadString();
            Points3D.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Point3D pt = new Point3D();
                pt.Deserialize(reader);
                Points3D.Add(pt);
            }
            pavementThickness = reader.ReadDouble();

            AutoSlopes.Clear();
            Directions.Clear();
            CutSlopeRatios.Clear();
            FillSlopeRatios.Clear();
            SlopeInRatios.Clear();
            WallHeights.Clear();
            for (int i = 0; i < Points3D.Count; i++)
            {
                AutoSlopes.Add(AutoSlope.Yes);
                Directions.Add(Direction.Boundary);
                CutSlopeRatios.Add(1.5);
                FillSlopeRatios.Add(2);
                SlopeInRatios.Add(2);
                WallHeights.Add(new StartEndWallHeight());
            }
        }
        /// <summary>
        /// Format 2 appends fixHeight after the format 1 fields.
        /// </summary>
        void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            fixHeight = reader.ReadBoolean();
        }
        /// <summary>
        /// Format 3 appends platform type, auto-slope flags and directions, replacing the format 1
        /// defaults with lists of the stored counts.
        /// </summary>
        void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
            platformType = (PlatformType)reader.ReadInt32();
            AutoSlopes.Clear();
            int aCount = reader.ReadInt32();
            for (int i = 0; i < aCount; ++i)
            {
                var tmp = (AutoSlope)reader.ReadInt32();
                AutoSlopes.Add(tmp);
            }
            Directions.Clear();
            aCount = reader.ReadInt32();
            for (int i = 0; i < aCount; ++i)
            {
                var tmp = (Direction)reader.ReadInt32();
                Directions.Add(tmp);
            }
        }
        /// <summary>
        /// Format 4 adds six doubles after format 3. They are read and discarded so the stream
        /// stays positioned correctly for whatever the caller reads next.
        /// </summary>
        void Deserialize4(BinaryReader reader)
        {
            Deserialize3(reader);
            reader.ReadDouble();
            reader.ReadDouble();
            reader.ReadDouble();
            reader.ReadDouble();
            reader.ReadDouble();
            reader.ReadDouble();
        }
        /// <summary>
        /// Format 5 builds on format 3, not format 4, so it carries no discarded doubles. It
        /// appends cut and fill ratio lists.
        /// </summary>
        void Deserialize5(BinaryReader reader)
        {
            Deserialize3(reader);
            CutSlopeRatios.Clear();
            int aCount = reader.ReadInt32();
            for (int i = 0; i < aCount; ++i)
            {
                var tmp = reader.ReadDouble();
                CutSlopeRatios.Add(tmp);
            }
            FillSlopeRatios.Clear();
            aCount = reader.ReadInt32();
            for (int i = 0; i < aCount; ++i)
            {
                var tmp = reader.ReadDouble();
                FillSlopeRatios.Add(tmp);
            }

        }
        /// <summary>
        /// Format 6 is read in full because it inserts showMark after mark and showHeight before
        /// fixHeight, so it cannot reuse the earlier readers. Default lists are built first and
        /// then replaced by the stored ones.
        /// </summary>
        void Deserialize6(BinaryReader reader)
        {
            mark = reader.ReadString();
            showMark = reader.ReadBoolean();
            Points3D.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Point3D pt = new Point3D();
                pt.Deserialize(reader);
                Points3D.Add(pt);
            }
            pavementThickness = reader.ReadDouble();
            AutoSlopes.Clear();
            Directions.Clear();
            CutSlopeRatios.Clear();
            FillSlopeRatios.Clear();
            SlopeInRatios.Clear();
            WallHeights.Clear();
            for (int i = 0; i < Points3D.Count; i++)
            {
                AutoSlopes.Add(AutoSlope.Yes);
                Directions.Add(Direction.Boundary);
                CutSlopeRatios.Add(1.5);
                FillSlopeRatios.Add(2);
                SlopeInRatios.Add(2);
                WallHeights.Add(new StartEndWallHeight());
            }
            showHeight = reader.ReadBoolean();
            fixHeight = reader.ReadBoolean();
            platformType = (PlatformType)reader.ReadInt32();
            AutoSlopes.Clear();
            int aCount = reader.ReadInt32();
            for (int i = 0; i < aCount; ++i)
            {
                var tmp = (AutoSlope)reader.ReadInt32();
                AutoSlopes.Add(tmp);
            }
            Directions.Clear();
            aCount = reader.ReadInt32();
            for (int i = 0; i < aCount; ++i)
            {
                var tmp = (Direction)reader.ReadInt32();
                Directions.Add(tmp);
            }
            CutSlopeRatios.Clear();
            aCount = reader.ReadInt32();
            for (int i = 0; i < aCount; ++i)
            {
                var tmp = reader.ReadDouble();
                CutSlopeRatios.Add(tmp);
            }
            FillSlopeRatios.Clear();
            aCount = reader.ReadInt32();
            for (int i = 0; i < aCount; ++i)
            {
                var tmp = reader.ReadDouble();
                FillSlopeRatios.Add(tmp);
            }
        }
        /// <summary>
        /// Format 7 matches format 6 plus a trailing ImportFromRoad flag; formats 8 to 11 build on
        /// it.
        /// </summary>
        void Deserialize7(BinaryReader reader)
        {
            mark = reader.ReadString();
            showMark = reader.ReadBoolean();
            Points3D.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Point3D pt = new Point3D();
                pt.Deserialize(reader);
                Points3D.Add(pt);
            }
            pavementThickness = reader.ReadDouble();
            AutoSlopes.Clear();
            Directions.Clear();
            CutSlopeRatios.Clear();
            FillSlopeRatios.Clear();
            SlopeInRatios.Clear();
            WallHeights.Clear();
            for (int i = 0; i < Points3D.Count; i++)
            {
                AutoSlopes.Add(AutoSlope.Yes);
                Directions.Add(Direction.Boundary);
                CutSlopeRatios.Add(1.5);
                FillSlopeRatios.Add(2);
                SlopeInRatios.Add(2);
                WallHeights.Add(new StartEndWallHeight());
            }
            showHeight = reader.ReadBoolean();
            fixHeight = reader.ReadBoolean();
            platformType = (PlatformType)reader.ReadInt32();
            AutoSlopes.Clear();
            int aCount = reader.ReadInt32();
            for (int i = 0; i < aCount; ++i)
            {
                var tmp = (AutoSlope)reader.ReadInt32();
                AutoSlopes.Add(tmp);
            }
            Directions.Clear();
            aCount = reader.ReadInt32();
            for (int i = 0; i < aCount; ++i)
            {
                var tmp = (Direction)reader.ReadInt32();
                // A stored Direction.Out is turned into Boundary, and the auto-slope flag at the
                // same index is forced to Yes. The auto-slope list must therefore be at least as
                // long as the direction list.
                if (tmp == Direction.Out)
                {
                    tmp = Direction.Boundary;
                    AutoSlopes[i] = AutoSlope.Yes;
                }
                Directions.Add(tmp);
            }
            CutSlopeRatios.Clear();
            aCount = reader.ReadInt32();
            for (int i = 0; i < aCount; ++i)
            {
                var tmp = reader.ReadDouble();
                CutSlopeRatios.Add(tmp);
            }
            FillSlopeRatios.Clear();
            aCount = reader.ReadInt32();
            for (int i = 0; i < aCount; ++i)
            {
                var tmp = reader.ReadDouble();
                FillSlopeRatios.Add(tmp);
            }
            ImportFromRoad = reader.ReadBoolean();

        }

        /// <summary>
        /// Format 8 appends the retaining-structure flags, using the stored count rather than the
        /// vertex count.
        /// </summary>
        void Deserialize8(BinaryReader reader)
        {
            Deserialize7(reader);
            int sCount = reader.ReadInt32();
            hasRetainingStructures = new List<bool>(Points3D.Count);
            for (int i = 0; i < sCount; ++i)
                hasRetainingStructures.Add(reader.ReadBoolean());
        }

        /// <summary>
        /// Format 11 appends wall heights, replacing the defaults; it is the format Serialize
        /// writes.
        /// </summary>
        void Deserialize11(BinaryReader reader)
        {
            Deserialize10(reader);
            WallHeights.Clear();
            int wCount = reader.ReadInt32();
            for (int i = 0; i < wCount; i++)
            {
                StartEndWallHeight sewh = new StartEndWallHeight();
                sewh.Deserialize(reader);
                WallHeights.Add(sewh);
            }
        }

        /// <summary>
        /// Format 10 appends slope-in ratios, replacing the default of 2 per vertex.
        /// </summary>
        void Deserialize10(BinaryReader reader)
        {
            Deserialize9(reader);
            SlopeInRatios.Clear();
            int sCount = reader.ReadInt32();
            for (int i = 0; i < sCount; i++)
            {
                var inSlope = reader.ReadDouble();
                SlopeInRatios.Add(inSlope);
            }

        }
        /// <summary>
        /// Format 9 appends slope design limits, replacing the list wholesale with the stored
        /// count.
        /// </summary>
        void Deserialize9(BinaryReader reader)
        {
            Deserialize8(reader);
            var designCount = reader.ReadInt32();
            slopeDesigns = new List<AutoSlopeLimitingInfo>(designCount);
            for (int i = 0; i < designCount; ++i)
            {
                AutoSlopeLimitingInfo designLimit = new AutoSlopeLimitingInfo();
                designLimit.Deserialize(reader);
                slopeDesigns.Add(designLimit);
            }
        }
        /// <summary>
        /// Copies through the shared helper; CopyFrom uses the same helper with the arguments
        /// swapped.
        /// </summary>
        public void CopyTo(Platform target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(Platform source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }



}
