/*
 * Pairs a node input with its computed output, a residue pressure and a pass flag. The output goes
 * through LegacySerialization, while the input uses the regular serializer.
 */
extern alias Engine;

using System;
using DALSARIO.LoopWin.Data.Entities;
using Engine::DALSARIO.LoopWin.Data;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;

namespace DALSARIO.LoopWin.Data
{
    public class NodeResult : IMESSerializable
    {
        public INode Input { get; private set; }
        public NodeOutput Output { get; private set; }

        /// <summary>
        /// Mpa
        /// </summary>
        public double ResiduePressure { get; set; }

        /// <summary>
        /// Starts true, so results read from version 1 or 2 data, which hold no flag, count as
        /// passing.
        /// </summary>
        public bool IsResiduePressureOK { get; set; } = true;

        public NodeResult()
        {
            this.Output = new NodeOutput();
        }

        public NodeResult(INode input, NodeOutput output)
        {
            this.Input = input;
            this.Output = output;
        }

        #region IMESSerializable Members

        uint IMESSerializable.Version => 3;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.Input);
            LegacySerialization.Write(writer, this.Output);
            writer.Write(ResiduePressure);
            writer.Write(IsResiduePressureOK);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            this.Input = reader.ReadObject<INode>();
            this.Output = LegacySerialization.Read<NodeOutput>(reader);
            // Reads stop where older streams end: version 1 holds only input and output, which
            // leaves ResiduePressure at 0, and version 2 adds the pressure.
            if (version == 1) return;
			this.ResiduePressure = reader.ReadDouble();
			if (version == 2) return;
			IsResiduePressureOK = reader.ReadBoolean();
        }

        #endregion
    }
}
