/*
 * Models one pipe in a network project as a polyline between two nodes that are named by mark
 * strings and looked up in the owning project's node records on every access. The pipe carries
 * hydraulic attributes (type, diameter, Hazen-Williams coefficient, category) and invert levels.
 * In graphical input mode, length comes from the drawn geometry and the coefficient comes from the
 * project's pipe-type table; otherwise both use stored values. Property setters record undo points
 * on the project when one is attached. Geometry queries (points, segments, offsets, labeling
 * angle) support drawing and editing operations that split, realign or branch pipes. A versioned
 * binary format handles persistence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.LoopWin.Data.Pipes;

namespace DALSARIO.LoopWin.Data
{
    /// <summary>
    /// Serves as a branch between two nodes for the network computation interfaces, but holds only
    /// the node marks, never the node objects. Renaming a node's mark without also updating
    /// FromNode/ToNode leaves this pipe pointing at a node that no longer resolves.
    /// </summary>
    public class PipeProperty : DALSARIO.Utilities.Interface.IMESSerialize, DALSARIO.Utilities.Interface.IMESCopy<PipeProperty>, DALSARIO.NodeBranchCompute.Data.IBranch<NodeProperty>, DALSARIO.NodeBranchCompute.Data.IBranch, DALSARIO.NodeBranchCompute.Data.IBranchLine, global::DataSharing.IPipeProperty<NodeProperty>
    {
        /// <summary>
        /// Owning project. Several setters and getters fall back to defaults when it is null, but
        /// the geometry members and the editing operations (AllPoints, BreakAt, AdjustToLine,
        /// MapNode) dereference it directly, so they require it to be set.
        /// </summary>
        public Project proj;
        /// <summary>
        /// Identifier of the pipe; the Mark setter keeps it unique within proj.Pipes.Record.
        /// </summary>
        string mark;
        /// <summary>
        /// Marks of the end nodes, matched against NodeProperty.Mark. An empty string means that
        /// end is unconnected, and AllPoints then yields no geometry at all.
        /// </summary>
        string fromNode, toNode;
        string pipeType;
        double diameter;
        bool iterate;
        bool reverseLabeling;

        /// <summary>
        /// Stored length in mm, read and written only when the project is not in graphical input
        /// mode.
        /// </summary>
        double length;
        /// <summary>
        /// Stored coefficient used only outside graphical input mode; in graphical mode the HWC
        /// getter reads it from the pipe-type table instead.
        /// </summary>
        double hwc;
        /// <summary>
        /// Backing value for Category; the getter can hide it without changing it.
        /// </summary>
        PipeCategory _category = new RegularPipe();

        public string Mark
        {
            get { return mark; }
            set
            {
                // Unchanged and blank values are ignored. Because Trim is called on the value, a
                // null value must not be passed.
                if (mark != value && value.Trim() != string.Empty)
                {
                    // Compares against the raw mark of every pipe in the project. On a clash the
                    // user sees a message box, the old mark stays, and no undo point is recorded.
                    if (proj != null && proj.Pipes.Record.Exists(p => p.mark == value))
                    {
                        System.Windows.Forms.MessageBox.Show("Mark cannot be duplicate!");
                        return;
                    }
                    mark = value;
                    // An undo point is recorded only after an actual change has been applied.
                    if (proj != null) proj.SetUndoPoint("Update pipe mark");
                }
            }
        }

        public PipeCategory Category
        {
            // When pump design is off in the project's input limits, each read returns a fresh
            // RegularPipe and the stored _category is kept untouched, so it reappears once pump
            // design is turned back on. Serialize writes through this getter, so the saved
            // category follows the same rule.
            get => proj != null && !proj.Parameter.LoopWinInputLimit.PumpDesign ? new RegularPipe() : _category;
            set
            {
                _category = value;
                if (proj != null) proj.SetUndoPoint("Update category");
            }
        }

        /// <summary>
        /// Resolved by mark on each access; List.Find returns null when no node carries that mark.
        /// </summary>
        public NodeProperty FromNodeProperty => proj.Nodes.Record.Find(n => n.Mark == FromNode);

        public NodeProperty ToNodeProperty => proj.Nodes.Record.Find(n => n.Mark == toNode);

        public string FromNode
        {
            get => fromNode;
            set
            {
                fromNode = value;
                if (proj != null) proj.SetUndoPoint("Update from node");
            }
        }

        public string ToNode
        {
            get => toNode;
            set
            {
                toNode = value;
                if (proj != null) proj.SetUndoPoint("Update to node");
            }
        }

        /// <summary>
        /// Swaps the end marks and reverses the bend list in place, so AllPoints still runs from
        /// the new start to the new end. StartInvertLevel and EndInvertLevel are left as they are.
        /// </summary>
        public void Reverse()
        {
            string t = fromNode;
            fromNode = toNode;
            toNode = t;

            IntermediatePoints.Reverse();
            if (proj != null) proj.SetUndoPoint("Reversed pipe");
        }

        /// <summary>
        /// Bend points between the two node positions, ordered from FromNode towards ToNode. The
        /// node positions themselves are not part of this list.
        /// </summary>
        public List<PointD> IntermediatePoints { get; set; }

        public List<PointD> AllPoints
        {
            get
            {
                // Either end unset gives an empty list. Otherwise the result is the start node
                // position, the bends, then the end node position; for example, two bends give
                // four points and three segments. Both node marks must resolve, since the Find
                // results are used without a check.
                if (fromNode == string.Empty || toNode == string.Empty)
                {
                    return new List<PointD>();
                }

                NodeProperty node1 = proj.Nodes.Record.Find(np => np.Mark == fromNode);
                NodeProperty node2 = proj.Nodes.Record.Find(np => np.Mark == toNode);

                List<PointD> ret = new List<PointD>() { node1.Position };
                ret.AddRange(IntermediatePoints);
                ret.Add(node2.Position);
                return ret;
            }
        }

        public List<Point3D> AllPoints3D
        {
            get
            {
                NodeProperty node1 = proj.Nodes.Record.Find(np => np.Mark == fromNode);
                NodeProperty node2 = proj.Nodes.Record.Find(np => np.Mark == toNode);

                List<Point3D> ret = new List<Point3D>();
                // Worked example: StartInvertLevel 10, EndInvertLevel 9 and Length 2000 give a
                // point at plan offset 500 the value 500/2000*(9000-10000)+10000 = 9750. Outside
                // graphical mode Length is the stored value, so the last point reaches
                // EndInvertLevel*1000 only when that value equals the summed plan distance.
                double offset = 0;
                foreach (PointD p in AllPoints)
                {
                    // Elevation is interpolated in mm, from the start invert level at offset 0
                    // towards the end invert level. A zero Length gives 0/0 here.
                    if (ret.Count > 0) offset += ret[ret.Count - 1].ToPointD().Distance(p);
                    double elev = offset / Length * ((EndInvertLevel * 1000) - (StartInvertLevel * 1000)) + (StartInvertLevel * 1000);
                    ret.Add(new Point3D(p, elev));
                }
                return ret;
            }
        }

        public double LengthInM
        {
            // Converts mm to metres rounded to three decimals; for example, Length 12345.6 reads
            // as 12.346.
            get => Math.Round(Length / 1000, 3);
            // Writes only outside graphical input mode, converting back to mm. The undo point is
            // recorded here because the Length setter records none.
            set { if (proj != null && !proj.IsGraphicalInput) { Length = value * 1000; proj.SetUndoPoint("Update pipe length"); } }
        }

        public string PipeType
        {
            get => pipeType;
            set
            {
                pipeType = value;
                if (proj != null) proj.SetUndoPoint("Update pipe type");
            }
        }

        public double HWC
        {
            get
            {
                // With no project the coefficient reads as 0. In non-graphical mode the stored
                // value is returned; in graphical mode the value comes from the project pipe type
                // whose Type equals PipeType, and an unknown type gives 0.
                if (proj != null)
                {
                    if (!proj.IsGraphicalInput)
                    {
                        return hwc;
                    }
                    else
                    {
                        DALSARIO.Parameters.LoopWin.PipeType pipeTypeRef = proj.Parameter.LoopWinPipeTypes.PipesList.Find(p => p.Type == PipeType);
                        if (pipeTypeRef != null) return pipeTypeRef.HWC;
                        else return 0;
                    }
                }
                else return 0;
            }
            // Ignored in graphical input mode, where the value is always derived from the pipe
            // type.
            set { if (proj != null && !proj.IsGraphicalInput) { hwc = value; proj.SetUndoPoint("Update hwc"); } }
        }

        /// <summary>
        /// Sets the diameter without recording an undo point, unlike the Diameter setter.
        /// </summary>
        public void SetDiameter(double dia) => diameter = dia;

        public double Diameter
        {
            get => diameter;
            set { diameter = value; proj?.SetUndoPoint("Update diameter"); }
        }

        public bool Iterate
        {
            get => iterate;
            set
            {
                iterate = value;
                if (proj != null) proj.SetUndoPoint("Update iterate");
            }
        }

        /// <summary>
        /// Pipe Labeling reversed
        /// </summary>
        public bool ReverseLabeling
        {
            get => reverseLabeling;
            set
            {
                reverseLabeling = value;
                if (proj != null) proj.SetUndoPoint("Update reverse labeling");
            }
        }

        /// <summary>
        /// In mm
        /// </summary>
        public double Length
        {
            get
            {
                // Outside graphical mode the stored mm value is returned. Otherwise, and also when
                // proj is null, the result is the sum of the plan distances between consecutive
                // AllPoints, which is 0 when an end is unset.
                if (proj != null && !proj.IsGraphicalInput) return length;

                List<PointD> p = AllPoints;
                double dist = 0;
                for (int i = 0; i < p.Count - 1; i++)
                {
                    PointD p1 = p[i];
                    PointD p2 = p[i + 1];
                    dist += p1.Distance(p2);
                }
                return dist;
            }
            // Writes in graphical mode are dropped silently, and no undo point is recorded here.
            set { if (proj != null && !proj.IsGraphicalInput) { length = value; } }
        }

        /// <summary>
        ///  Get Longest Line for displaying pipe labels
        /// </summary>
        public LineD LongestLine
        {
            get
            {
                // Because AllPoints is either empty or has at least two points, a non-empty list
                // always yields at least one segment to choose from.
                List<PointD> list = AllPoints;
                if (list.Count == 0)
                    return LineD.Empty;

                if (fromNode == string.Empty || toNode == string.Empty)
                {
                    return LineD.Empty;
                }

                // Starting from MinValue makes the first segment win at once, so maxIndex is valid
                // by the end of the loop. The strict comparison keeps the earlier segment on ties;
                // for points (0,0),(300,0),(300,500) the second segment (500 against 300) is
                // returned.
                double maxDist = double.MinValue;
                int maxIndex = -1;
                for (int i = 0; i < list.Count - 1; i++)
                {
                    PointD p1 = list[i];
                    PointD p2 = list[i + 1];
                    double dist = p1.Distance(p2);
                    if (dist > maxDist)
                    {
                        maxDist = dist;
                        maxIndex = i;
                    }
                }

                return new LineD(list[maxIndex], list[maxIndex + 1]);
            }
        }

        /// <summary>
        /// Segments are compared by plan length, not 3D length, so this picks the same segment
        /// index as LongestLine, but the endpoints carry interpolated elevations.
        /// </summary>
        public Line3D LongestLine3D
        {
            get
            {
                List<Point3D> list = AllPoints3D;
                if (list.Count == 0)
                    return Line3D.Empty;

                if (fromNode == string.Empty || toNode == string.Empty)
                {
                    return Line3D.Empty;
                }

                double maxDist = double.MinValue;
                int maxIndex = -1;
                for (int i = 0; i < list.Count - 1; i++)
                {
                    Point3D p1 = list[i];
                    Point3D p2 = list[i + 1];
                    double dist = p1.ToPointD().Distance(p2.ToPointD());
                    if (dist > maxDist)
                    {
                        maxDist = dist;
                        maxIndex = i;
                    }
                }

                return new Line3D(list[maxIndex], list[maxIndex + 1]);
            }
        }

        /// <summary>
        /// Derived from Lines3D by dropping elevation, so each call rebuilds the 3D points,
        /// including the elevation interpolation that reads Length.
        /// </summary>
        public List<LineD> Lines => Lines3D.Select(l => l.ConvertTo2D()).ToList();

        public List<Line3D> Lines3D
        {
            get
            {
                // One Line3D is produced per consecutive point pair, so n points give n-1 segments
                // and no points give an empty list.
                List<Point3D> list = AllPoints3D;
                List<Line3D> ret = new List<Line3D>();
                for (int i = 0; i < list.Count - 1; i++)
                {
                    Point3D p1 = list[i];
                    Point3D p2 = list[i + 1];
                    ret.Add(new Line3D(p1, p2));
                }
                return ret;
            }
        }

        public double DrawingAngle
        {
            get
            {
                LineD longestLine = LongestLine;
                // The reference line points along +X from the same start. Its 1000 length only
                // fixes the direction against which AngleD measures the longest segment.
                LineD line2 = new LineD(longestLine.StartPoint, new PointD(longestLine.StartPoint.X + 1000, longestLine.StartPoint.Y));
                double angle = line2.AngleD(longestLine);

                // Angles in (90, 270] would make the label read upside down, so they are turned by
                // 180; ReverseLabeling inverts this choice through the XOR. For example, 180
                // becomes 360, and with ReverseLabeling set, 45 becomes 225.
                if ((angle > 90 && angle <= 270) ^ ReverseLabeling)
                {
                    angle = angle + 180;
                }

                // The degree value is converted to radians for the caller.
                return Math.PI * angle / 180;
            }
        }

        public bool PipeDirectionForward
        {
            get
            {
                LineD longestLine = LongestLine;
                LineD line2 = new LineD(longestLine.StartPoint, new PointD(longestLine.StartPoint.X + 1000, longestLine.StartPoint.Y));
                double angle = line2.AngleD(longestLine);

                // Because ! binds before ^, this is true exactly when DrawingAngle did not add
                // 180, that is, when the label reads in the from-to direction of the longest
                // segment.
                return !(angle > 90 && angle <= 270) ^ ReverseLabeling;
            }
        }

        public Project ProjectRef => proj;

        /// <summary>
        /// Creates a pipe with no project. Until proj is assigned, setters skip the duplicate-mark
        /// check and undo points.
        /// </summary>
        public PipeProperty() : this(null)
        {

        }

        /// <summary>
        /// Empty end marks make AllPoints and LongestLine treat the pipe as unconnected. Iterate
        /// defaults to true here, while the overload chain below defaults it to false.
        /// </summary>
        public PipeProperty(Project proj)
        {
            this.proj = proj;
            mark = "";
            fromNode = "";
            toNode = "";
            IntermediatePoints = new List<PointD>();
            pipeType = "";
            diameter = 0;
            iterate = true;
            reverseLabeling = false;
            length = 0;
            hwc = 0;
            _category = new RegularPipe();
        }

        /// <summary>
        /// The shorter overloads fill in an empty bend list, Iterate false and ReverseLabeling
        /// false, then end in the full constructor.
        /// </summary>
        public PipeProperty(Project proj, string mark, string fromNode, string toNode, double startIL, double endIL, string pipeType, double diameter) : this(proj, mark, fromNode, toNode, startIL, endIL, new List<PointD>(), pipeType, diameter)
        {

        }

        public PipeProperty(Project proj, string mark, string fromNode, string toNode, double startIL, double endIL, List<PointD> intermediatePoints, string pipeType, double diameter) : this(proj, mark, fromNode, toNode, startIL, endIL, intermediatePoints, pipeType, diameter, false)
        {
        }

        public PipeProperty(Project proj, string mark, string fromNode, string toNode, double startIL, double endIL, string pipeType, double diameter, bool iterate) : this(proj, mark, fromNode, toNode, startIL, endIL, new List<PointD>(), pipeType, diameter, iterate)
        {
        }

        public PipeProperty(Project proj, string mark, string fromNode, string toNode, double startIL, double endIL, List<PointD> intermediatePoints, string pipeType, double diameter, bool iterate) : this(proj, mark, fromNode, toNode, startIL, endIL, intermediatePoints, pipeType, diameter, iterate, false)
        {
        }

        public PipeProperty(Project proj, string mark, string fromNode, string toNode, double startIL, double endIL, string pipeType, double diameter, bool iterate, bool reverseLabeling) : this(proj, mark, fromNode, toNode, startIL, endIL, new List<PointD>(), pipeType, diameter, iterate, reverseLabeling)
        {
        }

        /// <summary>
        /// Fields are written directly, so neither the duplicate-mark check nor any undo point
        /// runs. The bend list passed in is stored by reference, so the caller's later changes to
        /// it show in this pipe.
        /// </summary>
        public PipeProperty(Project proj, string mark, string fromNode, string toNode, double startIL, double endIL, List<PointD> intermediatePoints, string pipeType, double diameter, bool iterate, bool reverseLabeling)
        {
            this.StartInvertLevel = startIL;
            this.EndInvertLevel = endIL;
            this.proj = proj;
            this.mark = mark;
            this.fromNode = fromNode;
            this.toNode = toNode;
            this.IntermediatePoints = intermediatePoints;
            this.pipeType = pipeType;
            this.diameter = diameter;
            this.iterate = iterate;
            this.reverseLabeling = reverseLabeling;
            length = 0;
            hwc = 0;
            _category = new RegularPipe();
        }

        public string GetNextNode(string currNode)
        {
            // Returns the opposite end. toNode is checked first, so a pipe whose two ends carry
            // the same mark returns fromNode. An unrelated mark throws.
            if (currNode == toNode)
            {
                return fromNode;
            }
            else if (currNode == fromNode)
            {
                return toNode;
            }
            else throw new Exception("not connected");
        }

        /// <summary>
        /// Remembers the last size passed to Profile so that OutputToFile can write it.
        /// </summary>
        double sizeProfile;
        public PolygonD Profile(double size)
        {
            // Sizes are clamped to at least 0.001 so the enlarge factor below stays finite.
            size = Math.Max(size, 0.001);
            sizeProfile = size;
            List<LineD> lineList = Lines;
            List<PolygonD> polygonList = new List<PolygonD>();

            // Generate boxes from each pipe segment
            for (int i = 0; i < lineList.Count; i++)
            {
                LineD l = lineList[i];
                if (l.Length < 0.000001)
                {
                    // Near-zero-length segments are skipped, since they cannot give a parallel
                    // offset.
                    continue;
                }
                // Each segment becomes a rectangle reaching size on both sides, so the outline is
                // 2*size wide around the centre line.
                LineD l1 = l.ParallelLine(-size);
                LineD l2 = l.ParallelLine(+size);
                PolygonD p = new PolygonD();
                p.Add(l1.StartPoint);
                p.Add(l1.EndPoint);
                p.Add(l2.EndPoint);
                p.Add(l2.StartPoint);
                polygonList.Add(p);
            }

            // Union the boxes
            double enlargeFactor = size < 100d ? 100d / size : 1;
            // Coordinates are scaled up before the union so that rounding to whole units keeps
            // detail; for example, size 2 gives factor 50, and a size of 100 or more gives factor
            // 1.
            polygonList = polygonList.Select(p => new PolygonD(p.PointList.Select(pt => pt * enlargeFactor).ToList())).ToList();
            // Rectangles are made counter-clockwise and rounded, then unioned natively. Of the
            // resulting shapes, the one with the smallest area is taken and only its exterior ring
            // is kept, so holes are dropped. Points are then divided back by the factor.
            return new PolygonD(CGAPIInteropWrapper.PolygonUnion(polygonList.Select(pol => pol.ReturnCounterClockWise().Round(0)).ToList()).OrderBy(h => h.Area).First().Exterior.PointList.Select(pt => pt / enlargeFactor).ToList());
        }

        /// <summary>
        /// Writes the last profile size followed by every AllPoints point as text lines.
        /// </summary>
        void OutputToFile(StreamWriter sw)
        {
            sw.WriteLine("size");
            sw.WriteLine(sizeProfile);
            sw.WriteLine();
            sw.WriteLine("Points");
            List<PointD> p = AllPoints;
            for (int i = 0; i < p.Count; i++)
            {
                sw.WriteLine(p[i].ToString());
            }
        }

        public bool IsPointOnPipe(PointD pt, double tolerance)
        {
            // Runs the full check and discards the two bend groups.
            return IsPointOnPipe(pt, tolerance, out _, out _);
        }

        /// <summary>
        /// Scans the segments in order, and the first one within tolerance decides the result. The
        /// bends are split into a group before the hit and a group after it, for BreakAt. Bends are
        /// matched by exact PointD equality against the segment's vertices.
        /// </summary>
        public bool IsPointOnPipe(PointD pt, double tolerance, out List<PointD> firstGroup, out List<PointD> secondGroup)
        {
            var lineList = Lines;
            firstGroup = new List<PointD>();
            secondGroup = new List<PointD>();
            for (int i = 0; i < lineList.Count; i++)
            {
                var line = lineList[i];
                if (line.IsPointOnLine(pt, tolerance))
                {
                    // Snaps the test point onto the segment; this only changes the local copy used
                    // for the distance checks below.
                    pt = line.MapPointToLine(pt);

                    // Identify intermediate points

                    // First and last point are within tolerance, no need to create a new pipe
                    if (line.StartPoint.Distance(pt) < tolerance)
                    {
                        bool isFirst = true;
                        for (int j = 0; j < IntermediatePoints.Count; j++)
                        {
                            if (IntermediatePoints[j] == line.StartPoint)
                            {
                                // Split reach here
                                isFirst = false;
                                continue;
                            }

                            if (isFirst)
                            {
                                firstGroup.Add(IntermediatePoints[j]);
                            }
                            else
                            {
                                secondGroup.Add(IntermediatePoints[j]);
                            }
                        }
                    }
                    else if (line.EndPoint.Distance(pt) < tolerance)
                    {
                        bool isFirst = true;
                        for (int j = 0; j < IntermediatePoints.Count; j++)
                        {
                            if (IntermediatePoints[j] == line.EndPoint)
                            {
                                // Split reach here, no new node
                                isFirst = false;
                                continue;
                            }

                            if (isFirst)
                            {
                                firstGroup.Add(IntermediatePoints[j]);
                            }
                            else
                            {
                                secondGroup.Add(IntermediatePoints[j]);
                            }
                        }
                    }
                    else
                    {
                        // Interior hit: the segment's end bend is kept and opens secondGroup,
                        // since there is no continue here. With bends [A,B,C] and a hit inside
                        // A–B, firstGroup is [A] and secondGroup is [B,C].
                        bool isFirst = true;
                        for (int j = 0; j < IntermediatePoints.Count; j++)
                        {
                            if (IntermediatePoints[j] == line.EndPoint)
                            {
                                isFirst = false;
                            }
                            if (isFirst)
                            {
                                firstGroup.Add(IntermediatePoints[j]);
                            }
                            else
                            {
                                secondGroup.Add(IntermediatePoints[j]);
                            }
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// When the node lies within breakTolerance, the pipe is split at it. This pipe keeps from
        /// node to break node with the bends before the hit, and a copy runs from break node to the
        /// old to node with the bends after it. The node itself is not moved onto the pipe.
        /// </summary>
        public bool BreakAt(NodeProperty nodeProperty, double breakTolerance)
        {
            List<PointD> firstGroup = new List<PointD>();
            List<PointD> secondGroup = new List<PointD>();
            if (IsPointOnPipe(new PointD(nodeProperty.PosX, nodeProperty.PosY), breakTolerance, out firstGroup, out secondGroup))
            {
                string tFromNode = fromNode;
                string tToNode = toNode;
                string tBreakNode = nodeProperty.Mark;

                PipeProperty newPipeProperty = new PipeProperty(proj);
                // The new pipe starts as a copy of this one and is then given its own mark, ends
                // and bends.
                newPipeProperty.CopyFrom(this);

                // Marks are collected before the new pipe is added, so the generated mark is
                // checked against the existing pipes only.
                List<string> allMarks = proj.Pipes.Record.Select(d => d.Mark).ToList();
                // Set through the setter, so the duplicate-mark check and an undo point apply to
                // the new pipe.
                newPipeProperty.Mark = DALSARIO.Utilities.Helper.Mark.GenerateNew(allMarks);
                newPipeProperty.fromNode = tBreakNode;
                newPipeProperty.toNode = tToNode;
                newPipeProperty.IntermediatePoints = secondGroup;
                proj.Pipes.Record.Add(newPipeProperty);

                // This pipe is shortened by direct field writes, so no undo point is recorded for
                // it.
                toNode = tBreakNode;
                IntermediatePoints = firstGroup;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Change the points so that the whole pipe follow a line
        /// </summary>
        /// <param name="ln"></param>
        /// <param name="distance"></param>
        public bool AdjustToLine(LineD ln, double distance)
        {
            // Candidate target lines lie on both sides of ln, each at the given distance.
            LineD lineAdjusted1 = ln.ParallelLine(distance);
            LineD lineAdjusted2 = ln.ParallelLine(-distance);

            NodeProperty startNode = proj.Nodes.Record.Find(n => n.Mark == FromNode);
            NodeProperty endNode = proj.Nodes.Record.Find(n => n.Mark == ToNode);

            PointD p1;
            PointD p2;
            // The side is chosen by comparing the current start node with the start points of the
            // two parallels only. Both nodes are then projected perpendicular onto the chosen
            // line, and the bends are left untouched.
            if (startNode.Position.Distance(lineAdjusted1.StartPoint) < startNode.Position.Distance(lineAdjusted2.StartPoint))
            {
                p1 = lineAdjusted1.MapPointToLine(startNode.Position);
                p2 = lineAdjusted1.MapPointToLine(endNode.Position);
            }
            else
            {
                p1 = lineAdjusted2.MapPointToLine(startNode.Position);
                p2 = lineAdjusted2.MapPointToLine(endNode.Position);
            }

            // Original positions are kept so the move can be rolled back.
            var op1 = startNode.Position;
            var op2 = endNode.Position;

            startNode.Position = p1;
            endNode.Position = p2;

            // If any pipes now cross, both nodes are restored and no undo point is recorded.
            if (proj.Pipes.IsPipeCrossingEachOther())
            {
                startNode.Position = op1;
                endNode.Position = op2;
                return false;
            }

            proj.SetUndoPoint("Adjust pipe line");

            return true;
        }

        /// <summary>
        /// Invert levels are multiplied by 1000 in AllPoints3D and Point3DAt to reach the mm scale
        /// of the geometry.
        /// </summary>
        public double StartInvertLevel { get; set; }

        public double EndInvertLevel { get; set; }

        /// <summary>
        /// Check if the pipe is intersecting with itself.
        /// </summary>
        /// <returns>True if the pipe is intersected with itself.</returns>
        public bool IsPipeSelfCrossing()
        {
            return IsPipeSelfCrossing(Lines);
        }

        public static bool IsPipeSelfCrossing(List<LineD> lns)
        {
            // A single segment cannot cross itself, and an empty list skips the loop and also
            // returns false.
            if (lns.Count == 1)
            {
                return false;
            }
            PointD endPoint;
            for (int i = 0; i < lns.Count - 1; i++)
            {
                for (int j = i + 1; j < lns.Count; j++)
                {
                    if (i != j)
                    {
                        LineD ln1 = lns[i];
                        LineD ln2 = lns[j];
                        // With && binding before ||, a pair counts when the two segments meet at a
                        // point that is neither endpoint of the later one, or when they overlap.
                        // Neighbours that only share a vertex are therefore not counted.
                        if (ln1.Intersect(ln2, out endPoint) && endPoint != ln2.StartPoint && endPoint != ln2.EndPoint || ln1.IsLineOverlap(ln2))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <param name="offset">in mm</param>
        public PointD PointAt(double offset)
        {
            // Walks the segments accumulating plan length. For segments of 300 and 500, offset 450
            // falls in the second segment at local distance 150.
            List<LineD> lns = Lines;

            double currOffset = 0;
            for (int i = 0; i < lns.Count; i++)
            {
                currOffset += lns[i].Length;
                if (offset <= currOffset)
                {
                    double localDistance = offset - (currOffset - lns[i].Length);
                    return lns[i].Interpolate_Abs(localDistance);
                }
            }
            // Offsets past the summed segments but no greater than the rounded Length map to the
            // end node; anything further gives PointD.Empty. Outside graphical mode Length is the
            // stored value, which may differ from the summed segments.
            if (offset <= Math.Round(Length, 0))
            {
                return EndNode.Position;
            }

            return PointD.Empty;
        }

        /// <param name="offset">in mm</param>
        public Point3D Point3DAt(double offset)
        {
            List<LineD> lns = Lines;

            double currOffset = 0;
            for (int i = 0; i < lns.Count; i++)
            {
                currOffset += lns[i].Length;
                if (offset <= currOffset)
                {
                    double localDistance = (offset - (currOffset - lns[i].Length));
                    // The local distance is turned into a fraction of the segment, then used to
                    // interpolate the matching 3D segment, which also gives the elevation.
                    return Lines3D[i].Interpolate(localDistance / lns[i].Length);
                }
            }
            if (offset <= Math.Round(Length, 0))
            {
                // The fallback point takes the end node's plan position and EndInvertLevel in mm.
                return new Point3D(EndNode.Position, EndInvertLevel * 1000);
            }

            return Point3D.Empty;
        }

        /// <param name="offset">in mm</param>
        public LineD LineAt(double offset, out double localOffset)
        {
            localOffset = 0;
            List<LineD> lns = Lines;

            double currOffset = 0;
            for (int i = 0; i < lns.Count; i++)
            {
                currOffset += lns[i].Length;
                if (offset <= currOffset)
                {
                    // The distance into the chosen segment; for segments of 300 and 500 at offset
                    // 450 this is 150.
                    localOffset = offset - currOffset + lns[i].Length;
                    return lns[i];
                }
            }
            if (offset <= Math.Round(Length, 0))
            {
                // Offsets slightly beyond the summed segments report the last segment with the
                // local offset at its far end.
                localOffset = lns.Last().Length;
                return lns.Last();
            }

            return LineD.Empty;
        }

        public double LineAngleAt(double offset)
        {
            double localOffset;
            LineD ln = LineAt(offset, out localOffset);
            if (ln == LineD.Empty)
            {
                return 0;
            }

            LineD ln2 = new LineD(ln.StartPoint, new PointD(ln.StartPoint.X + 1000, ln.StartPoint.Y));
            // Gives the plain angle against +X of the segment at that offset, without the label
            // flip that DrawingAngle applies; past the end it is 0.
            return ln2.AngleD(ln);
        }

        /// <param name="pt"></param>
        /// <param name="offset">Offset from Start Node</param>
        public PointD MapPointToLine(PointD pt, out double offset)
        {
            List<LineD> lns = Lines;

            double minDist = double.MaxValue;
            int selectedIndex = -1;
            for (int i = 0; i < lns.Count; i++)
            {
                LineD l = lns[i];
                // Only segments whose perpendicular foot lies on them within 0.1 compete, and the
                // one with the least perpendicular distance wins.
                if (l.IsPointOnLine(l.MapPointToLine(pt), 0.1))
                {
                    l = lns[i];
                    double dist = Math.Abs(l.PerpDistToLine(pt));
                    if (dist < minDist)
                    {
                        minDist = dist;
                        selectedIndex = i;
                    }
                }
            }
            if (selectedIndex == -1)
            {
                // When no foot falls on any segment, the point snaps to the nearer pipe end, with
                // offset 0 or Length.
                LineD line = lns[0];
                var d1 = line.StartPoint.Distance(pt);
                line = lns[lns.Count - 1];
                var d2 = line.EndPoint.Distance(pt);
                if (d1 < d2)
                {
                    offset = 0;
                    line = lns[0];
                    return line.StartPoint;
                }
                else
                {
                    offset = Length;
                    line = lns[lns.Count - 1];
                    return line.EndPoint;
                }
            }

            // The offset is the total length of the earlier segments plus the distance to the
            // foot. For (0,0)-(300,0)-(800,0) and the point (450,20), only the second segment
            // qualifies, giving 300+150 = 450.
            offset = 0;
            for (int i = 0; i < selectedIndex; i++)
            {
                offset += lns[i].Length;
            }
            LineD ln = lns[selectedIndex];
            PointD result = ln.MapPointToLine(pt);
            offset += lns[selectedIndex].StartPoint.Distance(result);
            return result;
        }

        public void UpdateFromNode(string fromNode)
        {
            // Writes the end mark directly, without recording an undo point, unlike the FromNode
            // and ToNode setters.
            this.fromNode = fromNode;
        }

        public void UpdateToNode(string toNode)
        {
            this.toNode = toNode;
        }

        public bool MapNode(NodeProperty node)
        {
            // Finds the pipes touching the node; the branch taken depends on whether there is
            // exactly one of them.
            var pl = proj.Pipes.Record.FindAll(d => d.FromNode == node.Mark || d.ToNode == node.Mark);

            // With exactly one pipe at the node, its end segment is oriented so that it ends at
            // the node and is intersected with this pipe's first segment.
            if (pl.Count == 1)
            {
                // First creation of node, second node spawn and assign the pipe (remove the pipe between the nodes, then)

                var pl1 = new LineD(AllPoints[0], AllPoints[1]);
                var pl2 = LineD.Empty;
                PointD intersectPointD = PointD.Empty;
                if (node.Mark == pl[0].FromNode)
                {
                    pl2 = new LineD(pl[0].AllPoints[1], pl[0].AllPoints[0]);
                }
                else
                {
                    pl2 = new LineD(pl[0].AllPoints[pl[0].AllPoints.Count - 2], pl[0].AllPoints.Last());
                }

                if (pl1.IntersectAny(pl2, out intersectPointD))
                {
                    // The intersection must lie on this pipe's first segment within 0.01, and the
                    // new link must not cross other pipes. Otherwise the user is told and nothing
                    // changes.
                    if (!pl1.IsPointOnLine(intersectPointD, 0.01))
                    {
                        System.Windows.Forms.MessageBox.Show("Node does not intersect a pipe.");
                        return false;
                    }

                    if (proj.Pipes.LineCrossWithOtherPipes(new List<LineD>() { new LineD(node.Position, intersectPointD) }))
                    {
                        System.Windows.Forms.MessageBox.Show("Pipe generated will overlap with existing pipes.");
                        return false;
                    }

                    var n1 = proj.Nodes.Record.Find(np => np.Mark == fromNode);
                    // BatchUpdate is held across the node and pipe additions. The new node copies
                    // its attributes from this pipe's from node, and the new pipe copies the bends
                    // and attributes of the node's existing pipe.
                    proj.BatchUpdate = true;
                    var n2 = proj.Nodes.Add(intersectPointD, n1.Fix, 0, n1.GroundLevel, n1.TankWaterLevel, n1.IsFixHead, n1.NodeHead, n1.HasAdditionalNodeHead, n1.AdditionalNodeHead, n1.Hydrant);
                    var ppt = pl[0];
                    var resP = proj.Pipes.Add(node.Mark, n2.Mark, ppt.IntermediatePoints, ppt.PipeType, ppt.Diameter, ppt.Iterate, ppt.ReverseLabeling);
                    if (resP == null)
                    {
                        // On failure, the new node is removed and BatchUpdate is cleared.
                        proj.Nodes.Remove(n2);
                        proj.BatchUpdate = false;
                        return false;
                    }
                    proj.BatchUpdate = false;


                    return true;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                // Without exactly one connected pipe, only straight pipes qualify; any bends make
                // the method return false.
                if (IntermediatePoints.Count > 0)
                {
                    return false;
                }

                var pl1 = new LineD(AllPoints[0], AllPoints[1]);
                // The node is projected onto this pipe's single segment, and the foot must lie on
                // it within 0.01.
                var p = pl1.MapPointToLine(node.Position);
                if (!pl1.IsPointOnLine(p, 0.01))
                {
                    System.Windows.Forms.MessageBox.Show("Node does not intersect a pipe.");
                    return false;
                }
                var n1 = proj.Nodes.Record.Find(np => np.Mark == fromNode);
                proj.BatchUpdate = true;
                // A node is added at the foot with the from node's attributes, linked to the given
                // node by a pipe carrying this pipe's attributes; this pipe itself is not split
                // here.
                var n2 = proj.Nodes.Add(p, n1.Fix, 0, n1.GroundLevel, n1.TankWaterLevel, n1.IsFixHead, n1.NodeHead, n1.HasAdditionalNodeHead, n1.AdditionalNodeHead, n1.Hydrant);
                var resP = proj.Pipes.Add(node.Mark, n2.Mark, IntermediatePoints, PipeType, Diameter, Iterate, ReverseLabeling);
                if (resP == null)
                {
                    proj.Nodes.Remove(n2);
                    proj.BatchUpdate = false;
                    return false;
                }
                proj.BatchUpdate = false;
                return true;
            }
        }

        #region Serialization
        public void Serialize(BinaryWriter writer)
        {
            // Writes the version 7 layout, whose field order must match the chain Deserialize7 → 6
            // → 5 when read back.
            int version = 7;
            writer.Write(version);
            writer.Write(Mark);
            writer.Write(fromNode);
            writer.Write(toNode);
            writer.Write(IntermediatePoints.Count);
            for (int i = 0; i < IntermediatePoints.Count; i++)
            {
                IntermediatePoints[i].Serialize(writer);
            }

            writer.Write(pipeType);
            writer.Write(diameter);
            writer.Write(iterate);
            writer.Write(reverseLabeling);
            writer.Write(length);
            writer.Write(hwc);
            // Writes the type information along with the value so that it can be read back with
            // its concrete type; because it goes through the Category getter, RegularPipe is
            // written while pump design is off.
            DALSARIO.Utilities.SerializeHelper.SerializeWithType(Category, writer);
            writer.Write(StartInvertLevel);
            writer.Write(EndInvertLevel);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Dispatches on the leading version number. An unknown version reads nothing further
            // and leaves the fields as they were. All readers set fields directly, so no undo
            // points or mark checks run.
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
            }
        }


        /// <summary>
        /// Version 1 has no bends. Versions 1 to 3 leave IntermediatePoints as it already was,
        /// which is empty after construction.
        /// </summary>
        void Deserialize1(BinaryReader reader)
        {
            mark = reader.ReadString();
            fromNode = reader.ReadString();
            toNode = reader.ReadString();
            pipeType = reader.ReadString();
            diameter = reader.ReadDouble();
        }

        void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            iterate = reader.ReadBoolean();
        }

        void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
            reverseLabeling = reader.ReadBoolean();
        }

        /// <summary>
        /// Version 4 adds the bend list, which replaces the current list; version 5 repeats these
        /// reads before adding length and hwc.
        /// </summary>
        void Deserialize4(BinaryReader reader)
        {
            mark = reader.ReadString();
            fromNode = reader.ReadString();
            toNode = reader.ReadString();
            this.IntermediatePoints = new List<PointD>();
            int pCount = reader.ReadInt32();
            for (int i = 0; i < pCount; i++)
            {
                PointD p = new PointD();
                p.Deserialize(reader);
                this.IntermediatePoints.Add(p);
            }

            pipeType = reader.ReadString();
            diameter = reader.ReadDouble();
            iterate = reader.ReadBoolean();
            reverseLabeling = reader.ReadBoolean();
        }

        void Deserialize5(BinaryReader reader)
        {
            mark = reader.ReadString();
            fromNode = reader.ReadString();
            toNode = reader.ReadString();
            this.IntermediatePoints = new List<PointD>();
            int pCount = reader.ReadInt32();
            for (int i = 0; i < pCount; i++)
            {
                PointD p = new PointD();
                p.Deserialize(reader);
                this.IntermediatePoints.Add(p);
            }

            pipeType = reader.ReadString();
            diameter = reader.ReadDouble();
            iterate = reader.ReadBoolean();
            reverseLabeling = reader.ReadBoolean();
            this.length = reader.ReadDouble();
            this.hwc = reader.ReadDouble();
        }

        void Deserialize6(BinaryReader reader)
        {
            Deserialize5(reader);
            // Version 6 adds the category, read back with its stored type information.
            _category = DALSARIO.Utilities.SerializeHelper.DeserializeWithType<PipeCategory>(reader);
        }

        void Deserialize7(BinaryReader reader)
        {
            Deserialize6(reader);
            // Version 7 adds the invert levels, which are stored after the category.
            StartInvertLevel = reader.ReadDouble();
            EndInvertLevel = reader.ReadDouble();
        }
        #endregion

        /// <summary>
        /// CopyTo and CopyFrom use the same helper with source and target swapped.
        /// </summary>
        public void CopyTo(PipeProperty target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(PipeProperty source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
        }

        public bool ContainTheNode(NodeProperty nodeProperty1, NodeProperty nodeProperty2)
        {
            // True when the pipe joins the two nodes in either direction; only marks are compared.
            if (this.FromNode == nodeProperty1.Mark && this.toNode == nodeProperty2.Mark)
            {
                return true;
            }

            if (this.fromNode == nodeProperty2.Mark && this.toNode == nodeProperty1.Mark)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Return a list of straight lines that approximates the pipe, this is intended for fast Skeleton Generation.
        /// </summary>
        /// <returns>List of straight lines that approximates the pipe</returns>
        public List<LineD> SkeletonLine()
        {
            // Builds plan segments straight from AllPoints, without the elevation interpolation
            // that Lines goes through.
            List<LineD> lineList = new List<LineD>();
            for (int i = 0; i < AllPoints.Count-1; i++)
            {
                LineD l = new LineD(AllPoints[i], AllPoints[i + 1]);
                lineList.Add(l);
            }
            return lineList;
        }

        /// <summary>
        /// These interface members forward to the typed StartNode and EndNode.
        /// </summary>
        NodeBranchCompute.Data.INode NodeBranchCompute.Data.IBranch.EndNode => EndNode;

        public NodeProperty StartNode => FromNodeProperty;

        public NodeProperty EndNode => ToNodeProperty;

        public NodeProperty GetNextNode(NodeProperty oneNode)
        {
            // Both ends are resolved through the project on each comparison; a node that is on
            // neither end throws NotImplementedException.
            if (oneNode.Mark == StartNode.Mark)
            {
                return EndNode;
            }
            else if (oneNode.Mark == EndNode.Mark)
            {
                return StartNode;
            }
            else throw new NotImplementedException("Node cannot be found");
        }

        NodeBranchCompute.Data.INode NodeBranchCompute.Data.IBranch.StartNode => StartNode;


    }
}
