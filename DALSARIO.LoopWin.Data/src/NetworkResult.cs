/*
 * Holds the pipe and node results of one network plus its loops, each loop being a read-only list
 * of pipe results. Serialize writes pipes, nodes and loops in that order, and Deserialize reads
 * them back in the same order.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using System.Linq;

namespace DALSARIO.LoopWin.Data
{
    public class NetworkResult : IMESSerializable
    {
        public IEnumerable<PipeResult> Pipes { get; private set; }
        public IEnumerable<NodeResult> Nodes { get; private set; }
        public IEnumerable<IReadOnlyList<PipeResult>> Loops { get; private set; }

        private NetworkResult()
        {
        }

        public NetworkResult(IEnumerable<PipeResult> pipes, IEnumerable<NodeResult> nodes, IEnumerable<IReadOnlyList<PipeResult>> loops)
        {
            this.Pipes = pipes;
            this.Nodes = nodes;
            this.Loops = loops;
        }

        #region IMESSerializable Members

        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.Pipes.ToList());
            writer.Write(this.Nodes.ToList());
            // Each loop is copied to a List so the stream holds a list of lists, which Deserialize
            // reads back as List<PipeResult> items.
            writer.Write(this.Loops.Select(l => l.ToList()).ToList());
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            this.Pipes = reader.ReadList<PipeResult>();
            this.Nodes = reader.ReadList<NodeResult>();
            // A version 1 stream ends after the nodes, so nothing more is read.
            if (version == 1)
            {
                this.Loops = new List<IReadOnlyList<PipeResult>>();
                return;
            }
            // Files saved at version 1 have no loops, so Loops is empty for them.
            this.Loops = reader.ReadList<List<PipeResult>>();
        }

        #endregion
    }
}
