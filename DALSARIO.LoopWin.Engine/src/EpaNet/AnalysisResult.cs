using DALSARIO.LoopWin.Data;
using System.Collections.Generic;

namespace DALSARIO.LoopWin.Engine.EpaNet
{
    /// <summary>
    /// Holds the pipe and node results of a network analysis. Both collections are set from outside
    /// and may be null until assigned.
    /// </summary>
    public class AnalysisResult
    {
        /// <summary>
        /// The pipe output from analysis.
        /// </summary>
        public IEnumerable<PipeOutput> Pipes { get; set; }

        /// <summary>
        /// The node output result from analysis.
        /// </summary>
        public IEnumerable<NodeOutput> Nodes { get; set; }
    }
}
