/*
 * Native record for one cycle: a vertex count and an int-array pointer.
 */
using System;

namespace DALSARIO.GraphAlgorithm.CycleCombine
{
    internal struct Vertex_List
    {
        public int num_vertices;
        public IntPtr vertices;
    }
}
