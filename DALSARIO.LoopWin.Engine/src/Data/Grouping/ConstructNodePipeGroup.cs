/*
 * Splits the master pipe list into groups of pipes and pairs each group with the nodes its pipes
 * touch. ConstructGroups takes the pipe groups from Adaptors.GroupEdges and, for each one, gathers
 * the start and end nodes into a NodePipeGroup. It returns one result per pipe group, in the same
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.DataSharing.InfraDesign.Pump;
using DALSARIO.NodeBranchCompute.Boost;

namespace DALSARIO.LoopWin.Data.Grouping
{
    public class ConstructNodePipeGroup
    {
        
        public List<PipeProperty> MasterPipes { get; set; }
        public List<NodeProperty> MasterNodes { get; set; }

      
        public ConstructNodePipeGroup(List<PipeProperty> masterPipes, List<NodeProperty> masterNodes)
        {
            this.MasterPipes = masterPipes;
            this.MasterNodes = masterNodes;
           
        }
        public List<NodePipeGroup> ConstructGroups()
        {
            var groups = new List<NodePipeGroup>();

            var edges = Adaptors<NodeProperty, PipeProperty>.GroupEdges(this.MasterPipes);

            for (int i = 0; i < edges.Count; i++)
            {
                // Flattens each pipe into its two end nodes and drops repeats, so pipes A–B and
                // B–C that share node B give the list A, B, C.
                var nodeProperties = edges[i].SelectMany(pipe => new List<NodeProperty>() { pipe.StartNode, pipe.EndNode }).Distinct().ToList();
             
                NodePipeGroup nodeL = new NodePipeGroup(nodeProperties, edges[i]);
               

                groups.Add(nodeL);
            }
            return groups;
        }

    }
    public class NodePipeGroup
    {
        public List<PipeProperty> PipeProperties { get; set; }
        public List<NodeProperty> NodeProperties { get; set; }

        public NodePipeGroup(List<NodeProperty> nodeProperties, List<PipeProperty> pipeProperties)
        {
            NodeProperties = nodeProperties;
            PipeProperties = pipeProperties;
        }
    }
}
