using DALSARIO.GraphAlgorithm;

namespace DALSARIO.LoopWin.Engine
{
    /// <summary>
    /// A flow source at a vertex of the pipe graph: the known source value, or none (null) while
    /// the connection analysis still has to find it.
    /// </summary>
    public class VertexSource
    {
        public VertexSource(Vertex vertex, double? sourceValue = null)
        {
            Vertex = vertex;
            SourceValue = sourceValue;
        }

        public Vertex Vertex { get; }

        public double? SourceValue { get; }
    }
}
