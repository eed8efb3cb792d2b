/*
 * Holds one sewer link of a project network: its mark, the marks of its two end nodes, population
 * equivalent, pipe type, diameter, gradient, invert levels and iterate flags. Nodes are referenced
 * only by mark, so every geometric member looks up the end nodes in ProjectRef.Nodes.Record each
 * time it is read. The project's pipe-type parameters supply the allowed diameters and the flow
 * coefficients. Most public setters round their value and then record an undo point on the
 * project, while the constructors, UpdateFromEngine, UpdateFromNode/UpdateToNode and the
 * Deserialize methods write the fields directly without one. BreakAt and MapNode edit the
 * project's node and sewer lists to split a link or attach a node to it, and Serialize/Deserialize
 * use a versioned binary layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Utilities.Interface;
using DataSharing;
using DALSARIO.Utilities.Helper;
using System.IO;
using System.Windows.Forms;
using DALSARIO.Utilities;
using DALSARIO.Geometry;
using DALSARIO.SewNet.SewNetEngine;
using DALSARIO.SewNet.SewNetEngine.ForceMain;
using DALSARIO.Parameters.SewNet;

namespace DALSARIO.SewNet.Data.Compatibility
{
    using SewerTypes = DALSARIO.SewNet.SewNetEngine.Sewer.SewerTypes;

    public class Sewer : IMESSerialize, IPipeProperty<Node>, IMESCopy<Sewer>
    {
        private string mark = "";
        private string fromNode = "";
        private string toNode = "";
        private double pe;
        private string pipeType = "";
        private double diameter;
        private bool iterateDiameter;
        private double inverseGradient;
        private bool iterateInverseGradient;
        private bool reverseLabeling;
        private SewerTypes _type;

        public string Mark
        {
            get => mark;
            // Ignores an unchanged or whitespace-only value. A mark already used by another sewer
            // shows a message and keeps the old mark; because the value differs from this sewer's
            // own mark, the check cannot match this sewer itself. The lookup goes through
            // ProjectRef.Sewers, so a new mark can only be set on a sewer that has a project.
            set
            {
                if (this.mark != value && value.Trim() != string.Empty)
                {
                    if (ProjectRef.Sewers.Record.Exists(s => s.mark == value)) 
                    { 
                        MessageBox.Show("Mark cannot be duplicate!"); 
                        return; 
                    }
                    this.mark = value;
                    ProjectRef?.SetUndoPoint("Update sewer mark");
                }
            }
        }

        public string FromNode 
        { get => fromNode; set { fromNode = value; ProjectRef?.SetUndoPoint("Update from node"); } } 
        public string ToNode
        { get => toNode; set { toNode = value; ProjectRef?.SetUndoPoint("Update to node"); } }

        /// <summary>
        /// RealLength divided by 1000 and rounded to three decimals, e.g. 12345.6 becomes 12.346.
        /// </summary>
        public double RealLengthInM => Math.Round((RealLength / 1000), 3);

        public double PE
        {
            get => pe;
            set
            {
                // Stored to three decimals; Deserialize compares this rounded value against the
                // sum of the PE inputs.
                pe = Math.Round(value, 3);
                ProjectRef?.SetUndoPoint("Update sewer pe");
            }
        }

        /// <summary>
        /// Deserialize formats 4 and later clear and refill this list, so it must be non-null
        /// before reading; both constructors set it.
        /// </summary>
        public List<PEInput> PEInputs { get; set; }

        public string PipeType
        {
            get => pipeType;
            // With a project present, looks up the single pipe type of this name (Single throws if
            // there is none or more than one). If the current diameter is not one of its inner
            // diameters, it switches to the first listed one through the Diameter setter, which
            // adds a second undo point. Example: diameters 150 and 300 with current 225 gives 150;
            // an empty diameter list leaves the diameter alone.
            set
            {
                pipeType = value;
                if (ProjectRef != null)
                {
                    ProjectRef.SetUndoPoint("Update sewer type");
                    var diameters = ProjectRef.Parameter.SewNetPipeTypes.PipesList.Single(p => p.Type == this.PipeType).Diameters;
                    if (!diameters.Any(d => d.InnerPipeDiameter == this.Diameter) && diameters.Any())
                    {
                        Diameter = diameters.First().InnerPipeDiameter;
                    }
                }
            }
        }

        /// <summary>
        /// Picks the old-pipe coefficient column that matches the project's velocity equation:
        /// Manning, Hazen-Williams or Colebrook-White. Returns 0 when there is no project, when the
        /// pipe type is not in the list, or when the equation is none of these three.
        /// </summary>
        public double Coefficient_OldPipe
        {
            get
            {
                var pipe = ProjectRef?.Parameter.SewNetPipeTypes.PipesList.Find(s => s.Type == PipeType);
                if (pipe != null)
                {
                    if (ProjectRef.Parameter.SewNetPipeTypes.Equation == VelocityEquation.Manning)
                    {
                        return pipe.Manning_OldPipe;
                    }
                    else if (ProjectRef.Parameter.SewNetPipeTypes.Equation == VelocityEquation.HazenWilliams)
                    {
                        return pipe.HazenWilliams_OldPipe;
                    }
                    else if (ProjectRef.Parameter.SewNetPipeTypes.Equation == VelocityEquation.ColebrookWhite)
                    {
                        return pipe.ColeBrookWhite_OldPipe;
                    }
                }
                return 0;
            }
        }
        /// <summary>
        /// Hazen-Williams old-pipe value whatever equation is selected; 0 when there is no project
        /// or no matching pipe type.
        /// </summary>
        public double HazenOldCoefficient { get { return ProjectRef?.Parameter.SewNetPipeTypes.PipesList.Find(s => s.Type == PipeType)?.HazenWilliams_OldPipe ?? default(double); } }

        /// <summary>
        /// Same selection as Coefficient_OldPipe, using the new-pipe columns.
        /// </summary>
        public double Coefficient_NewPipe
        {
            get
            {
                var pipe = ProjectRef?.Parameter.SewNetPipeTypes.PipesList.Find(s => s.Type == PipeType);
                if (pipe != null)
                {
                    if (ProjectRef.Parameter.SewNetPipeTypes.Equation == VelocityEquation.Manning)
                    {
                        return pipe.Manning_NewPipe;
                    }
                    else if (ProjectRef.Parameter.SewNetPipeTypes.Equation == VelocityEquation.HazenWilliams)
                    {
                        return pipe.HazenWilliams_NewPipe;
                    }
                    else if (ProjectRef.Parameter.SewNetPipeTypes.Equation == VelocityEquation.ColebrookWhite)
                    {
                        return pipe.ColeBrookWhite_NewPipe;
                    }
                }
                return 0;
            }
        }

        public double Diameter
        {
            get => diameter;
            set
            {
                // Rounded to a whole number, e.g. 199.6 becomes 200; this setter does not check
                // the value against the pipe type's diameter list.
                diameter = Math.Round(value, 0);
                ProjectRef?.SetUndoPoint("Update diameter");
            }
        }

        /// <summary>
        /// Full-bore area of a circle from Diameter scaled by 1/1000, the same factor RealLengthInM
        /// uses: a diameter of 200 gives radius 0.1 and area about 0.0314. NaN passes through.
        /// </summary>
        public double CrossSecArea
        {
            get
            {
                if (double.IsNaN(Diameter))
                {
                    return double.NaN;
                }

                return Math.PI * Math.Pow(((Diameter) / 2 / 1000), 2);
            }
        }

        /// <summary>
        /// Full circumference with the same 1/1000 scaling: 200 gives about 0.628.
        /// </summary>
        public double WettedPerimeter
        {
            get
            {
                if (double.IsNaN(Diameter))
                {
                    return double.NaN;
                }

                return Math.PI * (Diameter / 1000);
            }
        }

        /// <summary>
        /// Area over perimeter, which for a full circle reduces to a quarter of the scaled
        /// diameter: 200 gives 0.05. A zero diameter gives 0/0, which is NaN.
        /// </summary>
        public double HydraulicRadius
        {
            get
            {
                if (double.IsNaN(WettedPerimeter) || double.IsNaN(CrossSecArea))
                {
                    return double.NaN;
                }

                return CrossSecArea / WettedPerimeter;
            }
        }

        public bool IterateDiameter
        {
            get => iterateDiameter;
            set
            {
                iterateDiameter = value;
                ProjectRef?.SetUndoPoint("Update iterate diameter");
            }
        }

        public double InverseGradient
        {
            get => inverseGradient;
            set
            {
                // Rounded to three decimals here, while UpdateFromEngine rounds the engine's value
                // to a whole number.
                inverseGradient = Math.Round(value, 3);
                ProjectRef?.SetUndoPoint("Update gradient");
            }
        }

        public bool IterateInverseGradient
        {
            get => iterateInverseGradient;
            set
            {
                iterateInverseGradient = value;
                ProjectRef?.SetUndoPoint("Update iterate inverse gradient");
            }
        }

        public bool ReverseLabeling
        {
            get => reverseLabeling;
            set
            {
                reverseLabeling = value;
                ProjectRef?.SetUndoPoint("Update reverse labeling");
            }
        }

        /// <summary>
        /// Slope length that combines the plan distance between the two end nodes with their ground
        /// level difference, e.g. plan distance 3000 and difference 4000 give 5000. Returns 0 when
        /// either end mark is empty; otherwise both marks must resolve to nodes in the project.
        /// </summary>
        public double RealLength
        {
            get
            {
                if (fromNode == string.Empty || toNode == string.Empty)
                {
                    return 0;
                }

                var fNode = ProjectRef.Nodes.Record.Find(np => np.Mark == fromNode);
                var tNode = ProjectRef.Nodes.Record.Find(np => np.Mark == toNode);

                var PositionLength = fNode.Position.Distance(tNode.Position);
                var GroundLevelDiff = fNode.GroundLevel - tNode.GroundLevel;

                return Math.Sqrt(PositionLength * PositionLength + GroundLevelDiff * GroundLevelDiff);
            }
        }

        /// <summary>
        /// Plan length of Line, without the ground level term that RealLength adds.
        /// </summary>
        public double Length { get { return Line.Length; } }

        /// <summary>
        /// Built fresh from the end nodes' positions on each read and runs from FromNode to ToNode;
        /// both nodes must exist.
        /// </summary>
        public LineD Line
        {
            get
            {
                var fNode = ProjectRef.Nodes.Record.Find(n => n.Mark == FromNode);
                var tNode = ProjectRef.Nodes.Record.Find(n => n.Mark == ToNode);

                return new LineD(fNode.Position, tNode.Position);
            }
        }

        public double DrawingAngle
        {
            // Measures the line in degrees against a horizontal ray from its start point. If the
            // angle lies in (90, 270], or outside that range when ReverseLabeling is set, 180 is
            // added, and the result is then converted to radians. Example: 120 degrees becomes
            // 300, about 5.236 rad; with ReverseLabeling, 120 stays 120, about 2.094 rad.
            get
            {
                LineD tmpLine = this.Line;
                LineD hoLine = new LineD(tmpLine.StartPoint, new PointD(tmpLine.StartPoint.X + 1000, tmpLine.StartPoint.Y));
                var tmp = hoLine.AngleD(tmpLine);
                if (tmp > 90 & tmp <= 270 ^ ReverseLabeling) { tmp += 180; }
                tmp = Math.PI * tmp / 180;

                return tmp;
            }
        }

        /// <summary>
        /// True : No need to find reverse input coordinate
        /// </summary>
        public bool PipeDirectionForward
        {
            // True exactly when DrawingAngle does not add 180, because both use the same test;
            // ReverseLabeling inverts it.
            get
            {
                LineD tmpLine = this.Line;
                LineD hoLine = new LineD(tmpLine.StartPoint, new PointD(tmpLine.StartPoint.X + 1000, tmpLine.StartPoint.Y));
                var tmp = hoLine.AngleD(tmpLine);
                return !(tmp > 90 & tmp <= 270) ^ ReverseLabeling;
            }
        }

        /// <summary>
        /// Set once by the constructor and may be null. The setters then skip undo points, but the
        /// geometric members, Mark changes, BreakAt and MapNode dereference it.
        /// </summary>
        public Project ProjectRef { get; }

        public SewerTypes Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
                ProjectRef?.SetUndoPoint("change pipe type");
            }
        }

        /// <summary>
        /// Created by the constructor; Serialize and Deserialize6 write and read it in place, so it
        /// must not be null when either runs.
        /// </summary>
        public ForceMainSewerProperties ForceMainPropreties { get; set; }

        /// <summary>
        /// Default sewer with no marks, one PE input, diameter 200 and inverse gradient 200, all
        /// iterate flags on and labels not reversed.
        /// </summary>
        public Sewer(Project proj) : this(proj, "", "", "", 0, true, 0, true, 0, new List<PEInput> { new PEInput(proj) }, "", 200, true, 200, true, false)
        {
        }

        public Sewer(Project proj, string mark, string fromNode, string toNode, double startIL, bool iterateStartIL, double endIL, bool iterateEndIL, double pe, List<PEInput> peInputs, string pipeType, double diameter, bool iterateDiameter, double inverseGradient, bool iterateInverseGradient, bool reverseLabeling)
        {
            // Writes the fields directly, so construction records no undo points; proj may be
            // null, which skips the diameter snapping below.
            this.ProjectRef = proj;
            this.mark = mark;
            StartInvertLevel = startIL;
            IterateStartIL = iterateStartIL;
            EndInvertLevel = endIL;
            IterateEndIL = iterateEndIL;
            this.fromNode = fromNode;
            this.toNode = toNode;
            this.pe = pe;
            this.PEInputs = peInputs;
            this.pipeType = pipeType;

            // Snaps the requested diameter to the nearest inner diameter of the named pipe type,
            // and on a tie the earlier entry wins because the comparison is strict. Example:
            // entries 150, 225 and 300 with a request of 200 give 225. An unknown pipe type or an
            // empty list keeps the request as given, unrounded.
            var pipeTypeObj = proj?.Parameter.SewNetPipeTypes.PipesList.SingleOrDefault(p => p.Type == pipeType);
            if (pipeTypeObj != null && pipeTypeObj.Diameters.Any())
            {
                var diameterList = pipeTypeObj.Diameters;
                var tmpDiameter = diameterList.First();
                foreach(var diaObj in diameterList.Skip(1))
                {
                    if(Math.Abs(tmpDiameter.InnerPipeDiameter - diameter) > Math.Abs(diaObj.InnerPipeDiameter - diameter) )
                    {
                        tmpDiameter = diaObj;
                    }
                }
                diameter = tmpDiameter.InnerPipeDiameter;
            }
            this.diameter = diameter;

            this.iterateDiameter = iterateDiameter;
            this.inverseGradient = inverseGradient;
            this.iterateInverseGradient = iterateInverseGradient;
            this.reverseLabeling = reverseLabeling;
            // Every new sewer starts as gravity with fresh force-main properties, whatever the
            // arguments were.
            _type = SewerTypes.Gravity;
            ForceMainPropreties = new ForceMainSewerProperties();
            IterateStartIL = true;
            IterateEndIL = true;
        }

        /// <summary>
        /// Generate polygon profile of sewer
        /// </summary>
        /// <param name="size">Half of size of the polygon profile</param>
        /// <returns></returns>
        public PolygonD Profile(double size)
        {
            var fNode = ProjectRef.Nodes.Record.Find(n => n.Mark == FromNode);
            var tNode = ProjectRef.Nodes.Record.Find(n => n.Mark == ToNode);

            // Offsets the plan line by size on each side, so the rectangle is 2 * size wide.
            var tLine = new LineD(fNode.Position, tNode.Position);
            var tLeftLine = tLine.ParallelLine(-size);
            var tRightLine = tLine.ParallelLine(size);

            // Vertices run along the left edge and back along the right edge, so consecutive
            // points trace the outline without crossing.
            var tPolygon = new PolygonD();
            tPolygon.Add(tLeftLine.StartPoint);
            tPolygon.Add(tLeftLine.EndPoint);
            tPolygon.Add(tRightLine.EndPoint);
            tPolygon.Add(tRightLine.StartPoint);

            return tPolygon;
        }

        public void SwapDirection()
        {
            // Does nothing without a project; otherwise it exchanges the end marks and records one
            // undo point instead of one per setter.
            if (ProjectRef != null)
            {
                var tmpMark = fromNode;
                fromNode = toNode;
                toNode = tmpMark;
                ProjectRef.SetUndoPoint("Update sewer direction");
            }
        }

        public bool BreakAt(Node node, double breakTolerance)
        {
            // Splits only when node lies on the plan line within breakTolerance. A copy of this
            // sewer takes a new mark and runs from node to the original end, and this sewer is
            // shortened to end at node. Off the line, it returns false and changes nothing.
            if (!Line.IsPointOnLine(node.Position, breakTolerance))
            {
                return false;
            }

            // Saved before toNode is overwritten below, because the new sewer needs the original
            // end.
            var tNodeMark = toNode;

            var nMark = node.Mark;

            var BreakedSewer = new Sewer(ProjectRef);
            BreakedSewer.CopyFrom(this);

            // The mark list is taken before the new sewer is added, and the Mark setter rejects
            // any mark already in the project.
            var markList = ProjectRef.Sewers.Record.Select(s => s.Mark).ToList();
            BreakedSewer.Mark = DALSARIO.Utilities.Helper.Mark.GenerateNew(markList);

            // Set through the fields, so no undo points are recorded for the new sewer's ends.
            BreakedSewer.fromNode = nMark;
            BreakedSewer.toNode = tNodeMark;

            // Appended straight to the record list, not through Sewers.Add as MapNode does.
            ProjectRef.Sewers.Record.Add(BreakedSewer);
            this.toNode = nMark;

            return true;
        }

        public void UpdateFromEngine(double pe, double diameter, double inverseGradient, double startIL, double endIL)
        {
            // Takes back values computed elsewhere without undo points: PE to three decimals,
            // diameter and inverse gradient to whole numbers, and invert levels unrounded.
            // Example: a gradient of 212.46 is stored as 212.
            this.pe = Math.Round(pe, 3);
            this.diameter = Math.Round(diameter, 0);
            this.inverseGradient = Math.Round(inverseGradient, 0);
            this.StartInvertLevel = startIL;
            this.EndInvertLevel = endIL;
        }

        public void UpdateFromNode(string fromNode)
        {
            // Unlike the FromNode setter, this records no undo point.
            this.fromNode = fromNode;
        }

        public void UpdateToNode(string toNode)
        {
            // Unlike the ToNode setter, this records no undo point.
            this.toNode = toNode;
        }

        public bool MapNode(Node node)
        {
            // Connects node to this sewer with a new link to a new junction node, and leaves this
            // sewer's own end marks unchanged. The branch depends on whether exactly one sewer
            // (this one included) starts or ends at node. Returns true only when both the junction
            // node and the new sewer were added.
            var fNodeMarkCount = ProjectRef.Sewers.Record.FindAll(d => d.FromNode == node.Mark || d.ToNode == node.Mark);
            if (fNodeMarkCount.Count() == 1)
            {
                var tmpLine = this.Line;
                LineD tmpLine2 = new LineD();
                PointD intersectedPoint = new PointD();
                // Orients the neighbour's line so it runs from its far end towards node before it
                // is intersected with this sewer's line.
                if (node.Mark == fNodeMarkCount[0].FromNode)
                {
                    tmpLine2 = new LineD(fNodeMarkCount[0].Line.EndPoint, fNodeMarkCount[0].Line.StartPoint);
                }
                else
                {
                    tmpLine2 = new LineD(fNodeMarkCount[0].Line.StartPoint, fNodeMarkCount[0].Line.EndPoint);
                }

                // IntersectAny reports where the two lines meet; that point must lie on this sewer
                // within 0.01, and the link from node to it must not cross other sewers.
                if (tmpLine.IntersectAny(tmpLine2, out intersectedPoint))
                {
                    if (!tmpLine.IsPointOnLine(intersectedPoint, 0.01))
                    {
                        MessageBox.Show("Node does not intersect a sewer.");
                        return false;
                    }

                    if (ProjectRef.Sewers.LineCrossWithOtherSewers(new LineD(node.Position, intersectedPoint)))
                    {
                        MessageBox.Show("Sewer generated will overlap with existing sewers.");
                        return false;
                    }

                    // The junction node takes the ground level of this sewer's from-node.
                    var fNode = ProjectRef.Nodes.Record.Find(np => np.Mark == fromNode);
                    // BatchUpdate is set while the node and sewer are added and reset to false on
                    // both paths below.
                    ProjectRef.BatchUpdate = true;
                    var NewNode = ProjectRef.Nodes.Add(intersectedPoint, fNode.GroundLevel);
                    var tmpPipe = fNodeMarkCount[0];
                    // The new sewer copies the neighbour's properties and so continues that line
                    // up to this sewer; a null from Sewers.Add means it was rejected, and the
                    // junction node is removed again.
                    if (ProjectRef.Sewers.Add(node.Mark, NewNode.Mark, tmpPipe.StartInvertLevel, tmpPipe.IterateStartIL, tmpPipe.EndInvertLevel, tmpPipe.IterateEndIL, tmpPipe.PE, tmpPipe.PEInputs, tmpPipe.PipeType, tmpPipe.Diameter, tmpPipe.IterateDiameter, tmpPipe.InverseGradient, tmpPipe.iterateInverseGradient, tmpPipe.ReverseLabeling) == null)
                    {
                        ProjectRef.Nodes.Remove(NewNode);
                        ProjectRef.BatchUpdate = false;
                        return false;
                    }
                    ProjectRef.BatchUpdate = false;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // With no sewers or several at node, the junction is node's projection onto this
                // sewer's line, checked against the line within 0.01.
                var tmpLine = this.Line;
                var intersectedPoint = tmpLine.MapPointToLine(node.Position);

                if (!tmpLine.IsPointOnLine(intersectedPoint, 0.01))
                {
                    MessageBox.Show("Node does not intersect a sewer.");
                    return false;
                }

                var fNode = ProjectRef.Nodes.Record.Find(np => np.Mark == fromNode);
                ProjectRef.BatchUpdate = true;
                var NewNode = ProjectRef.Nodes.Add(intersectedPoint, fNode.GroundLevel);
                // In this branch the new link copies this sewer's own properties. If adding the
                // sewer fails, the junction node is removed again.
                if (ProjectRef.Sewers.Add(node.Mark, NewNode.Mark, StartInvertLevel, IterateStartIL, EndInvertLevel, IterateEndIL, PE, PEInputs, PipeType, Diameter, IterateDiameter, InverseGradient, iterateInverseGradient, ReverseLabeling) == null)
                {
                    ProjectRef.Nodes.Remove(NewNode);
                    ProjectRef.BatchUpdate = false;
                    return false;
                }
                ProjectRef.BatchUpdate = false;
                return true;
            }
        }

        /// <summary>
        /// Null when no node has the from mark.
        /// </summary>
        public Node FromNodeProperty
        { get => ProjectRef.Nodes.Record.Find(np => np.Mark == fromNode); }

        public Node ToNodeProperty
        { get => ProjectRef.Nodes.Record.Find(np => np.Mark == toNode); }

        /// <summary>
        /// Empty list when either end mark is blank; otherwise the two plan positions, from-node
        /// first.
        /// </summary>
        public List<PointD> AllPoints
        {
            get
            {
                if (fromNode == string.Empty || toNode == string.Empty)
                {
                    return new List<PointD>();
                }

                var fNode = ProjectRef.Nodes.Record.Find(np => np.Mark == fromNode);
                var tNode = ProjectRef.Nodes.Record.Find(np => np.Mark == toNode);

                return new List<PointD> { fNode.Position, tNode.Position };
            }
        }

        /// <summary>
        /// Set by UpdateFromEngine and stored from format 7 on; older files keep the constructor
        /// values.
        /// </summary>
        public double StartInvertLevel { get; set; }
        public bool IterateStartIL { get; set; }
        private NodeBranchCompute.Data.InvertLevelIterateConfig StartILConfig { get => new NodeBranchCompute.Data.InvertLevelIterateConfig(IterateStartIL, StartInvertLevel*1000); }
        private NodeBranchCompute.Data.InvertLevelIterateConfig EndILConfig { get => new NodeBranchCompute.Data.InvertLevelIterateConfig(IterateEndIL, EndInvertLevel * 1000); }


        public double EndInvertLevel { get; set; }
        public bool IterateEndIL { get; set; }

        public void Serialize(BinaryWriter writer)
        {
            // Always writes the version 7 layout, in the same order that Deserialize7 reads
            // through Deserialize6 and Deserialize5. A change to this order needs a new version
            // number and a matching reader.
            var currentVersion = 7;
            writer.Write(currentVersion);
            writer.Write(Mark);
            writer.Write(fromNode);
            writer.Write(toNode);
            writer.Write(pe);
            // The count prefix tells the reader how many PEInput records follow.
            writer.Write(PEInputs.Count);
            for (int i = 0; i < PEInputs.Count; i++)
            {
                PEInputs[i].Serialize(writer);
            }
            writer.Write(pipeType);
            writer.Write(diameter);
            writer.Write(iterateDiameter);
            writer.Write(inverseGradient);
            writer.Write(iterateInverseGradient);
            writer.Write(reverseLabeling);
            // The sewer type is stored as its integer value.
            writer.Write((int)Type);
            ForceMainPropreties.Serialize(writer);
            writer.Write(StartInvertLevel);
            writer.Write(IterateStartIL);
            writer.Write(EndInvertLevel);
            writer.Write(IterateEndIL);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Reads the version tag that Serialize writes first and dispatches to that format's
            // reader; an unknown version throws SerializeVersionNotFound. Formats 1 to 3 carry no
            // PE data, so pe and PEInputs keep their constructed values.
            var version = reader.ReadInt32();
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
                default:
                    throw new SerializeVersionNotFound(version);
            }
            // If the PE inputs do not add up to the stored PE, every input's Unit is reset to 0
            // and PE itself is kept. Example: inputs 10 x 2 and 5 x 1 sum to 25, which matches a
            // PE of 25; a PE of 30 clears both units.
            if(Math.Round(PEInputs.Sum(pe=>pe.PerUnit*pe.Unit),3) != this.PE)
            {
                PEInputs.ForEach(pe => pe.Unit = 0);
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            // Oldest format with no PE and no flags; the iterate flags, reverse labeling and type
            // keep their constructed values.
            mark = reader.ReadString();
            fromNode = reader.ReadString();
            toNode = reader.ReadString();
            pipeType = reader.ReadString();
            diameter = reader.ReadDouble();
            inverseGradient = reader.ReadDouble();
        }

        private void Deserialize2(BinaryReader reader)
        {
            mark = reader.ReadString();
            fromNode = reader.ReadString();
            toNode = reader.ReadString();

            pipeType = reader.ReadString();
            // Version 2 stored these flags with the opposite meaning, so they are negated on read.
            iterateDiameter = !reader.ReadBoolean();
            diameter = reader.ReadDouble();
            iterateInverseGradient = !reader.ReadBoolean();
            inverseGradient = reader.ReadDouble();
        }

        private void Deserialize3(BinaryReader reader)
        {
            mark = reader.ReadString();
            fromNode = reader.ReadString();
            toNode = reader.ReadString();

            pipeType = reader.ReadString();
            diameter = reader.ReadDouble();
            // From version 3, each flag follows its value and is stored as is.
            iterateDiameter = reader.ReadBoolean();
            inverseGradient = reader.ReadDouble();
            iterateInverseGradient = reader.ReadBoolean();
        }

        private void Deserialize4(BinaryReader reader)
        {
            mark = reader.ReadString();
            fromNode = reader.ReadString();
            toNode = reader.ReadString();

            pe = reader.ReadDouble();

            // Replaces the list the constructor filled instead of appending to it.
            this.PEInputs.Clear();
            var num = reader.ReadInt32();
            for (int i = 0; i < num; i++)
            {
                var peInput = new PEInput(ProjectRef);
                peInput.Deserialize(reader);
                this.PEInputs.Add(peInput);
            }

            pipeType = reader.ReadString();
            diameter = reader.ReadDouble();
            iterateDiameter = reader.ReadBoolean();
            inverseGradient = reader.ReadDouble();
            iterateInverseGradient = reader.ReadBoolean();
        }

        private void Deserialize5(BinaryReader reader)
        {
            mark = reader.ReadString();
            fromNode = reader.ReadString();
            toNode = reader.ReadString();

            pe = reader.ReadDouble();

            this.PEInputs.Clear();
            var num = reader.ReadInt32();
            for (int i = 0; i < num; i++)
            {
                var peInput = new PEInput(ProjectRef);
                peInput.Deserialize(reader);
                this.PEInputs.Add(peInput);
            }

            pipeType = reader.ReadString();
            diameter = reader.ReadDouble();
            iterateDiameter = reader.ReadBoolean();
            inverseGradient = reader.ReadDouble();
            iterateInverseGradient = reader.ReadBoolean();
            // Version 5 adds reverse labeling after the version 4 fields.
            reverseLabeling = reader.ReadBoolean();
        }

        private void Deserialize6(BinaryReader reader)
        {
            // Each later format appends to the one before, so version 6 reads the version 5 fields
            // first and then the type and force-main properties.
            this.Deserialize5(reader);

            this._type = (SewerTypes)reader.ReadInt32();
            ForceMainPropreties.Deserialize(reader);
        }

        private void Deserialize7(BinaryReader reader)
        {
            this.Deserialize6(reader);
            // Version 7 adds the invert levels and their iterate flags at the end.
            StartInvertLevel = reader.ReadDouble();
            IterateStartIL = reader.ReadBoolean();
            EndInvertLevel = reader.ReadDouble();
            IterateEndIL = reader.ReadBoolean();
        }

        public void CopyTo(Sewer target)
        {
            // Copy.CopyObject moves values from this sewer onto target; CopyFrom goes the other
            // way.
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(Sewer source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
