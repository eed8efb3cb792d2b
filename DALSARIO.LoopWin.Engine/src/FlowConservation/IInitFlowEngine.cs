using DALSARIO.LoopWin.Engine.ConnectionAnalysis;
using System.Collections.Generic;

namespace DALSARIO.LoopWin.Engine.FlowConservation
{
    internal interface IInitFlowEngine
    {
        LoopConnection Connection { get; }
        /// <summary>
        /// The algorithm of initial flow distribution. 
        /// compute the initial flow for all the pipeline.
        /// </summary>
        void ComputeInitialFlow();

        /// <summary>
        /// Keyed by directed edge, so each direction of a connection has its own entry.
        /// </summary>
        Dictionary<DirectionEdge, double> EdgeDistribution { get; }
    }
}
