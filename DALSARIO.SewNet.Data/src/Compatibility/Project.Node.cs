/*
 * Holds the project's nodes, the points that sewers join by mark, and the older premise records
 * that some node files still contain. Nodes.Add checks spacing against existing nodes, may take
 * ground level from platforms in MiTS mode, splits a sewer lying under the point, and gives the
 * node a new mark. Node setters keep sewer endpoints in step with the mark and record undo points.
 * Removal also deletes sewers attached by mark. Every class writes a leading version number, and
 * each Deserialize uses that number to pick the matching field layout.
 */
using DataSharing;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DALSARIO.Utilities.Helper;

namespace DALSARIO.SewNet.Data.Compatibility
{
    public class Node : IMESSerialize, INodeProperty
    {
        /// <summary>
        /// Sewers refer to a node by this string through FromNode and ToNode, so it acts as the
        /// node's key.
        /// </summary>
        private string mark = "";
        private double groundLevel = 0;
        private bool userDefinedGL = false;

        /// <summary>
        /// Used by Nodes.Deserialize1 just before Deserialize fills the fields.
        /// </summary>
        public Node(Project proj)
        {
            ProjectRef = proj;
            mark = "";
            groundLevel = 0;
            PosX = 0;
            PosY = 0;
            userDefinedGL = false;
        }

        /// <summary>
        /// Assigns the fields directly, so no duplicate check, rounding, ground-level lookup or
        /// undo point happens here; Nodes.Add does its own checks first.
        /// </summary>
        public Node(Project proj, string mark, double groundLevel, bool userDefinedGL, double PosX, double PosY)
        {
            ProjectRef = proj;
            this.mark = mark;
            this.groundLevel = groundLevel;
            this.PosX = PosX;
            this.PosY = PosY;
            this.userDefinedGL = userDefinedGL;
        }

        #region Non-Input

        /// <summary>
        /// Persisted only from version 8, so nodes loaded from older files keep 0.
        /// </summary>
        public double DepthBelowInvert { get; set; }

        public string Mark
        {
            get => mark;
            set
            {
                // A value equal to the current mark, or one that is blank or only whitespace, is
                // ignored, and no undo point is recorded.
                if (mark != value && value.Trim() != string.Empty)
                {
                    // This node cannot match itself here because mark != value. On a clash the
                    // mark stays as it was and no undo point is recorded.
                    if (ProjectRef.Nodes.Record.Exists((Node np) => np.mark == value))
                    {
                        MessageBox.Show("Mark cannot be duplicate!");
                        return;
                    }

                    // Sewer endpoints are compared against the old mark, so this renaming must run
                    // before the mark is assigned; otherwise sewers would keep pointing at a mark
                    // that no node has.
                    for (int i = 0; i < ProjectRef.Sewers.Count; i++)
                    {
                        Sewer s = ProjectRef.Sewers.Record[i];
                        if (s.FromNode == mark)
                        {
                            s.UpdateFromNode(value);
                        }

                        if (s.ToNode == mark)
                        {
                            s.UpdateToNode(value);
                        }
                    }

                    mark = value;
                    ProjectRef?.SetUndoPoint("Update node mark");
                }
            }
        }

        public bool UserDefinedGL
        {
            get => userDefinedGL;
            set
            {
                // The flag is stored first because the branch below reads it. Clearing it in MiTS
                // mode re-derives the level from platforms at the current position, or sets 0 when
                // the lookup fails; setting it keeps the present level.
                userDefinedGL = value;

                if (Project.IsMiTS && !userDefinedGL)
                {
                    if (ProjectRef != null && Project.GetHeightFromPlatforms(ProjectRef, Position, out double height))
                    {
                        groundLevel = height;
                    }
                    else
                    {
                        groundLevel = 0;
                    }
                }

                ProjectRef?.SetUndoPoint("Update user defined ground level");
            }
        }

