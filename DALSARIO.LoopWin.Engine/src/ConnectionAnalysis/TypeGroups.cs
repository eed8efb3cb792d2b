using System.Collections.Generic;
using System.Linq;
using DALSARIO.GraphAlgorithm;

namespace DALSARIO.LoopWin.Engine.ConnectionAnalysis
{
    /// <summary>
    /// Splits one connected pipe network into connections: each group of loops that share pipes
    /// becomes a <see cref="LoopConnection"/>, and each pipe in no loop a
    /// <see cref="BranchConnection"/>. The connections are then linked at their shared nodes and
    /// the flow passing through each shared node is worked out, outward from the fixed-head nodes.
    /// </summary>
    internal class TypeGroups
    {
        private readonly List<Edge> _edges;
        private readonly List<VertexSource> _definedSources;
        private readonly List<Vertex> _undefinedSources;

        public TypeGroups(List<Edge> edges, List<VertexSource> definedSources, List<Vertex> undefinedSources)
        {
            _edges = edges;
            _definedSources = definedSources;
            _undefinedSources = undefinedSources;
        }

        public List<PipeConnection> PipeConnection { get; private set; }

        public void ComputeGroup()
        {
            var cycleAlgorithm = new CycleAlgorithm(new Graph(_edges));
            cycleAlgorithm.FindAllCycleBases();
            List<CycleGroup> cycleGroups = new CycleGroupAlgorithm(cycleAlgorithm.CycleBases).ComputeGroup();

            var connections = new List<PipeConnection>();
            connections.AddRange(cycleGroups.Select(group => new LoopConnection(group)));
            connections.AddRange(_edges.Distinct()
                .Where(edge => !cycleGroups.Any(group => group.ContainTheEdge(edge)))
                .Select(edge => new BranchConnection(edge)));

            connections.ForEach(connection => connection.SetSource(_definedSources, _undefinedSources));
            connections.GenerateConnection();

            // The flow through each shared node is known once every connection farther from the
            // fixed heads has been solved, so the levels are solved from the deepest one in.
            if (connections.Any(connection => connection.UndefinedExtSources.Count > 0))
            {
                foreach (List<PipeConnection> level in new LoopConnectionWorker(connections).SortInReverseOrder().Values)
                {
                    foreach (PipeConnection connection in level.OrderBy(connection => connection, PipeComparer.Create()))
                    {
                        if (connection.IntSources.Any(source => !source.SourceValue.HasValue))
                        {
                            connection.CalRemainingSource();
                        }
                    }
                }
            }

            PipeConnection = connections;
        }
    }
}
