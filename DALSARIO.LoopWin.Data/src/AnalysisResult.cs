/*
 * Holds one analysis run as a list of network results, and exposes every node and pipe result
 * across all networks as flattened sequences that are rebuilt on each access. GetNodesCategorized
 * and the indexers look results up through those sequences, while serialization stores only the
 * networks.
 */
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.LoopWin.Data
{
	public class AnalysisResult : IMESSerializable
	{
        public IEnumerable<NetworkResult> Networks { get; private set; } 
	    public IEnumerable<NodeResult> Nodes  {  get {  return this.Networks.SelectMany((n) =>  { return n.Nodes; }); }  }
	    public IEnumerable<PipeResult> Pipes  {  get {  return this.Networks.SelectMany((n) =>  { return n.Pipes; }); }  }

		private AnalysisResult()
		{
		}

		public AnalysisResult(IEnumerable<NetworkResult> networks)
		{
			this.Networks = networks;
		}

		public Dictionary<string, List<NodeResult>> GetNodesCategorized()
		{
			var biDictionary = new Utilities.DataStructures.BiDictionary<INode, NodeResult>();

			foreach (var node in this.Nodes)
			{
				biDictionary.Add(node.Input, node);
			}

			var loops = new Dictionary<string, List<NodeResult>>();

			foreach (var pipe in this.Pipes)
			{
				var pipeName = pipe.Input.RunningPipe.Name ?? string.Empty;
				if (!loops.ContainsKey(pipeName))
				{
					loops[pipeName] = new List<NodeResult>();
				}

				// Both end nodes of each pipe are added, so a node shared by pipes in one group
				// repeats: pipes A-B and B-C under one running pipe name give A, B, B, C. A null
				// name groups under the empty string.
				loops[pipeName].Add(biDictionary.GetByFirst(pipe.Input.From));
				loops[pipeName].Add(biDictionary.GetByFirst(pipe.Input.To));
			}
			return loops;
		}

		/// <summary>
		/// Single throws unless exactly one pipe result has the given pipe as its input.
		/// </summary>
		public PipeResult this[Pipe p] =>  this.Networks.SelectMany(n=>n.Pipes).Single(pipe => p == pipe.Input);
        public NodeResult this[Data.Entities.Node p] => this.Networks.SelectMany(n=>n.Nodes).Single(node => p == node.Input);

        #region IMESSerializable Members

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
          writer.Write(this.Networks.ToList());
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            this.Networks = reader.ReadList<NetworkResult>();
        }

        #endregion
    }
}