        public double GroundLevel
        {
            get => groundLevel;
            set
            {
                // Stored to three decimals; for example, 12.34567 becomes 12.346.
                groundLevel = Math.Round(value, 3);
                ProjectRef?.SetUndoPoint("Update ground level");
            }
        }

        public PointD Position
        {
            // Returns a fresh PointD on each call, so changing the returned X or Y does not move
            // the node; assign Position instead.
            get => new PointD() { X = PosX, Y = PosY };

            set
            {
                // The new coordinates are applied before the crossing test because that test
                // checks the current layout. On a crossing the old coordinates are restored and
                // nothing else changes.
                double orgX = PosX;
                double orgY = PosY;
                PosX = value.X;
                PosY = value.Y;

                if (ProjectRef.Sewers.IsSewerCrossingEachOther())
                {
                    MessageBox.Show("The node position can't be changed because the sewers will crosing with each other.");
                    PosX = orgX;
                    PosY = orgY;
                    return;
                }

                List<Sewer> ss = ProjectRef.Sewers.Record.FindAll((Sewer s) => s.FromNode == mark || s.ToNode == mark);

                // Without a user-defined level in MiTS mode, the level follows the platforms at
                // the new position, or becomes 0 when no height is found.
                if (Project.IsMiTS && !userDefinedGL)
                {
                    if (Project.GetHeightFromPlatforms(ProjectRef, value, out double height))
                    {
                        groundLevel = height;
                    }
                    else
                    {
                        groundLevel = 0;
                    }
                }

                ProjectRef?.SetUndoPoint("Update Location");
            }
        }

        public double PosX { get; private set; }

        public double PosY { get; private set; }

        public Project ProjectRef { get; }

        #endregion Non-Input

        #region Serialize

        /// <summary>
        /// Version 8 layout: version, mark, ground level, X, Y, user-defined flag, depth below
        /// invert. Deserialize8 reads the same order, so changing it needs a new version and a
        /// matching reader.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 8;

            writer.Write(version);
            writer.Write(mark);
            writer.Write(groundLevel);
            writer.Write(PosX);
            writer.Write(PosY);
            writer.Write(userDefinedGL);
            writer.Write(DepthBelowInvert);
        }

