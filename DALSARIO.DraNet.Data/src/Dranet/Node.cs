/*
 * Represents one node of the drainage network: a mark, a ground level, a depth below invert and a
 * plan position. Its setters keep the project consistent. Renaming the mark rewrites the FromNode
 * and ToNode of connected drains. Moving the node is reverted if a connected drain would
 * self-cross or any drains would cross each other. In MiTS mode, a ground level not flagged as
 * user defined is taken from platform heights. Successful changes set an undo point on the owning
 * project. Convert builds an engine Sump with levels scaled by 1000, and serialization writes
 * version 6 while still reading versions 1 to 5.
 */
using DALSARIO.Dranet.DranetEngine;
using DALSARIO.Geometry;
using DALSARIO.Parameters.DraNet;
using DALSARIO.Utilities.Helper;
using DALSARIO.Utilities.Interface;
using System;
using System.IO;
using System.Windows.Forms;

namespace DALSARIO.Dranet.Data
{
    public class Node : IMESSerialize, global::DataSharing.INodeProperty
    {
        string mark;
        double groundLevel;
        double _depthBelowInvert;
        /// <summary>
        /// When false and Project.IsMiTS is set, the ground level is taken from the lowest platform
        /// height at the node position rather than from user input.
        /// </summary>
        bool userDefinedGL;

        /// <summary>
        /// Used before Deserialize. Every value starts at zero, empty or false and is then filled
        /// by the reader.
        /// </summary>
        public Node(Project proj)
        {
            ProjectRef = proj;
            mark = "";
            groundLevel = 0;
            _depthBelowInvert = 0;
            PosX = 0;
            PosY = 0;
            userDefinedGL = false;
        }

        /// <summary>
        /// Creates a node at the origin with zero levels and a ground level that is not user
        /// defined.
        /// </summary>
        public Node(Project proj, string mark) : this(proj, mark, 0, false, 0, 0, 0)
        {
        }

        public Node(Project proj, string mark, double groundLevel, bool userDefinedGL, double depthBelowInvert, double PosX, double PosY)
        {
            ProjectRef = proj;
            this.mark = mark;
            this.groundLevel = groundLevel;
            this._depthBelowInvert = depthBelowInvert;
            this.PosX = PosX;
            this.PosY = PosY;
            this.userDefinedGL = userDefinedGL;
        }

        /// <summary>
        /// A value equal to the current mark, or blank after trimming, is ignored. A value already
        /// used by another node is refused with a message box and nothing changes. Otherwise every
        /// drain starting or ending at the old mark is updated before the mark itself changes, so
        /// connected drains follow the rename.
        /// </summary>
        public string Mark
        {
            get { return mark; }
            set
            {
                if (mark != value && value.Trim() != string.Empty)
                {
                    if (ProjectRef.Nodes.Record.Exists(np => np.mark == value))
                    {
                        MessageBox.Show("Mark cannot be duplicate!");
                        return;
                    }
                    for (int i = 0; i < ProjectRef.Drains.Count; i++)
                    {
                        var d = ProjectRef.Drains.Record[i];
                        if (d.FromNode == mark)
                            d.UpdateFromNode(value);
                        if (d.ToNode == mark)
                            d.UpdateToNode(value);
                    }
                    mark = value;
                    ProjectRef?.SetUndoPoint("Update node mark");
                }
            }
        }


