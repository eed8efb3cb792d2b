/*
 * Models a pipe connection made of a single graph edge, so its edges, vertices and membership
 * tests all come from that one edge. Two connections compare equal, and hash alike, when their
 * edges are equal. Walking across the connection from one end yields the other end.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.GraphAlgorithm;
using Vertex = DALSARIO.GraphAlgorithm.Vertex;

namespace DALSARIO.LoopWin.Engine.ConnectionAnalysis
{
    class BranchConnection : PipeConnection
    {
        /// <summary>
        /// The one edge this connection covers; it is set only by the constructors.
        /// </summary>
        public Edge Branch { get; private set; }

        public BranchConnection(Edge branch)
        {
            Branch = branch;
        }

        public BranchConnection(int firstIndex, int secondIndex) : this(new Edge(firstIndex, secondIndex)){}

        /// <summary>
        /// Adds up the values of the inherited sources that sit on currNode and negates the total,
        /// so a node with sources of 2 and 3 gives -5 and a node with none gives 0.
        /// </summary>
        public override double SourceInPipe(Vertex currNode)
        {
            return -IntSources.Where(source => source.Vertex == currNode).Sum(source => source.SourceValue.Value);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is BranchConnection))
            {
                return false;
            }
            // Uses the static object.Equals, so edge equality follows the Edge type's own Equals
            // override.
            return Equals(Branch, ((BranchConnection) obj).Branch);
        }

        public override int GetHashCode()
        {
            return Branch.GetHashCode();
        }

        /// <summary>
        /// Any vertex other than StartNode, including one not on this edge, yields StartNode; only
        /// StartNode itself yields EndNode.
        /// </summary>
        public Vertex GetNextVertex(Vertex vertex)
        {
            if (Branch.StartNode == vertex)
            {
                return Branch.EndNode;
            }
            return Branch.StartNode;
        }

        public override List<Edge> GetDistinctEdges()
        {
            return new List<Edge>(){Branch};
        }

        public override List<Vertex> GetVertexes()
        {
            return new List<Vertex>(){Branch.StartNode, Branch.EndNode};
        }

        public override bool ContainThisNode(Vertex vertex)
        {
            return Branch.StartNode == vertex || Branch.EndNode == vertex;
        }
    }
}
