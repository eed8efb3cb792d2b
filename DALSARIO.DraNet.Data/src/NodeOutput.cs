/*
 * Holds one node's computed sump result, its constraint status and its input node. Equality and
 * hashing use the sump's Mark only, so NodeOutput works as a dictionary key, for example in the
 * branch analysis, and a separately loaded object with the same Mark counts as the same node.
 * Serialization writes the sump through the legacy serializer and then the status and the input
 * node.
 */
using DALSARIO.Dranet.DranetEngine;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.NodeBranchCompute;

namespace DALSARIO.DraNet.Data
{
    public class NodeOutput : IMESSerializable
    {
        private Sump _output;

        private NodeOutput()
        {
        }

        public NodeOutput(INode input, Sump output, ConstraintCheckEnum status)
        {
            _output = output;
            Status = status;
            Input = input;
        }

        public override bool Equals(object obj)
        {
            // The cast throws when obj is of another type, and reading Mark from a null obj throws
            // too.
            NodeOutput no = (NodeOutput) obj;
            return Mark == no.Mark;
        }

        /// <summary>
        /// Hashes the Mark so that hashing agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Mark.GetHashCode();
        }

        #region network parameters

        public string Mark => _output.Mark;
        public double GroundLevel => _output.GroundLevel;
        public double DepthBelowInvert => _output.DepthBelowInvert;

        public ConstraintCheckEnum Status { get; private set; }

        public INode Input { get; private set; }

        #endregion

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Fields must be written in the same order that Deserialize reads them.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            LegacySerialization.Write(writer, _output);
            writer.Write(Status);
            writer.Write(Input);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            _output = LegacySerialization.Read<Sump>(reader);
            Status = reader.ReadEnum<ConstraintCheckEnum>();
            Input = reader.ReadObject<INode>();
        }
    }
}
