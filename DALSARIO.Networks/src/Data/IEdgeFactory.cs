/*
 * Creates an edge E from two nodes, intermediate points and a mark.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.Networks.Data
{
    public interface IEdgeFactory<E, N>
    {
        E Create(N from, N to, IEnumerable<PointD> intermediates, string mark);
    }
}
