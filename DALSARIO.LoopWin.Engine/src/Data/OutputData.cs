/*
 * Holds analysis settings and results and writes each object to a binary stream behind its own
 * version number. GeneneralOutput and GeneralSetting carry run parameters, NodeOutput and the
 * NodeOutputs list carry per-node results, and NodePipeOutput pairs a node list with a pipe list.
 * NodePipeGroupOutput bundles average, peak and fire results with loops stored as lists of pipe
 * marks. Composite objects serialize their parts in a fixed order and deserialize them in the same
 * order into the instances they already hold. For that reason, each part's reader must consume
 * exactly what its writer produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Utilities.Interface;
using System.IO;
using DALSARIO.Utilities;


namespace DALSARIO.LoopWin.Data
{
    /// <summary>
    /// Run-level figures stored as version 5; any field the constructor does not set stays 0 unless
    /// it is read from the stream.
    /// </summary>
    public class GeneneralOutput : IMESSerialize
    {
        public string Title { set; get; }
        public int PipeCount { set; get; }
        public int NodeCount { set; get; }
        public double PeakFactor { set; get; }
        public double MaxHeadLossPerKm { set; get; }
        public double MaxUnBal { set; get; }
        public double FlowErrorTol { get; set; }
        public double MinResidualPressurePeak { get; set; }
        public double MinResidualPressureFire { get; set; }
        public double MaxResidualPressure { get; set; }
        public double FireFactor { get; set; }
        public double FireFlowWaterDemand { get; set; }
        public double LowVelocityLimit { get; set; }
        public double HighVelocityLimit { get; set; }

        public GeneneralOutput()
        {
            Title = "Default title for the analysis output";
            PipeCount = 1;
            NodeCount = 1;
            PeakFactor = 0;
            MaxHeadLossPerKm = 0;
            MaxUnBal = 0;
            // This default matters when reading version 3 or lower, which has no stored value for
            // this field.
            MaxResidualPressure = 30;
        }

        /// ===============================================================================
        ///   Ver.      DATE           DESCRIPTION
        ///   5         2013/03/22     + MinResidualPressureFire
        ///   4         2013/01/09     + MaxResidualPressure
        ///   3         2012/12/05     + FlowErrorTol
        ///   2         2012/11/22     
        ///   1         2012/02/27     
        /// ===============================================================================
        public void Serialize(BinaryWriter writer)
        {
            // The write order must match the deserialize5 chain: the six version 1 fields, the
            // five version 2 fields, then FlowErrorTol, MaxResidualPressure and
            // MinResidualPressureFire, one per later version.
            int version = 5;
            writer.Write(version);
            writer.Write(Title);
            writer.Write(PipeCount);
            writer.Write(NodeCount);
            writer.Write(PeakFactor);
            writer.Write(MaxHeadLossPerKm);
            writer.Write(MaxUnBal);

            writer.Write(MinResidualPressurePeak);
            writer.Write(FireFactor);
            writer.Write(FireFlowWaterDemand);
            writer.Write(LowVelocityLimit);
            writer.Write(HighVelocityLimit);

            writer.Write(FlowErrorTol);
            writer.Write(MaxResidualPressure);
            writer.Write(MinResidualPressureFire);
        }

        /// <summary>
        /// An unknown version number reads nothing and leaves all properties unchanged.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            switch (version)
            {
                case 1: Deserialize1(reader); break;
                case 2: deserialize2(reader); break;
                case 3: deserialize3(reader); break;
                case 4: deserialize4(reader); break;
                case 5: deserialize5(reader); break;
                default: break;
            }
        }
        /// <summary>
        /// Each deserializeN first runs the reader for N-1 and then reads only the fields its own
        /// version appended, so version 5 reads 14 values in the order Serialize wrote them.
        /// </summary>
        private void deserialize5(BinaryReader reader)
        {
            deserialize4(reader);
            MinResidualPressureFire = reader.ReadDouble();
        }
        private void deserialize4(BinaryReader reader)
        {
            deserialize3(reader);
            MaxResidualPressure = reader.ReadDouble();
        }
        private void deserialize3(BinaryReader reader)
        {
            deserialize2(reader);
            FlowErrorTol = reader.ReadDouble();
        }
        private void deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            MinResidualPressurePeak = reader.ReadDouble();
            FireFactor = reader.ReadDouble();
            FireFlowWaterDemand = reader.ReadDouble();
            LowVelocityLimit = reader.ReadDouble();
            HighVelocityLimit = reader.ReadDouble();
        }
        private void Deserialize1(BinaryReader reader)
        {
            Title = reader.ReadString();
            PipeCount = reader.ReadInt32();
            NodeCount = reader.ReadInt32();
            PeakFactor = reader.ReadDouble();
            MaxHeadLossPerKm = reader.ReadDouble();
            MaxUnBal = reader.ReadDouble();
        }
    }

    /// <summary>
    /// Project-wide settings whose setters all raise PropertyChanged, so listeners also see the
    /// changes made by SetDefault and Deserialize, not only direct edits.
    /// </summary>
    public class GeneralSetting : IMESSerialize, System.ComponentModel.INotifyPropertyChanged
    {
        private string title;
        private double peakFactor;
        private double maxHeadLossPerKm;
        private double maxUnbal;

        public string Title
        {
            set
            {
                title = value;
                NotifyChanged("Title");
            }
            get
            {
                return title;
            }
        }
        public double PeakFactor
        {
            set
            {
                peakFactor = value;
                NotifyChanged("PeakFactor");
            }
            get
            {
                return peakFactor;
            }
        }
        public double MaxHeadLossPerKm
        {
            set
            {
                maxHeadLossPerKm = value;
                NotifyChanged("MaxHeadLossPerKm");
            }
            get
            {
                return maxHeadLossPerKm;
            }
        }
        public double MaxUnbal
        {
            set
            {
                maxUnbal = value;
                NotifyChanged("MaxUnbal");
            }
            get
            {
                return maxUnbal;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when someone has subscribed; during the constructor's SetDefault
        /// no handler can be attached yet.
        /// </summary>
        private void NotifyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
        }

        public GeneralSetting()
        {
            SetDefault();
        }

        /// ===============================================================================
        ///   Ver.      DATE           DESCRIPTION
        ///   1         2012/10/09     
        /// ===============================================================================
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            writer.Write(Title);
            writer.Write(PeakFactor);
            writer.Write(MaxHeadLossPerKm);
            writer.Write(MaxUnbal);
        }
        /// <summary>
        /// An unknown version reads nothing and keeps the current values.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1: Deserialize1(reader); break;
                default: break;
            }
        }
        private void Deserialize1(BinaryReader reader)
        {
            Title = reader.ReadString();
            PeakFactor = reader.ReadDouble();
            MaxHeadLossPerKm = reader.ReadDouble();
            MaxUnbal = reader.ReadDouble();
        }
        public void SetDefault()
        {
            Title = "Enter the title of this project here";
            PeakFactor = 2.5;
            MaxHeadLossPerKm = 2.0;
            MaxUnbal = 0.002;
        }

    }

    /// <summary>
    /// Version 1 stores HeadLossPerKM, MKMPostFix and TotHeadLoss in that order; as a struct, each
    /// copy holds its own values.
    /// </summary>
    public struct HeadLoss : IMESSerialize
    {
        public double HeadLossPerKM;
        [Obsolete]
        public string MKMPostFix;
        public double TotHeadLoss;

        public HeadLoss(double headLossPerKM, double totHeadLoss, string mmPostFix)
        {
            HeadLossPerKM = headLossPerKM;
            MKMPostFix = mmPostFix;
            TotHeadLoss = totHeadLoss;
        }
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            writer.Write(HeadLossPerKM);
            writer.Write(MKMPostFix);
            writer.Write(TotHeadLoss);
        }
        public void Deserialize(BinaryReader reader)
        {
            // Only version 1 is read; any other number leaves the fields as they are.
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1: Deserialize1(reader); break;
            }
        }
        private void Deserialize1(BinaryReader reader)
        {
            HeadLossPerKM = reader.ReadDouble();
            MKMPostFix = reader.ReadString();
            TotHeadLoss = reader.ReadDouble();
        }
    }

    /// <summary>
    /// Exposes a NodeProperty through the node interfaces. Mark, GroundLevel and Position are taken
    /// once at construction, and every size, depth and thickness member reports 0.
    /// </summary>
    public class NodeDrawEntity : DALSARIO.NodeBranchCompute.Data.IGravityNode, DALSARIO.NodeBranchCompute.Data.INode
    {
        public NodeProperty Core { get; }

        public string Mark { get; set; }

        public double GroundLevel { get; set; }

        public double DepthBelowInvert { get { return 0; } }

        public double Thickness { get { return 0; } }

        public double FloorThickness { get { return 0; } }

        public double FixedSize { get { return 0; } }

        public double Size { get { return 0; } }

        public DALSARIO.Geometry.PointD Position { get; }

        public NodeDrawEntity(NodeProperty nodeProperty)
        {
            // Mark and GroundLevel are held in this object's own properties, so they can be set
            // here without touching Core.
            Core = nodeProperty;
            Mark = Core.Mark;
            GroundLevel = Core.GroundLevel;
            Position = Core.Position;
        }
    }

    /// <summary>
    /// Result for one node. It is written in the version 6 layout and can be read from layouts 1 to
    /// 6.
    /// </summary>
    public class NodeOutput : IMESSerialize
	{
        internal int Version
        {
            get
            {
                return 6;
            }
        }

        public string NodeNo { set; get; }
        public string NodePostFix { set; get; }
        public double Flow { set; get; }
        public double Elevation { set; get; }
        public double GroundLevel { set; get; }
		public double AvailableHead { set; get; }
        public double AdditionalHead { set; get; }
        /// <summary>
        /// The computed head plus the added head: an AvailableHead of 52.5 and an AdditionalHead of
        /// 2.5 give 55.0.
        /// </summary>
        public double RealAdditionalAvailableHead
        {
            get
            {
                return AvailableHead + AdditionalHead;
            }
        }

        public bool FixHead { set; get; }

        /// <summary>
        /// A fixed-head node returns NaN instead of a pressure; any other node is passed to the
        /// given calculator.
        /// </summary>
        public double GetResiduePressure(IResiduePressureCalculator method)
        {
            if (FixHead) return Double.NaN;
            return method.GetResiduePressure(this);
        }

		/// <summary>
		/// NodeNo and Elevation must match exactly, while Flow and AvailableHead only need to agree
		/// within 0.0001, so flows of 1.00005 and 1.0 count as equal. NodePostFix, GroundLevel,
		/// AdditionalHead and FixHead are not compared.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is NodeOutput))
			{
				return false;
			}
			NodeOutput o = (NodeOutput)obj;
			if (this.NodeNo != o.NodeNo)
			{
				return false;
			}
			if (Math.Abs(this.Flow - o.Flow) > 0.0001)
			{
				return false;
			}
			if (this.Elevation != o.Elevation)
			{
				return false;
			}
			if (Math.Abs(this.AvailableHead - o.AvailableHead) > 0.0001)
			{
				return false;
			}
			return true;
		}
		public override int GetHashCode()
		{
			// XORs the hashes of the same four fields that Equals compares.
			return this.NodeNo.GetHashCode()
				^ this.Flow.GetHashCode()
				^ this.Elevation.GetHashCode()
				^ this.AvailableHead.GetHashCode();
		}
        public NodeOutput()
        {
            NodeNo = "1";
            NodePostFix = "R";
            Flow = 0;
            Elevation = 0;
            AvailableHead = 0;
            FixHead = false;
        }

		public void Serialize(BinaryWriter writer)
		{
            // Version is fixed at 6, so the switch goes to SerializeVer6; the other writers
            // produce layouts 2 to 5, which Deserialize also accepts.
            writer.Write(this.Version);
            switch (Version)
            {
                case 2:
                    SerializeVer2(writer);
                    break;
                case 3:
                    SerializeVer3(writer);
                    break;
                case 4:
                    SerializeVer4(writer);
                    break;
                case 5:
                    SerializeVer5(writer);
                    break;
                case 6:
                    SerializeVer6(writer);
                    break;
                default:
                    SerializeVer2(writer);
                    break;
            }
		}

        /// <summary>
        /// Layouts 3 to 5 each write the previous layout and then append one field: AdditionalHead,
        /// then GroundLevel, then FixHead.
        /// </summary>
        private void SerializeVer5(BinaryWriter writer)
        {
            SerializeVer4(writer);
            writer.Write(FixHead);
        }

        private void SerializeVer4(BinaryWriter writer)
        {
            SerializeVer3(writer);
            writer.Write(GroundLevel);
        }

        private void SerializeVer3(BinaryWriter writer)
        {
            SerializeVer2(writer);
            writer.Write(AdditionalHead);
        }

        /// <summary>
        /// The version 6 layout omits AdditionalHead and the two padding doubles. After loading,
        /// ProjectOutput takes AdditionalHead again from the project's nodes.
        /// </summary>
        private void SerializeVer6(BinaryWriter writer)
        {
            writer.Write(NodeNo);
            writer.Write(NodePostFix);
            writer.Write(Flow);
            writer.Write(Elevation);
            writer.Write(AvailableHead);
            writer.Write(GroundLevel);
            writer.Write(FixHead);
        }

        private void SerializeVer2(BinaryWriter writer)
        {
            writer.Write(this.NodeNo);
            writer.Write(this.NodePostFix);
            writer.Write(this.Flow);
            writer.Write(this.Elevation);
            writer.Write(this.AvailableHead);
            // Two zero doubles fill the slots after AvailableHead in layout 2; deserialize2 reads
            // them back and discards them.
            double dummy = 0;
            double dummy2 = 0;
            writer.Write(dummy);
            writer.Write(dummy2);
        }

		/// <summary>
		/// An unknown version reads nothing. Fields a layout does not contain, such as
		/// AdditionalHead in layouts 1, 2 and 6, keep their current values.
		/// </summary>
		public void Deserialize(BinaryReader reader)
		{
			int version = reader.ReadInt32();
            switch (version)
            {
                case 1: Deserialize1(reader); break;
                case 2: deserialize2(reader); break;
                case 3: Deserialize3(reader); break;
                case 4: Deserialize4(reader); break;
                case 5: Deserialize5(reader); break;
                case 6: Deserialize6(reader); break;
                default: break;
            }
		}

        /// <summary>
        /// Reads back exactly the fields SerializeVer6 writes, in the same order.
        /// </summary>
        private void Deserialize6(BinaryReader reader)
        {
            NodeNo = reader.ReadString();
            NodePostFix = reader.ReadString();
            Flow = reader.ReadDouble();
            Elevation = reader.ReadDouble();
            AvailableHead = reader.ReadDouble();
            GroundLevel = reader.ReadDouble();
            FixHead = reader.ReadBoolean();
        }

        private void Deserialize5(BinaryReader reader)
        {
            Deserialize4(reader);
            FixHead = reader.ReadBoolean();
        }

        private void Deserialize4(BinaryReader reader)
        {
            Deserialize3(reader);
            GroundLevel = reader.ReadDouble();
        }

        private void Deserialize3(BinaryReader reader)
        {
            deserialize2(reader);
            AdditionalHead = reader.ReadDouble();
        }

        private void deserialize2(BinaryReader reader)
        {
            this.NodeNo = reader.ReadString();
            this.NodePostFix = reader.ReadString();
            this.Flow = reader.ReadDouble();
            this.Elevation = reader.ReadDouble();
            this.AvailableHead = reader.ReadDouble();
            double dummy = reader.ReadDouble();
            double dummy2 = reader.ReadDouble();
        }
        private void Deserialize1(BinaryReader reader)
        {
            this.NodeNo = reader.ReadString();
            this.NodePostFix = reader.ReadString();

            this.Flow = reader.ReadDouble();
            this.Elevation = reader.ReadDouble();
            this.AvailableHead = reader.ReadDouble();
            // Layout 1 has one trailing double after AvailableHead, which is read only to move
            // past it.
            double leftOver1 = reader.ReadDouble();
        }

        /// <summary>
        /// Strategy for turning a node's head into a residue pressure;
        /// NodeOutput.GetResiduePressure takes one per call.
        /// </summary>
        public interface IResiduePressureCalculator
        {
            double GetResiduePressure(NodeOutput from);
        }

        public class HSLResiduePressureCalculator : IResiduePressureCalculator
        {
            public double GetResiduePressure(NodeOutput from)
            {
                // Measures the head against Elevation: a head of 55.0 at an elevation of 40.0
                // gives 15.0.
                return from.RealAdditionalAvailableHead - from.Elevation;
            }
        }

        public class GLResiduePressureCalculator : IResiduePressureCalculator
        {
            public double GetResiduePressure(NodeOutput from)
            {
                // Measures the head against GroundLevel instead: a head of 55.0 at a ground level
                // of 41.0 gives 14.0.
                return from.RealAdditionalAvailableHead - from.GroundLevel;
            }
        }
    }


    /// <summary>
    /// Count-prefixed list of node results; each entry writes its own version header after the
    /// list's header and count.
    /// </summary>
    public class NodeOutputs : IMESSerialize
    {
		public List<NodeOutput> Nodes { set; get; }


		public NodeOutputs()
		{
			Nodes = new List<NodeOutput>();
		}

		public void Serialize(BinaryWriter writer)
		{
            int version = 1;
            writer.Write(version);

			writer.Write(Nodes.Count);
			foreach (NodeOutput nodeOutput in Nodes)
			{
				nodeOutput.Serialize(writer);
			}
		}
		public void Deserialize(BinaryReader reader)
		{
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1: Deserialize1(reader); break;
                default: break;
            }

		}
        private void Deserialize1(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            // The list is cleared first, so reading replaces it; the stored count decides how many
            // NodeOutput records are read.
            Nodes.Clear();
            for (int i = 0; i < count; i++)
            {
                NodeOutput nodeOutput = new NodeOutput();
                nodeOutput.Deserialize(reader);
                Nodes.Add(nodeOutput);
            }
        }

        public int Count
        {
            get
            {
                return Nodes.Count;
            }
        }

        public void Add(NodeOutput item)
        {
            Nodes.Add(item);
        }

        /// <summary>
        /// Read-only indexer over Nodes; an index out of range throws just as the List indexer
        /// does.
        /// </summary>
        public NodeOutput this[int index]
        {
            get { return Nodes[index]; }
        }
    }

    /// <summary>
    /// Groups the peak, fire and average node-and-pipe results with the loops, where each loop is a
    /// list of pipe mark strings.
    /// </summary>
    public class NodePipeGroupOutput:IMESSerialize
    {
        public NodePipeOutput PeakOutput { get; set; }
        public NodePipeOutput AverageOutput { get; set; }
        public NodePipeOutput FireOutput { get; set; }
        public List<List<string>> LoopList { get; set; }

		
        /// <summary>
        /// A default instance holds empty results and no loops, so Deserialize has objects to fill.
        /// </summary>
        public NodePipeGroupOutput()
            :this(new NodePipeOutput(),new NodePipeOutput(),new NodePipeOutput(), new List<List<string>>())
        {
        }
        /// <summary>
        /// The argument order is average, peak, fire, which differs from the order used in the
        /// stream.
        /// </summary>
        public NodePipeGroupOutput(NodePipeOutput average, NodePipeOutput peak, NodePipeOutput fire, List<List<string>> loopList)
        {
            AverageOutput = average;
            PeakOutput = peak;
            FireOutput = fire;
            LoopList = loopList;
        }

		internal int Version
		{
			get
			{
				return 2;
			}
		}

        /// <summary>
        /// Version 2 writes the full version 1 layout and then appends AverageOutput, so the stream
        /// order is peak, fire, loops, average.
        /// </summary>
        private void SerializeVer2(BinaryWriter writer)
        {
            SerializeVer1(writer);
            AverageOutput.Serialize(writer);
        }

        private void SerializeVer1(BinaryWriter writer)
        {
            PeakOutput.Serialize(writer);
            FireOutput.Serialize(writer);
            // Loops are written as a loop count, then for each loop its pipe count followed by
            // that many pipe mark strings.
            writer.Write(LoopList.Count);

            for (int l = 0; l < LoopList.Count; l++)
            {
                writer.Write(LoopList[l].Count);

                for (int pi = 0; pi < LoopList[l].Count; pi++)
                {
                    writer.Write(LoopList[l][pi]);
                }
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Version);

            // Version is fixed at 2; a number with no case throws SerializeVersionNotFound.
            switch (Version)
            {
                case 1:
                    SerializeVer1(writer);
                    break;
                case 2:
                    SerializeVer2(writer);
                    break;
                default:
                    throw new SerializeVersionNotFound(Version);

            }
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            DeserializeVer1(reader);
            AverageOutput.Deserialize(reader);
        }

        /// <summary>
        /// The peak and fire results are read into the objects already held, while LoopList is
        /// replaced by a newly built list.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            PeakOutput.Deserialize(reader);
            FireOutput.Deserialize(reader);

            LoopList = new List<List<string>>();
            int loopCount = reader.ReadInt32();


            for (int l = 0; l < loopCount; l++)
            {
                int pipeCount = reader.ReadInt32();

                List<string> loop = new List<string>();
                for (int pi = 0; pi < pipeCount; pi++)
                {
                    string pipeMark = reader.ReadString();
                    loop.Add(pipeMark);
                }
                LoopList.Add(loop);
            }
        }

        /// <summary>
        /// An unknown version throws SerializeVersionNotFound here instead of being skipped. A
        /// version 1 stream leaves AverageOutput as it was.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();

            switch (ver)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound(ver);

            }
        }
    }

    /// <summary>
    /// Pairs node results with pipe results; version 1 writes the nodes first and then the pipes,
    /// and reading follows that same order.
    /// </summary>
    public class NodePipeOutput:IMESSerialize
    {
		public NodeOutputs NodeOutputs {set; get;}
		public PipeOutputs PipeOutputs { set;get;}

		
		public NodePipeOutput()
			:this(new NodeOutputs(), new PipeOutputs())
		{
		}
		public NodePipeOutput(NodeOutputs nodeOutputs, PipeOutputs pipeOutputs)
		{
			this.NodeOutputs = nodeOutputs;
			this.PipeOutputs = pipeOutputs;
		}

        internal int Version
        {
            get
            {
                return 1;
            }
        }
		public void Serialize(BinaryWriter writer)
		{
            writer.Write(Version);
            if (Version == 1)
            {
                SerializeVer1(writer);
            }
            else
            {
                throw new SerializeVersionNotFound(Version);
            }

		}

        private void SerializeVer1(BinaryWriter binaryWriter)
        {
            NodeOutputs.Serialize(binaryWriter);
            PipeOutputs.Serialize(binaryWriter);
        }

		public void Deserialize(BinaryReader reader)
		{
			int ver = reader.ReadInt32();
            // Any version other than 1 throws SerializeVersionNotFound.
            if (ver == 1)
            {
                DeserializeVer1(reader);
            }
            else
            {
                throw new SerializeVersionNotFound(ver);
            }
		}

        private void DeserializeVer1(BinaryReader reader)
        {
            NodeOutputs.Deserialize(reader);
            PipeOutputs.Deserialize(reader);
        }
    }
}
