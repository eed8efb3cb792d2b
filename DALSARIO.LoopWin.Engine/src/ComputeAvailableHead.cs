using DALSARIO.LoopWin.Data;
using DALSARIO.Utilities.DataStructures;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.LoopWin.Engine
{
    /// <summary>
    /// Computes the available head of each node, starting from the fixed head node.
    /// </summary>
    internal class ComputeAvailableHead
    {
        /// <summary>
        /// Node outputs of the node in which the available head needs to be computed.
        /// </summary>
        public List<NodeOutput> NodeOutputs { get; private set; }

        /// <summary>
        /// Pipe outputs of the node in which the available head needs to be computed.
        /// </summary>
        public List<PipeOutput> PipeOutputs { get; private set; }

        /// <summary>
        /// It indicates whether a given node has visited.
        /// </summary>
        public Dictionary<string, bool> NodeVisited { get; private set; }

        /// <summary>
        /// Maps each node output to its node number and back, so the traversal can find a node
        /// output from the node number stored on a pipe.
        /// </summary>
        public BiDictionary<NodeOutput, string> NodeMap { get; private set; }

        /// <summary>
        /// Lists the pipes touching each node. Every pipe appears under both of its end nodes. Keys
        /// compare by node number.
        /// </summary>
        public Dictionary<NodeOutput, List<PipeOutput>> NodePipeConnection { get; private set; }



        /// <summary>
        /// This constructor intialize the node outputs and pipe outputs.
        /// </summary>
        /// <param name="nodeOutputs">Output result of the node.</param>
        /// <param name="pipeOutputs">Output result of the pipe.</param>
        public ComputeAvailableHead(List<NodeOutput> nodeOutputs, List<PipeOutput> pipeOutputs)
        {
            NodeOutputs = nodeOutputs;
            PipeOutputs = pipeOutputs;
        }



        /// <summary>
        /// It computes the head loss of the pipe.
        /// </summary>
        /// <param name="givenVertex">The starting node of pipe line.</param>
        /// <param name="currPipeOutput">Output result of the pipe.</param>
        /// <returns>Actual value of the head loss.</returns>
        private static double ComputeCurrPipeHeatLoss(string givenVertex, PipeOutput currPipeOutput)
        {
            // Returns the loss signed for travel toward givenVertex. With 1.5 m loss, ToNode equal
            // to givenVertex and flow +2 l/s, this gives +1.5, so the next head is 1.5 m lower.
            // With flow −2 l/s it gives −1.5 and the head rises. Zero flow gives 0.
            double headLoss = 0;
            //If the target node of pipe line is same as given node then no need to change sign.
            if (currPipeOutput.ToNode == givenVertex)
            {
                headLoss = System.Math.Sign(currPipeOutput.FLOWls) * currPipeOutput.HeadLoss.TotHeadLoss; ;
            }
            else
            {
                headLoss = -System.Math.Sign(currPipeOutput.FLOWls) * currPipeOutput.HeadLoss.TotHeadLoss;
            }
            return headLoss;
        }


        /// <summary>
        /// It intialize node and its status.
        /// </summary>
        /// <param name="nodeOutputs">Output result of the node.</param>
        /// <returns>Key value pair of node and its status.</returns>
        private static Dictionary<string, bool> Initialize(List<NodeOutput> nodeOutputs)
        {
            // Throws if two nodes share a node number.
            return nodeOutputs.ToDictionary(node => node.NodeNo, node => false);
        }


        /// <summary>
        /// It computes the connection between the nodes.
        /// </summary>
        /// <param name="nodeOutputs">Output result of the node.</param>
        /// <param name="pipeOutputs">Output result of the pipe.</param>
        /// <returns></returns>
        private static Dictionary<NodeOutput, List<PipeOutput>> ComputeConnection(List<NodeOutput> nodeOutputs, List<PipeOutput> pipeOutputs)
        {
            var nodePipeConnection = new Dictionary<NodeOutput, List<PipeOutput>>(new MarkEqualityComparer());
            foreach (var tree in pipeOutputs)
            {
                // Single throws unless exactly one node carries the pipe's end number.
                var fromNode = nodeOutputs.Single(node => node.NodeNo == tree.FromNode);
                if (!nodePipeConnection.ContainsKey(fromNode))
                {
                    nodePipeConnection.Add(fromNode, new List<PipeOutput>() { });
                }

                nodePipeConnection[fromNode].Add(tree);
                var toNode = nodeOutputs.Single(node => node.NodeNo == tree.ToNode);
                if (!nodePipeConnection.ContainsKey(toNode))
                {
                    nodePipeConnection.Add(toNode, new List<PipeOutput>() { });
                }
                nodePipeConnection[toNode].Add(tree);
            }
            return nodePipeConnection;
        }

        /// <summary>
        /// It indicates update all the nodes that are fit with given condition.
        /// </summary>
        public void Update()
        {
            this.NodePipeConnection = ComputeConnection(this.NodeOutputs, this.PipeOutputs);
            this.NodeVisited = Initialize(this.NodeOutputs);
            this.NodeMap = new BiDictionary<NodeOutput, string>();
            foreach (var node in this.NodeOutputs)
            {
                this.NodeMap.Add(node, node.NodeNo);
            }
            // Throws unless exactly one node is the fixed-head node.
            var currNode = NodeOutputs.Single(node => node.FixHead);
            // The source is marked first so no path back to it can overwrite its head.
            this.NodeVisited[currNode.NodeNo] = true;
            Update(currNode);
        }


        /// <summary>
        /// Depth-first walk: each node takes its head from the first visited neighbour only, so a
        /// second path around a loop never changes it. Nodes not reachable from the fixed-head node
        /// keep their AvailableHead. Recursion depth grows with the longest chain of nodes.
        /// </summary>
        private void Update(NodeOutput startNode)
        {
            foreach (var currPipeOutput in NodePipeConnection[startNode])
            {
                // Get next node
                string nextNode = currPipeOutput.GetNextNode(startNode.NodeNo);
                NodeOutput nextNodeOutput = NodeMap.GetBySecond(nextNode);
                if (!NodeVisited[nextNodeOutput.NodeNo])
                {
                    // The next node's head is this node's RealAdditionalAvailableHead minus the
                    // loss signed toward the next node.
                    var nextAvailableHead = startNode.RealAdditionalAvailableHead - ComputeCurrPipeHeatLoss(nextNodeOutput.NodeNo, currPipeOutput);
                    // Marked before recursing, so a loop cannot send the walk back into this node.
                    NodeVisited[nextNodeOutput.NodeNo] = true;
                    nextNodeOutput.AvailableHead = nextAvailableHead;
                    this.Update(nextNodeOutput);
                }
            }
        }

        /// <summary>
        /// Two node outputs with the same NodeNo count as one key.
        /// </summary>
        private class MarkEqualityComparer : IEqualityComparer<NodeOutput>
        {
            public bool Equals(NodeOutput x, NodeOutput y)
            {
                // Equals method is used to compare the node number.
                return System.Object.Equals(x.NodeNo, y.NodeNo);
            }
            /// <summary>
            /// GETHashCode method is used to generate hash value at runtime.
            /// </summary>
            /// <param name="obj">Node output object.</param>
            /// <returns></returns>
            public int GetHashCode(NodeOutput obj)
            {
                return obj.NodeNo.GetHashCode();
            }
        }
    }
}
