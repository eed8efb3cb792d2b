/*
 * Undoable action that asks EdgeDirectionReorient which edges of a collection need flipping, using
 * the given level function, then calls Reverse on each of them inside one NetworkMonitor batch
 * update. The edges reversed by the last Execute are kept so Undo can act on that same set.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Networks.Algorithms;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using System;
using System.Collections.Generic;

namespace DALSARIO.Networks.Actions
{
    public class ReverseEdgesAction<E, N> : IAction
        where E : class, IEdge<N>
        where N : class, INode
    {
        private readonly ObservableCollectionEx<E> _edges;
        private readonly NetworkMonitor<E, N> _updateContext;
        private readonly List<E> _reversedEdges;
        private readonly Func<E, bool, double> _levelFunc;

        public ReverseEdgesAction(NetworkMonitor<E, N> context, ObservableCollectionEx<E> edges, Func<E, bool, double> levelFunc)
        {
            _updateContext = context;
            _edges = edges;
            _levelFunc = levelFunc;
            _reversedEdges = new List<E>();
        }

        public void Execute()
        {
            // Cleared first so that a repeated Execute or Redo records only the edges picked by
            // this run; Undo works from this list.
            _reversedEdges.Clear();
            var algorithm = new EdgeDirectionReorient<E, N>(_edges, _levelFunc);
            _reversedEdges.AddRange(algorithm.Execute());
            
            _updateContext.BatchUpdate(() =>
            {
                foreach (var edge in _reversedEdges)
                {
                    edge.Reverse();
                }
            }, null);
        }

        public void Redo()
        {
            Execute();
        }

        /// <summary>
        /// Undo calls Reverse again on every edge recorded by the last Execute and does not rerun
        /// the algorithm.
        /// </summary>
        public void Undo()
        {
            _updateContext.BatchUpdate(() =>
            {
                foreach (var pipe in _reversedEdges)
                {
                    pipe.Reverse();
                }
            });
        }
    }
}
