/*
 * A pipe connection defined by a group of cycles. Its vertex set is the union of every cycle's
 * node list without duplicates, and its edges come from the group's own distinct-edge list.
 * Equality and hashing go through the CycleGroup, so a connection built over an equal group is
 * treated as this one, for example when GenConnection skips itself. Initial flows are delegated to
 * an InitFlowEngineMatrix built over this connection, and its edge distribution is returned as is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.GraphAlgorithm;
using DALSARIO.LoopWin.Data;

namespace DALSARIO.LoopWin.Engine.ConnectionAnalysis
{
    //Connection among loop
    internal class LoopConnection : PipeConnection
    {
        public CycleGroup CycleGroup { get; private set; }

        /// <summary>
        /// Adds up the defined external source values at currNode; a node with no such source gives
        /// 0.
        /// </summary>
        public override double SourceInPipe(Vertex currNode)
        {
            return
                    DefinedExtSources
                    .Where(vSource => vSource.Vertex == currNode)
                    .Sum(source =>
                         source.SourceValue.Value
                         );
        }


        internal Dictionary<DirectionEdge, double> ComputeInitialFlow(double tol)
        {
            FlowConservation.InitFlowEngineMatrix engineLeastSquare = new FlowConservation.InitFlowEngineMatrix(this);
            engineLeastSquare.ComputeInitialFlow();
            return engineLeastSquare.EdgeDistribution;

        }

        /// <summary>
        /// Returns the first internal source vertex that differs from the given one. First throws
        /// InvalidOperationException when no other internal source exists.
        /// </summary>
        internal Vertex GetNextVertex(Vertex vertex)
        {
            return this.IntSources
                .First(source => source.Vertex != vertex)
                .Vertex;
        }

        #region CONSTRUCTOR
        public LoopConnection(CycleGroup cycleGroup)
        {
            CycleGroup = cycleGroup;
        }
        #endregion

        #region GET_INFO
        public override List<Edge> GetDistinctEdges()
        {
            return CycleGroup.GetDistinctEdges();
        }

        public override List<Vertex> GetVertexes()
        {
            List<Vertex> vertexes = new List<Vertex>();
            foreach (Cycle cy in CycleGroup)
            {
                vertexes.AddRange(cy.NodeList);
            }
            return vertexes.Distinct().ToList();
        }

        /// <summary>
        /// Scans the cycles one by one and stops at the first whose node list holds the vertex,
        /// without building the distinct vertex list.
        /// </summary>
        public override bool ContainThisNode(Vertex vertex)
        {
            foreach (Cycle cy in CycleGroup)
            {
                if (cy.NodeList.Contains(vertex))
                    return true;
            }
            return false;
        }
        #endregion

        #region INTERNAL_CLASS
        /// <summary>
        /// Treats two vertex-connection pairs as equal when their vertices match, whatever
        /// connection they point to.
        /// </summary>
        private class NodeConnectionCompare : IEqualityComparer<KeyValuePair<Vertex, PipeConnection>>
        {
            public static NodeConnectionCompare Create()
            {
                return new NodeConnectionCompare();
            }
            public bool Equals(KeyValuePair<Vertex, PipeConnection> x, KeyValuePair<Vertex, PipeConnection> y)
            {
                return x.Key == y.Key;
            }

            public int GetHashCode(KeyValuePair<Vertex, PipeConnection> obj)
            {
                return obj.Key.GetHashCode();
            }
        }
        #endregion

        #region EQUALS
        public override bool Equals(object obj)
        {
            if (!(obj is LoopConnection))
                return false;

            return Equals(CycleGroup, (obj as LoopConnection).CycleGroup);
        }

        public override int GetHashCode()
        {
            return CycleGroup.GetHashCode();
        }
        #endregion
    }
}