        public void Deserialize(BinaryReader reader)
        {
            // An unrecognised version reads nothing beyond this number and leaves all fields
            // unchanged.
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
            }
        }

        #region Old version deserializers

        /// <summary>
        /// Filled only by the version 1 to 6 readers and never written by Serialize, so these
        /// values do not survive a save.
        /// </summary>
        public double ILLegacy { get; set; }
        public bool IterateILLegacy { get; set; }

        /// <summary>
        /// Version 1 layout. The unnamed reads discard values that are no longer kept but must
        /// still be consumed to advance the stream. The premise records are read and thrown away
        /// for the same reason.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            mark = reader.ReadString();
            reader.ReadBoolean();
            ILLegacy = reader.ReadDouble();
            reader.ReadDouble();
            groundLevel = reader.ReadDouble();

            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                PEInput input = new PEInput(ProjectRef);
                input.Deserialize(reader);
            }

            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
        }

        /// <summary>
        /// Same as version 1 without the leading boolean.
        /// </summary>
        private void Deserialize2(BinaryReader reader)
        {
            mark = reader.ReadString();
            ILLegacy = reader.ReadDouble();
            reader.ReadDouble();
            groundLevel = reader.ReadDouble();

            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                PEInput input = new PEInput(ProjectRef);
                input.Deserialize(reader);
            }

            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
        }

        /// <summary>
        /// Drops the discarded double and the premise list.
        /// </summary>
        private void Deserialize3(BinaryReader reader)
        {
            mark = reader.ReadString();
            ILLegacy = reader.ReadDouble();
            groundLevel = reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
        }

        /// <summary>
        /// Adds a discarded double after the ground level.
        /// </summary>
        private void Deserialize4(BinaryReader reader)
        {
            mark = reader.ReadString();
            ILLegacy = reader.ReadDouble();
            groundLevel = reader.ReadDouble();
            reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
        }

        /// <summary>
        /// Adds IterateILLegacy after ILLegacy.
        /// </summary>
        private void Deserialize5(BinaryReader reader)
        {
            mark = reader.ReadString();
            ILLegacy = reader.ReadDouble();
            IterateILLegacy = reader.ReadBoolean();
            groundLevel = reader.ReadDouble();
            reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
        }

        /// <summary>
        /// Appends the user-defined ground level flag.
        /// </summary>
        private void Deserialize6(BinaryReader reader)
        {
            mark = reader.ReadString();
            ILLegacy = reader.ReadDouble();
            IterateILLegacy = reader.ReadBoolean();
            groundLevel = reader.ReadDouble();
            reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
            userDefinedGL = reader.ReadBoolean();
        }

        /// <summary>
        /// The current layout: version 7 followed by DepthBelowInvert.
        /// </summary>
        private void Deserialize8(BinaryReader reader)
        {
            Deserialize7(reader);
            DepthBelowInvert = reader.ReadDouble();
        }

        #endregion Old version deserializers

        /// <summary>
        /// Matches the first five values that Serialize writes after the version. Like the other
        /// readers, it assigns fields directly and skips the setters' checks, sewer renaming and
        /// undo points.
        /// </summary>
        private void Deserialize7(BinaryReader reader)
        {
            mark = reader.ReadString();
            groundLevel = reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
            userDefinedGL = reader.ReadBoolean();
        }

        #endregion Serialize
    }

    public class Nodes : IMESSerialize
    {
        private readonly Project proj;

        public Nodes(Project proj)
        {
            this.proj = proj;
            Record = new List<Node>();
        }

        /// <summary>
        /// Node.Mark reads this list for its duplicate check.
        /// </summary>
        public List<Node> Record { get; set; }

        public int Count => Record.Count;

        public void Clear()
        {
            Record.Clear();
        }

        /// <summary>
        /// Passes false, so in MiTS mode the given level is replaced whenever the platform lookup
        /// succeeds.
        /// </summary>
        public Node Add(PointD pt, double groundLevel)
        {
            return Add(pt, groundLevel, false);
        }

        public Node Add(PointD pt, double groundLevel, bool userDefinedGL)
        {
            // A node strictly closer than MinNodeSpacing * 1000 rejects the point; for example, a
            // spacing of 0.5 rejects anything within 500 units. On rejection a message is shown
            // and null is returned without adding anything, so callers must handle null.
            foreach (Node np in proj.Nodes.Record)
            {
                PointD nPos = np.Position;
                if (nPos.Distance(pt) < proj.Parameter.SewNetInputLimit.MinNodeSpacing * 1000)
                {
                    MessageBox.Show("Node is too near to node " + np.Mark);
                    return null;
                }
            }

            // Unlike the Node setters, a failed lookup keeps the passed level instead of setting
            // 0.
            if (Project.IsMiTS && !userDefinedGL && Project.GetHeightFromPlatforms(proj, pt, out double height))
            {
                groundLevel = height;
            }

            // The first sewer whose line passes within 1.0 of the point is chosen, and only that
            // one sewer is split.
            Sewer breakSewer = null;
            double tolerance = 1.0;
            foreach (Sewer s in proj.Sewers.Record)
            {
                if (s.Line.IsPointOnLine(pt, tolerance))
                {
                    breakSewer = s;
                    break;
                }
            }

            // The new mark is generated from the marks already in Record.
            string newMark = Mark.GenerateNew(Record.Select(np => np.Mark).ToList());

            Node node = new Node(proj, newMark, groundLevel, userDefinedGL, pt.X, pt.Y);

            // The node is in Record before the sewer is split at it.
            Record.Add(node);
            breakSewer?.BreakAt(node, tolerance);

            // A single undo point covers both the new node and any sewer split.
            proj.SetUndoPoint("Add Node");

            return node;
        }

        /// <summary>
        /// Sewers attached by mark are removed first. There is no membership check, so an undo
        /// point is recorded even when the node is not in Record.
        /// </summary>
        public void Remove(Node node)
        {
            string mark = node.Mark;
            proj.Sewers.Record.RemoveAll((Sewer s) => s.FromNode == mark || s.ToNode == mark);
            Record.Remove(node);
            proj.SetUndoPoint("Delete Node");
        }

        /// <summary>
        /// Nodes not in Record are skipped. A single undo point covers the whole batch and is
        /// recorded only if something was removed.
        /// </summary>
        public void Remove(List<Node> ns)
        {
            bool removed = false;
            for (int i = ns.Count - 1; i >= 0; i--)
            {
                if (Record.Contains(ns[i]))
                {
                    string mark = ns[i].Mark;
                    proj.Sewers.Record.RemoveAll((Sewer s) => s.FromNode == mark || s.ToNode == mark);
                    Record.Remove(ns[i]);
                    removed = true;
                }
            }

            if (removed && proj != null)
            {
                proj.SetUndoPoint("Delete nodes");
            }
        }

        #region Serialize

        /// <summary>
        /// Version 1 layout: version, count, then each node's own versioned block.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;

            writer.Write(version);
            writer.Write(Record.Count);

            foreach (Node node in Record)
            {
                node.Serialize(writer);
            }
        }

        /// <summary>
        /// Any version other than 1 is ignored and Record is left unchanged.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            if (version == 1)
            {
                Deserialize1(reader);
            }
        }

        /// <summary>
        /// Record is cleared and rebuilt. Nodes are added as read, so spacing and duplicate marks
        /// are not checked.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            int count = reader.ReadInt32();

            Record.Clear();
            for (int i = 0; i < count; i++)
            {
                Node node = new Node(proj);
                node.Deserialize(reader);
                Record.Add(node);
            }
        }

        #endregion Serialize
    }

    public class PEInput : IMESSerialize
    {
        private Project proj;

        public PEInput(Project proj)
        {
            this.proj = proj;
            TypeOfPremise = "Residential";
            Unit = 0;
        }

        public void SetProjRef(Project proj)
        {
            this.proj = proj;
        }

        public string TypeOfPremise { get; set; }

        public double Unit { get; set; }

        /// <summary>
        /// Looks up TypeOfPremise by exact string match in the project's recommended list and uses
        /// the first match. It returns 0 when there is no project or no match; for example, Unit 10
        /// with PerUnit 4.5 gives a TotalPE of 45, and an unknown type gives 0.
        /// </summary>
        public double PerUnit
        {
            get
            {
                if (proj != null)
                {
                    var matched = proj.Parameter.SewNetRecommendedPEs.RecommendedPEList.Find((pe) => pe.TypeOfPremise == TypeOfPremise);

                    if (matched != null)
                    {
                        return matched.PerUnit;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Uses the same lookup as PerUnit but returns the Description, or an empty string when
        /// nothing matches.
        /// </summary>
        public string RecommendedPE
        {
            get
            {
                if (proj != null)
                {
                    var matched = proj.Parameter.SewNetRecommendedPEs.RecommendedPEList.Find((pe) => pe.TypeOfPremise == TypeOfPremise);
                    if (matched != null)
                    {
                        return matched.Description;
                    }
                }

                return string.Empty;
            }
        }

        public double TotalPE => PerUnit * Unit;

        #region Serialize

        /// <summary>
        /// Version 2 writes Unit as a double; version 1 files stored it as an int, which
        /// Deserialize1 converts on read.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 2;

            writer.Write(version);
            writer.Write(TypeOfPremise);
            writer.Write(Unit);
        }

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
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            TypeOfPremise = reader.ReadString();
            Unit = reader.ReadInt32();
        }

        private void Deserialize2(BinaryReader reader)
        {
            TypeOfPremise = reader.ReadString();
            Unit = reader.ReadDouble();
        }

        #endregion Serialize
    }
}