        /// <summary>
        /// Indicates the ground level is user defined.
        /// </summary>
        public bool UserDefinedGL
        {
            get { return userDefinedGL; }
            // Setting this to false in MiTS mode immediately replaces the ground level with the
            // lowest platform height at the node, or with 0 when no height is found. That level is
            // assigned directly and is not rounded like the GroundLevel setter.
            set
            {
                userDefinedGL = value;
                if (Project.IsMiTS && !userDefinedGL)
                {
                    double elev;
                    if (ProjectRef != null && Project.GetHeightFromPlatforms(ProjectRef, this.Position, out elev, Project.HeightPreference.Lowest))
                    {
                        groundLevel = elev;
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
            get { return groundLevel; }
            // Rounds to 3 decimal places, so 12.34567 is stored as 12.346.
            set { groundLevel = Math.Round(value, 3); ProjectRef?.SetUndoPoint("Update ground level"); }
        }

        public double DepthBelowInvert
        {
            get { return _depthBelowInvert; }
            set { _depthBelowInvert = Math.Round(value, 3); ProjectRef?.SetUndoPoint("Update drop level"); }
        }

        public PointD Position
        {
            // Builds a new PointD from PosX and PosY on each call, so changing the returned point
            // does not move the node.
            get { return new PointD() { X = this.PosX, Y = this.PosY }; }
            // The new coordinates are applied first so the crossing checks see the moved node. The
            // old coordinates are restored if any connected drain self-crosses or any two project
            // drains cross, and no undo point is set in that case.
            set
            {
                var tmpX = this.PosX;
                var tmpY = this.PosY;
                this.PosX = value.X;
                this.PosY = value.Y;
                var drains = ProjectRef.Drains.Record.FindAll(d => d.FromNode == mark || d.ToNode == mark);
                for (int i = 0; i < drains.Count; i++)
                {
                    if (drains[i].IsPipeSelfCrossing())
                    {
                        MessageBox.Show("The node position can't be changed because some drains will be self crosing.");
                        this.PosX = tmpX;
                        this.PosY = tmpY;
                        return;
                    }
                }
                if (ProjectRef.Drains.IsPipeCrossingEachOther())
                {
                    MessageBox.Show("The node position can't be changed because the drains will crosing with each other.");
                    this.PosX = tmpX;
                    this.PosY = tmpY;
                    return;
                }
                // The ground level is refreshed from platform heights only after the move is
                // accepted, falling back to 0 when no height is found.
                if (Project.IsMiTS && !userDefinedGL)
                {
                    double elev;
                    if(Project.GetHeightFromPlatforms(ProjectRef, value, out elev, Project.HeightPreference.Lowest))
                    {
                        groundLevel = elev;
                    }
                    else
                    {
                        groundLevel = 0;
                    }

                }
                ProjectRef?.SetUndoPoint("Update Location");
            }
        }

        /// <summary>
        /// The setter is private, so outside code moves the node through Position, where the
        /// crossing checks run.
        /// </summary>
        public double PosX { get; private set; }

        public double PosY { get; private set; }

        //this should not serialized because there will be circular reference
        public Project ProjectRef { get; }

        /// <summary>
        /// Returns a square centred on the node with half-width equal to half the node colour
        /// layer's TextHeight. An empty polygon is returned when the project or its parameters are
        /// missing.
        /// </summary>
        public PolygonD Profile
        {
            get
            {
                PolygonD poly = new PolygonD();
                if (ProjectRef == null || ProjectRef.Parameter == null) return poly;
                return this.GetRectBound(this.PosX, this.PosY, ProjectRef.Parameter.DraNetColorLayers[ColorLayerEnum.Node].TextHeight / 2);
            }
        }

        /// <summary>
        /// Get a rectangle bounding
        /// </summary>
        /// <param name="x">The x coordinate of the center of rectangle bound.</param>
        /// <param name="y">The Y coordinate of the center of rectangle bound.</param>
        /// <param name="nodeSize">The size of node.</param>
        /// <returns></returns>
        public PolygonD GetRectBound(double x, double y, double nodeSize)
        {
            // Corners run top-left, top-right, bottom-right, bottom-left, and nodeSize is the
            // half-width. For example, x=10, y=5, nodeSize=2 gives (8,7), (12,7), (12,3), (8,3).
            PolygonD poly = new PolygonD();
            PointD pt1 = new PointD(x - nodeSize, y + nodeSize);
            PointD pt2 = new PointD(x + nodeSize, y + nodeSize);
            PointD pt3 = new PointD(x + nodeSize, y - nodeSize);
            PointD pt4 = new PointD(x - nodeSize, y - nodeSize);

            poly.Add(pt1);
            poly.Add(pt2);
            poly.Add(pt3);
            poly.Add(pt4);

            return poly;
        }

        public Sump Convert()
        {
            // Both levels are multiplied by 1000, so a ground level of 12.5 becomes 12500 in the
            // Sump. The position is passed unscaled.
            return new Sump(mark) { GroundLevel = groundLevel * 1000, Position = Position, DepthBelowInvert = _depthBelowInvert * 1000 };
        }

        /// <summary>
        /// Writes the version 6 layout, and Deserialize6 must read the same fields in the same
        /// order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 6;
            writer.Write(version);
            writer.Write(mark);
            writer.Write(groundLevel);
            writer.Write(_depthBelowInvert);
            writer.Write(PosX);
            writer.Write(PosY);
            writer.Write(userDefinedGL);
        }

        /// <summary>
        /// An unknown version is skipped without reading any fields, unlike the collection loaders
        /// which throw. The node keeps the values it had before.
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
                default:
                    break;
            }
        }

        /// <summary>
        /// Filled only by formats 1 to 5. Version 6 does not store these values, so a node read
        /// from it keeps their defaults.
        /// </summary>
        public double ILLegacy { get; private set; }
        public bool ILIterate { get; private set; }

        /// <summary>
        /// Version 1 has no depth below invert or user-defined flag, so those keep their
        /// constructor values.
        /// </summary>
        void Deserialize1(BinaryReader reader)
        {
            mark = reader.ReadString();
            groundLevel = reader.ReadDouble();
            ILLegacy = reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
        }
        void Deserialize2(BinaryReader reader)
        {
            mark = reader.ReadString();
            groundLevel = reader.ReadDouble();
            ILLegacy = reader.ReadDouble();
            _depthBelowInvert = reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
        }
        /// <summary>
        /// Version 3 is the version 2 layout followed by ILIterate, whereas version 4 stores
        /// ILIterate before the depth.
        /// </summary>
        void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
            ILIterate = reader.ReadBoolean();
        }
        void Deserialize4(BinaryReader reader)
        {
            mark = reader.ReadString();
            groundLevel = reader.ReadDouble();
            ILLegacy = reader.ReadDouble();
            ILIterate = reader.ReadBoolean();
            _depthBelowInvert = reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
        }
        void Deserialize5(BinaryReader reader)
        {
            mark = reader.ReadString();
            groundLevel = reader.ReadDouble();
            ILLegacy = reader.ReadDouble();
            ILIterate = reader.ReadBoolean();
            _depthBelowInvert = reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
            userDefinedGL = reader.ReadBoolean();
        }
        /// <summary>
        /// Same as version 5 without ILLegacy and ILIterate.
        /// </summary>
        void Deserialize6(BinaryReader reader)
        {
            mark = reader.ReadString();
            groundLevel = reader.ReadDouble();
            _depthBelowInvert = reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
            userDefinedGL = reader.ReadBoolean();
        }
    }
}
