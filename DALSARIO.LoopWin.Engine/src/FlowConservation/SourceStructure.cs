namespace DALSARIO.LoopWin.Engine.FlowConservation
{
    /// <summary>
    /// Defines a source structure: [source] = [edgeCoefficient] x [edgeFlow],
    /// where Matrix {source} denote the net missing source at different nodes,
    /// Matrix {edgeCoefficient} denote the coefficients of edge incidentcy matrix, and
    /// Matrix {edgeFlow} denote the flow through each edge.
    /// </summary>
    internal class SourceStructure
    {
        /// <summary>
        /// Construct class <see cref="SourceStructure"/>.
        /// </summary>
        /// <param name="source">The missing source.</param>
        /// <param name="edgeCoefficient">The edge coefficients.</param>
        public SourceStructure(double  source, double[] edgeCoefficient)
        {
            // Source is the right-hand-side value, and EdgeCoefficient holds one entry per unknown
            // edge in column order.
            Source = source;
            EdgeCoefficient = edgeCoefficient;
        }

        /// <summary>
        /// The source.
        /// </summary>
        public double Source { get; private set; }
        /// <summary>
        /// The edge coefficients.
        /// </summary>
        public double[] EdgeCoefficient { get; private set; }
    }
}
