/*
 * A network node holding position, ground level, a name (Mark) and flow totals. Its analysis state
 * is replaced by whatever the current state returns on each warning, error or completion. Equality
 * and hashing use Mark alone, so nodes with the same Mark compare equal wherever they lie.
 * Serialization writes version 6 and reads versions 1 through 6. Fields that older layouts held
 * are read and discarded, and AnalysisState is set to Unknown where the stream carries none.
 */
using DALSARIO.Geometry;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.IO;

namespace DALSARIO.SewNet.SewNetEngine
{
    public class ManHole : IGravityNode, IManHole, IMESSerialize
    {
        /// <summary>
        /// Gets the state of the analysis progress.
        /// </summary>
        /// <value>The state of the analysis.</value>
        public AnalysisState AnalysisState { get; private set; }

        /// <summary>
        /// State changes are made by the current AnalysisState object, and the node keeps whatever
        /// state that call returns.
        /// </summary>
        public void AnalysisCompleted()
        {
            AnalysisState = AnalysisState.AnalysisCompleted();
        }

        public void AddWarning(WarningItem message)
        {
            AnalysisState = AnalysisState.AddWarning(message);
        }

        public void AddError(ErrorItem message)
        {
            AnalysisState = AnalysisState.AddError(message);
        }

        /// <summary>
        /// Serialize writes this number and then the matching layout. A new layout needs a new
        /// number, a serialize method and a case in Deserialize.
        /// </summary>
        public int Version { get { return 6; } }
		
		public ManHole() : this(""){}
		
        /// <summary>
        /// New nodes start as Unanalyzed; Position keeps its default until it is set.
        /// </summary>
        public ManHole(string mark)
        {
            Mark = mark;
            AnalysisState = new Unanalyzed();
        }

		/// <summary>
        /// Node's position
        /// </summary>
        public PointD Position { get; set; }
        public double GroundLevel { get; set; }

        /// <summary>
        /// Node's name
        /// </summary>
        public string Mark { get; set; }

        /// <summary>
        /// Cumulative population equivanlance of gravity sewers.
        /// </summary>
        public double CumulativePE { get; set; }
        /// <summary>
        /// Cululative modified PE of gravity sewers.
        /// </summary>
        [Obsolete]
        public double ModifiedPEOfGravitySewers { get; set; }
        public double PumpFlow { get; set; }


        /// <summary>
        /// Only Mark is compared. Two nodes with the same Mark are equal even if every other
        /// property differs, and GetHashCode agrees because it hashes Mark alone.
        /// </summary>
        public override bool Equals(object obj)
        {
            ManHole b = obj as ManHole;
            if (b == null) return false;
            if (Mark != b.Mark) return false;
            return true;
        }

        public override int GetHashCode()
        {
            return Mark.GetHashCode();
        }

        public double DepthBelowInvert { get; set; }
        public double Thickness { get; set; }
        public double FloorThickness { get; set; }
        public double FixedSize { get; set; }
        public double Size { get; set; }


        #region Serialization
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Version);
            Serialize6(writer);
        }

        /// <summary>
        /// Field order is Position, GroundLevel, CumulativePE, Mark, AnalysisState with its type,
        /// then PumpFlow, and Deserialize6 must read them back in this order. DepthBelowInvert,
        /// Thickness, FloorThickness, FixedSize, Size and ModifiedPEOfGravitySewers are not
        /// written, so they do not survive a round trip.
        /// </summary>
        private void Serialize6(BinaryWriter writer)
        {
            Position.Serialize(writer);
            writer.Write(GroundLevel);
            writer.Write(CumulativePE);
            writer.Write(Mark);
            SerializeHelper.SerializeWithType(AnalysisState, writer);
            writer.Write(PumpFlow);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Any version outside 1 to 6 throws SerializeVersionNotFound.
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    deserialize1(reader);
                    break;
                case 2:
                    deserialize2(reader);
                    break;
                case 3:
                    deserialize3(reader);
                    break;
                case 4:
                    deserialize4(reader);
                    break;
                case 5:
                    deserialize5(reader);
                    break;
                case 6:
                    Deserialize6(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        private void Deserialize6(BinaryReader reader)
        {
            var point = PointD.Empty;
            point.Deserialize(reader);

            Position = point;
            GroundLevel = reader.ReadDouble();
            CumulativePE = reader.ReadDouble();
            Mark = reader.ReadString();
            AnalysisState = SerializeHelper.DeserializeWithType<AnalysisState>(reader);
            PumpFlow = reader.ReadDouble();
        }

        /// <summary>
        /// Version 5 is the version 4 layout followed by PumpFlow.
        /// </summary>
        private void deserialize5(BinaryReader reader)
        {
            this.deserialize4(reader);
            PumpFlow = reader.ReadDouble();
        }

        /// <summary>
        /// Version 4 is the version 3 layout followed by a typed AnalysisState, which replaces the
        /// Unknown that deserialize3 sets.
        /// </summary>
        private void deserialize4(BinaryReader reader)
        {
            this.deserialize3(reader);
            AnalysisState = SerializeHelper.DeserializeWithType<AnalysisState>(reader);
        }

        /// <summary>
        /// Version 3 layout: point, ground level, one discarded double, cumulative PE, mark, one
        /// more discarded double. The discarded values must still be read so that later fields line
        /// up.
        /// </summary>
        private void deserialize3(BinaryReader reader)
        {
            var point = PointD.Empty;
            point.Deserialize(reader);

            Position = point;
            GroundLevel = reader.ReadDouble();
            reader.ReadDouble();
            CumulativePE = reader.ReadDouble();
            Mark = reader.ReadString();
            reader.ReadDouble();
            AnalysisState = new Unknown();
        }

        /// <summary>
        /// Version 2 has two discarded doubles between ground level and cumulative PE.
        /// </summary>
        private void deserialize2(BinaryReader reader)
        {
            var point = PointD.Empty;
            point.Deserialize(reader);

            Position = point;
            GroundLevel = reader.ReadDouble();
            reader.ReadDouble();
            reader.ReadDouble();
            CumulativePE = reader.ReadDouble();
            Mark = reader.ReadString();
            reader.ReadDouble();
            AnalysisState = new Unknown(); 
        }

        /// <summary>
        /// Version 1 skips a double, a boolean and another double before cumulative PE, and has
        /// nothing after Mark.
        /// </summary>
        private void deserialize1(BinaryReader reader)
        {
            PointD point = PointD.Empty;
            point.Deserialize(reader);

            this.Position = point;
            this.GroundLevel = reader.ReadDouble();
            reader.ReadDouble();
            reader.ReadBoolean();
            reader.ReadDouble();
            CumulativePE = reader.ReadDouble();
            Mark = reader.ReadString();
            AnalysisState = new Unknown();
        }
        #endregion
    }
}
