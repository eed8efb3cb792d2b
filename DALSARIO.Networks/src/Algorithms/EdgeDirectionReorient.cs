/*
 * Returns the edges whose end level is higher than their start level. The level function is called
 * with true for the start and false for the end. The edges themselves are not changed; matches go
 * into a new list in collection order.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Networks.Data;
using System;
using System.Collections.Generic;

namespace DALSARIO.Networks.Algorithms
{
    public class EdgeDirectionReorient<E, N> where E : class, IEdge<N> where N : class, INode
    {
        private readonly ObservableCollectionEx<E> _edges;
        private readonly Func<E, bool, double> _levelFunc;

        public EdgeDirectionReorient(ObservableCollectionEx<E> edge, Func<E, bool, double> levelFunc)
        {
            _edges = edge;
            _levelFunc = levelFunc;
        }

        public List<E> Execute()
        {
            List<E> resultEdges = new();
            foreach(E edge in _edges)
            {
                double startLevel = _levelFunc(edge, true);
                double endLevel = _levelFunc(edge, false);

                // Equal levels are not selected, so an edge with start 2.0 and end 2.0 is skipped.
                if(endLevel > startLevel)
                {
                    resultEdges.Add(edge);
                }
            }

            return resultEdges;
        }
    }
}
