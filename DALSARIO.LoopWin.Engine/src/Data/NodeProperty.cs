/*
 * Holds one network node's hydraulic and geometric inputs and keeps the owning project consistent
 * when they change. Property setters validate input and, when a value is rejected, show a message
 * box and return without changing it. They push mark, ground-level and position changes into the
 * project's pipes and accessories, and record an undo point through ProjectRef when one is set.
 * Constructors and deserialization write the backing fields directly, so those values skip
 * validation and undo. Serialize always writes layout 10, while Deserialize accepts layouts 1
 * through 10 and fills only the fields each layout carries.
 */
using DALSARIO.Geometry;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Utilities.Interface;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace DALSARIO.LoopWin.Data
{
    public class NodeProperty : IMESSerialize, IMESCopy<NodeProperty>, INode, global::DataSharing.INodeProperty
    {
        private string mark;
        private double fix;
        private double waterDemand;
        private double groundLevel;
        private double tankWaterLevel;

        /// <summary>
        /// Internal, so code elsewhere in the assembly can change it directly without the demand
        /// reset and undo point that the IsFixHead setter adds.
        /// </summary>
        internal bool isFixHead;

        private double nodeHead;
        /// <summary>
        /// Public field that holds the raw flag; the Hydrant property masks it for fixed-head
        /// nodes.
        /// </summary>
        public bool hydrant;

        private bool hasAdditionalNodeHead;
        private double additionalNodeHead;

        /// <summary>
        /// When false under MiTS, the ground level is refreshed from platform heights whenever the
        /// position or this flag changes.
        /// </summary>
        private bool userDefinedGL;

        public string Mark
        {
            get
            {
                return mark;
            }
            set
            {
                // An unchanged or whitespace-only value is ignored. Without a project the mark is
                // assigned with no further checks; with a project, a mark already used by a node
                // is refused with a message.
                if (mark != value && value.Trim() != string.Empty)
                {
                    if(ProjectRef == null)
                    {
                        mark = value;
                        return;
                    }
                    if(ProjectRef.Nodes.Record.Exists(np => np.mark == value))
                    {
                        MessageBox.Show("Mark cannot be duplicate!");
                        return;
                    }
                    // Pipe ends are renamed while the old mark is still in the field, because the
                    // matching uses it. If the field were assigned first, no pipe would match and
                    // pipes would keep a mark that no node has.
                    if (ProjectRef.IsGraphicalInput)
                    {
                        for (int i = 0; i < ProjectRef.Pipes.Count; i++)
                        {
                            if (ProjectRef.Pipes.Record[i].FromNode == mark)
                                ProjectRef.Pipes.Record[i].UpdateFromNode(value);
                            if (ProjectRef.Pipes.Record[i].ToNode == mark)
                                ProjectRef.Pipes.Record[i].UpdateToNode(value);
                        }
                    }
                    mark = value;
                    ProjectRef?.SetUndoPoint("Update node mark");
                }
            }
        }

        public double Fix
        {
            get
            {
                return fix;
            }
            set
            {
                fix = value;
                ProjectRef?.SetUndoPoint("Update fix");
            }
        }

        public double WaterDemand
        {
            get
            {
                return waterDemand;
            }
            set
            {
                // Zero and negative values are accepted. For example, -5 is stored, while 3 shows
                // an error and keeps the previous demand with no undo point.
                if(value> 0)
                {
                    MessageBox.Show("Water demand cannot be positive because the water is flowing out from the piping system.", 
                        "Invalid Validation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                waterDemand = value;
                ProjectRef?.SetUndoPoint("Update water demand");
            }
        }

        public bool UserDefinedGL
        {
            get
            {
                return userDefinedGL;
            }
            set
            {
                userDefinedGL = value;
                // When the ground level stops being user defined under MiTS, it is refilled from
                // platform heights, or set to 0 when no height is found or there is no project.
                // Assigning through GroundLevel also updates pipe invert levels and adds that
                // setter's own undo point before this one.
                if (Project.IsMiTS && !userDefinedGL)
                {
                    //get the height from platform
                    if (ProjectRef != null && Project.GetHeightFromPlatforms(ProjectRef, Position, out double z))
                    {
                        GroundLevel = z;
                    }
                    else
                    {
                        GroundLevel = 0;
                    }
                }
                ProjectRef?.SetUndoPoint("Update user defined ground level");
            }
        }

        public double GroundLevel
        {
            get
            {
                return groundLevel;
            }
            set
            {
                groundLevel = value;
                // Every ground level change pushes a new invert level to each connected pipe end.
                UpdateInvertLevel();
                ProjectRef?.SetUndoPoint("Update ground level");
            }
        }

        /// <summary>
        /// Sets each pipe end attached to this node to the ground level minus the project's invert
        /// depth; a ground level of 100 with a depth of 1.2 gives 98.8. A pipe with this node at
        /// both ends gets both levels. Without a project, pipes or parameters it does nothing.
        /// </summary>
        private void UpdateInvertLevel()
        {
            if (ProjectRef == null || ProjectRef.Pipes == null || ProjectRef.Parameter == null)
                return;
            foreach (var pipe in ProjectRef.Pipes.Record)
            {
                if(pipe.FromNodeProperty == this)
                {
                    pipe.StartInvertLevel = groundLevel - ProjectRef.Parameter.LoopWinDetailLayers.InvertLevelDepth;
                }
                if(pipe.ToNodeProperty == this)
                {
                    pipe.EndInvertLevel = groundLevel - ProjectRef.Parameter.LoopWinDetailLayers.InvertLevelDepth;
                }
            }
        }

        public double TankWaterLevel
        {
            get
            {
                return tankWaterLevel;
            }
            set
            {
                // Rounded to three decimals, so 1.23456 is stored as 1.235.
                tankWaterLevel = System.Math.Round(value, 3);
                ProjectRef?.SetUndoPoint("Update tank water level");
            }
        }

        public double HigherSupplyLevel
        {
            get 
            {
                // Computed from other fields: a fixed-head node reports its ground level, and any
                // other node reports ground level plus tank water level. With 10 and 2.5 this
                // gives 10 or 12.5 respectively.
                if (isFixHead)
                {
                    return groundLevel;
                }
                else
                {
                    return  groundLevel + tankWaterLevel;
                }
            }
            set
            {

            }
        }


        public bool IsFixHead
        { 
            get
            {
                return isFixHead;
            }
            set
            {
                // Turning fixed head on sets the demand field to 0 directly, bypassing the
                // WaterDemand check and its undo point, and clears the building counts; turning it
                // off restores neither. Without a project only the flag changes and no undo point
                // is set.
                isFixHead = value;
                if (ProjectRef != null)
                {
                    if (value)
                    {
                        //water demand is set 0, and related input is [set to] no building input
                        waterDemand = 0;
                        ResetWaterDemandInputs();
                    }
                    ProjectRef.SetUndoPoint("Update fix head");
                }
            }
        }

        public double NodeHead
        {
            get
            {
                return nodeHead;
            }
            set
            {
                // Rounded to three decimals, like the tank water level.
                nodeHead = System.Math.Round(value, 3);
                ProjectRef?.SetUndoPoint("Update node head");
            }
        }

        public bool HasAdditionalNodeHead
        {
            get
            {
                return hasAdditionalNodeHead;
            }
            set
            {
                hasAdditionalNodeHead = value;
                ProjectRef?.SetUndoPoint("Update additional node head");
            }
        }

        public double AdditionalNodeHead
        {
            get
            {
                return additionalNodeHead;
            }
            set
            {
                additionalNodeHead = System.Math.Round(value, 3);
                ProjectRef?.SetUndoPoint("Update additional node head");
            }
        }

        public bool Hydrant
        {
            get
            {
                // A fixed-head node always reads as non-hydrant, whatever the stored flag. The
                // flag itself is kept, so clearing fixed head brings its earlier value back.
                if (IsFixHead)
                {
                    return false;
                }
                return hydrant;
            }
            set
            {
                hydrant = value;
                ProjectRef?.SetUndoPoint("Update hydrant");
            }
        }

        public PointD Position
        {
            get
            {
                // A new point is built on each read, so changing the returned point does not move
                // the node; assign Position to move it.
                return new PointD() { X = PosX, Y = PosY };
            }
            set
            {
                //store the original value in case the new value is not succssfull
                double posX = PosX;
                double posY = PosY;
                // The new coordinates are in place while the pipe tests below run, and every
                // rejection path restores the saved pair before returning.
                PosX = value.X;
                PosY = value.Y;

                List<PipeProperty> pipes = ProjectRef.Pipes.Record.FindAll(p => p.FromNode == mark || p.ToNode == mark);
                // Any connected pipe that would cross itself cancels the move.
                for (int i = 0; i < pipes.Count; i++)
                {
                    if (pipes[i].IsPipeSelfCrossing())
                    {
                        MessageBox.Show("The node position can't be changed because some pipes will be self crosing.");
                        PosX = posX;
                        PosY = posY;
                        return;
                    }
                }
                //this part should be done before updating the Ground Level
                List<PipeProperty> pps = ProjectRef.Pipes.Record.FindAll(p => p.FromNode == mark || p.ToNode == mark);
                // Lengths are compared against the limits multiplied by 1000. With a minimum of 2
                // and a maximum of 500, a connected pipe shorter than 2000 or longer than 500000
                // cancels the move, and the message states the limit in m.
                double minLength = ProjectRef.Parameter.LoopWinInputLimit.MinPipeLength;
                double maxLength = ProjectRef.Parameter.LoopWinInputLimit.MaxPipeLength;
                bool accFound = false;
                for (int i = 0; i < pps.Count; i++)
                {
                    var pipe = pps[i];
                    if (pipe.Length < minLength * 1000)
                    {
                        MessageBox.Show("The node position can't be changed because the pipe will be shorter than " + minLength.ToString("0") + "m.");
                        PosX = posX;
                        PosY = posY;
                        return;
                    }
                    if (pipe.Length > maxLength * 1000)
                    {
                        MessageBox.Show("The node position can't be changed because the pipe will be longer than " + maxLength.ToString("0") + "m.");
                        PosX = posX;
                        PosY = posY;
                        return;
                    }
                    // Accessories whose offset would lie beyond the end of their now shorter pipe
                    // are only flagged here; nothing is removed until the user confirms.
                    if(ProjectRef.Accessories.Record.FindAll(acc => acc.PipeMark == pipe.Mark && acc.Offset > pipe.Length).Count > 0)
                    {
                        accFound = true;
                    }
                }
                if (accFound)
                {
                    DialogResult response = MessageBox.Show("Some accessories might be affected, are you sure to continue?", "Accessories", 
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if(response == DialogResult.OK)
                    {
                        // After OK, every flagged accessory on each connected pipe is removed;
                        // Cancel restores the old position instead.
                        List<Accessory> affected = new List<Accessory>();
                        for (int i = 0; i < pps.Count; i++)
                        {
                            var pipe = pps[i];
                            affected.AddRange(ProjectRef.Accessories.Record.FindAll(acc => acc.PipeMark == pipe.Mark && acc.Offset > pipe.Length));
                        }
                        for (int i = affected.Count - 1; i >= 0; i--)
                        {
                            ProjectRef.Accessories.Record.Remove(affected[i]);
                        }
                    }
                    else
                    {
                        PosX = posX;
                        PosY = posY;
                        return;
                    }
                }
                // The ground level is written to the field rather than the property, so no invert
                // level update or extra undo point happens here. Only when it is not user defined
                // under MiTS is it replaced by the platform height, or by 0 when none is found.
                if (Project.IsMiTS && !userDefinedGL)
                {
                    //get the height from platform
                    if (Project.GetHeightFromPlatforms(ProjectRef, value, out double z))
                    {
                        groundLevel = z;
                    }
                    else
                    {
                        groundLevel = 0;
                    }
                }
                // A single undo point covers the move and any accessory removal.
                ProjectRef?.SetUndoPoint("Update Location");
            }
        }

        /// <summary>
        /// Browsable(false) hides this and the following members from property grids.
        /// </summary>
        [Browsable(false)]
        public List<WaterDemandInput> WaterDemandInputs { get; set; }


        [Browsable(false)]
        public double PosX { get; set; }
        [Browsable(false)]
        public double PosY { get; set; }

        /// <summary>
        /// Set only by constructors. The parameterless constructor leaves it null, which the
        /// null-checking setters treat as having no project.
        /// </summary>
        [Browsable(false)]
        public Project ProjectRef { get; }

        /// <summary>
        /// Leaves mark and ProjectRef null and starts with no water demand inputs, unlike the
        /// project constructors, which seed one input.
        /// </summary>
        public NodeProperty()
        {
            WaterDemandInputs = new List<WaterDemandInput>();
        }

        /// <summary>
        /// Used before Deserialize: every value is zero or false, with one default water demand
        /// input that layouts from 3 upward replace.
        /// </summary>
        public NodeProperty(Project proj)
        {
            this.ProjectRef = proj;
            mark = "";
            fix = 0;
            waterDemand = 0;
            groundLevel = 0;
            tankWaterLevel = 0;
            isFixHead = false;
            nodeHead = 0;

            hasAdditionalNodeHead = false;
            additionalNodeHead = 0;

            hydrant = false;
            WaterDemandInputs = new List<WaterDemandInput>()
            { new WaterDemandInput(proj) };
            PosX = 0;
            PosY = 0;
            userDefinedGL = false;
        }

        /// <summary>
        /// The shorter constructors chain to the full one, turning additional head off at 0,
        /// hydrant off, and user-defined ground level off where it is not given.
        /// </summary>
        public NodeProperty(Project proj, string mark, double fix, double waterDemand, double groundLevel, double tankWaterLevel, bool isFixHead, double nodeHead, double PosX, double PosY) :
            this(proj, mark, fix, waterDemand, groundLevel, false, tankWaterLevel, isFixHead, nodeHead, false, 0, false, PosX, PosY)
        { }


        public NodeProperty(Project proj, string mark, double fix, double waterDemand, double groundLevel, bool userDefinedGL, double tankWaterLevel, bool isFixHead, double nodeHead, double PosX, double PosY) :
            this(proj, mark, fix, waterDemand, groundLevel, userDefinedGL, tankWaterLevel, isFixHead, nodeHead, false, 0, false, PosX, PosY)
        { }

        public NodeProperty(Project proj, string mark, double fix, double waterDemand, double groundLevel, bool userDefinedGL, double tankWaterLevel, bool isFixHead, double nodeHead, bool hasAdditionalNodeHead, double additionalNodeHead, double PosX, double PosY) :
            this(proj, mark, fix, waterDemand, groundLevel, userDefinedGL, tankWaterLevel, isFixHead, nodeHead, hasAdditionalNodeHead, additionalNodeHead, false, PosX, PosY)
        { }


        /// <summary>
        /// Writes the backing fields directly, so values bypass the setter checks (a positive
        /// demand is accepted here) and no undo point is taken.
        /// </summary>
        public NodeProperty(Project proj, string mark, double fix, double waterDemand, double groundLevel, bool userDefinedGL, double tankWaterLevel, bool isFixHead, double nodeHead, bool hasAdditionalNodeHead, double additionalNodeHead, bool hydrant, double PosX, double PosY)
        {
            this.ProjectRef = proj;
            this.mark = mark;
            this.fix = fix;
            this.waterDemand = waterDemand;
            this.groundLevel = groundLevel;
            this.tankWaterLevel = tankWaterLevel;
            this.isFixHead = isFixHead;
            this.nodeHead = nodeHead;

            this.hasAdditionalNodeHead = hasAdditionalNodeHead;
            this.additionalNodeHead = additionalNodeHead;


            this.hydrant = hydrant;
            WaterDemandInputs = new List<WaterDemandInput>()
            { new WaterDemandInput(proj) };
            this.PosX = PosX;
            this.PosY = PosY;
            this.userDefinedGL = userDefinedGL;
        }

        /// <summary>
        /// Reset water demand to 0, This is required when changing a node between no water demand and existing water demand
        /// </summary>
        public void ResetWaterDemandInputs()
        {
            // Only the building count of each input is zeroed; the inputs themselves stay in the
            // list.
            for (int i = 0; i < WaterDemandInputs.Count; i++)
            {
                WaterDemandInputs[i].NoOfBuilding = 0;
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            // Layout 10. The write order here must match Deserialize10 field by field, so any
            // change to it needs a new version number and a matching reader.
            int version = 10;
            writer.Write(version);
            writer.Write(mark);
            writer.Write(fix);
            writer.Write(waterDemand);
            writer.Write(groundLevel);
            writer.Write(tankWaterLevel);
            writer.Write(PosX);
            writer.Write(PosY);
            writer.Write(isFixHead);
            writer.Write(nodeHead);
            writer.Write(hydrant);
            writer.Write(WaterDemandInputs.Count);
            for (int i = 0; i < WaterDemandInputs.Count; i++)
            {
                WaterDemandInputs[i].Serialize(writer);
            }

            writer.Write(hasAdditionalNodeHead);
            writer.Write(additionalNodeHead);
            writer.Write(userDefinedGL);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // Each layout has its own reader; an unknown number reads nothing more and leaves the
            // fields as they were.
            switch (version)
            {
                case 1:
                    {
                        Deserialize1(reader);
                        break;
                    }
                case 2:
                    {
                        Deserialize2(reader);
                        break;
                    }
                case 3:
                    {
                        Deserialize3(reader);
                        break;
                    }
                case 4:
                    {
                        Deserialize4(reader);
                        break;
                    }
                case 5:
                    {
                        Deserialize5(reader);
                        break;
                    }
                case 6:
                    {
                        Deserialize6(reader);
                        break;
                    }
                case 7:
                    {
                        Deserialize7(reader);
                        break;
                    }
                case 8:
                    {
                        Deserialize8(reader);
                        break;
                    }
                case 9:
                    {
                        Deserialize9(reader);
                        break;
                    }
                case 10:
                    {
                        Deserialize10(reader);
                        break;
                    }
            }
            // Layouts up to 6 carry no stored invert level, so it is derived as ground level minus
            // the project invert depth, which requires ProjectRef to be set. For example, a ground
            // level of 50 with a depth of 1 gives 49.
            if(version <= 6)
            {
                InvertLevelLegacy = groundLevel - ProjectRef.Parameter.LoopWinDetailLayers.InvertLevelDepth;
            }
        }

        public double InvertLevelLegacy { get; set; }


        private void Deserialize1(BinaryReader reader)
        {
            mark = reader.ReadString();
            fix = reader.ReadDouble();
            waterDemand = reader.ReadDouble();
            groundLevel = reader.ReadDouble();
            // The fifth value is read and discarded, so the tank water level keeps its prior
            // value. This layout has no hydrant flag and no demand inputs.
            reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
            isFixHead = reader.ReadBoolean();
            nodeHead = reader.ReadDouble();
        }

        private void Deserialize2(BinaryReader reader)
        {
            mark = reader.ReadString();
            fix = reader.ReadDouble();
            waterDemand = reader.ReadDouble();
            groundLevel = reader.ReadDouble();
            tankWaterLevel = reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
            isFixHead = reader.ReadBoolean();
            nodeHead = reader.ReadDouble();
            hydrant = reader.ReadBoolean();
        }

        private void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
            // An extra integer comes before the input count and is skipped.
            reader.ReadInt32();
            WaterDemandInputs.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                WaterDemandInput waterDemandInput = new WaterDemandInput(this.ProjectRef);
                waterDemandInput.Deserialize(reader);
                WaterDemandInputs.Add(waterDemandInput);
            }
        }

        private void Deserialize4(BinaryReader reader)
        {
            mark = reader.ReadString();
            fix = reader.ReadDouble();
            waterDemand = reader.ReadDouble();
            groundLevel = reader.ReadDouble();
            tankWaterLevel = reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
            isFixHead = reader.ReadBoolean();
            nodeHead = reader.ReadDouble();
            hydrant = reader.ReadBoolean();
            WaterDemandInputs.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                WaterDemandInput waterDemandInput = new WaterDemandInput(this.ProjectRef);
                waterDemandInput.Deserialize(reader);
                WaterDemandInputs.Add(waterDemandInput);
            }
        }

        private void Deserialize5(BinaryReader reader)
        {
            mark = reader.ReadString();
            fix = reader.ReadDouble();
            waterDemand = reader.ReadDouble();
            groundLevel = reader.ReadDouble();
            tankWaterLevel = reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
            isFixHead = reader.ReadBoolean();
            nodeHead = reader.ReadDouble();
            hydrant = reader.ReadBoolean();
            WaterDemandInputs.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                WaterDemandInput waterDemandInput = new WaterDemandInput(this.ProjectRef);
                waterDemandInput.Deserialize(reader);
                WaterDemandInputs.Add(waterDemandInput);
            }

            // Layout 5 adds the additional node head pair after the demand inputs, and layout 6
            // then adds the user-defined ground level flag.
            hasAdditionalNodeHead = reader.ReadBoolean();
            additionalNodeHead = reader.ReadDouble();
        }

        private void Deserialize6(BinaryReader reader)
        {
            mark = reader.ReadString();
            fix = reader.ReadDouble();
            waterDemand = reader.ReadDouble();
            groundLevel = reader.ReadDouble();
            tankWaterLevel = reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
            isFixHead = reader.ReadBoolean();
            nodeHead = reader.ReadDouble();
            hydrant = reader.ReadBoolean();
            WaterDemandInputs.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                WaterDemandInput waterDemandInput = new WaterDemandInput(this.ProjectRef);
                waterDemandInput.Deserialize(reader);
                WaterDemandInputs.Add(waterDemandInput);
            }

            hasAdditionalNodeHead = reader.ReadBoolean();
            additionalNodeHead = reader.ReadDouble();
            userDefinedGL = reader.ReadBoolean();
        }

        private void Deserialize7(BinaryReader reader)
        {
            mark = reader.ReadString();
            fix = reader.ReadDouble();
            waterDemand = reader.ReadDouble();
            groundLevel = reader.ReadDouble();
            tankWaterLevel = reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
            isFixHead = reader.ReadBoolean();
            nodeHead = reader.ReadDouble();
            hydrant = reader.ReadBoolean();
            WaterDemandInputs.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                WaterDemandInput waterDemandInput = new WaterDemandInput(this.ProjectRef);
                waterDemandInput.Deserialize(reader);
                WaterDemandInputs.Add(waterDemandInput);
            }

            hasAdditionalNodeHead = reader.ReadBoolean();
            additionalNodeHead = reader.ReadDouble();
            userDefinedGL = reader.ReadBoolean();

            // Layouts 7 to 9 also store the invert level after the shared fields.
            InvertLevelLegacy = reader.ReadDouble();
        }

        private void Deserialize8(BinaryReader reader)
        {
            // Reads the same fields as layout 9, then one more ground level value. That value is
            // used only when it is nonzero and the stored ground level is 0; for example, 0 and
            // 45.2 give 45.2.
            Deserialize9(reader);
            double legacyGL = reader.ReadDouble();
            if(legacyGL != 0 && this.groundLevel == 0)
            {
                this.groundLevel = legacyGL;
            }
        }

        private void Deserialize9(BinaryReader reader)
        {
            mark = reader.ReadString();
            fix = reader.ReadDouble();
            waterDemand = reader.ReadDouble();
            groundLevel = reader.ReadDouble();
            tankWaterLevel = reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
            isFixHead = reader.ReadBoolean();
            nodeHead = reader.ReadDouble();
            hydrant = reader.ReadBoolean();
            WaterDemandInputs.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                WaterDemandInput waterDemandInput = new WaterDemandInput(this.ProjectRef);
                waterDemandInput.Deserialize(reader);
                WaterDemandInputs.Add(waterDemandInput);
            }

            hasAdditionalNodeHead = reader.ReadBoolean();
            additionalNodeHead = reader.ReadDouble();
            userDefinedGL = reader.ReadBoolean();

            InvertLevelLegacy = reader.ReadDouble();
        }

        /// <summary>
        /// The current layout is layouts 7 to 9 without the stored invert level, so
        /// InvertLevelLegacy keeps whatever value it already had.
        /// </summary>
        private void Deserialize10(BinaryReader reader)
        {
            mark = reader.ReadString();
            fix = reader.ReadDouble();
            waterDemand = reader.ReadDouble();
            groundLevel = reader.ReadDouble();
            tankWaterLevel = reader.ReadDouble();
            PosX = reader.ReadDouble();
            PosY = reader.ReadDouble();
            isFixHead = reader.ReadBoolean();
            nodeHead = reader.ReadDouble();
            hydrant = reader.ReadBoolean();
            WaterDemandInputs.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                WaterDemandInput waterDemandInput = new WaterDemandInput(this.ProjectRef);
                waterDemandInput.Deserialize(reader);
                WaterDemandInputs.Add(waterDemandInput);
            }

            hasAdditionalNodeHead = reader.ReadBoolean();
            additionalNodeHead = reader.ReadDouble();
            userDefinedGL = reader.ReadBoolean();
        }

        public void CopyTo(NodeProperty target)
        {
            // Both copy directions delegate to the shared Copy helper, with this node as source or
            // as target.
            DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(NodeProperty source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
