/*
 * Reverses one edge's direction inside a network-monitor batch and passes event data naming the
 * new end nodes. Reversing twice restores the edge, so Undo and Redo both call Execute.
 */
using System;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;

namespace DALSARIO.Networks.Actions
{
    /// <summary>
    /// Event data giving an edge's start and end nodes after a direction change.
    /// </summary>
    public class NewEdgeDirectionEvent<N> : EventArgs
        where N : INode
    {
        public N FromNode { get; private set; }
        public N ToNode { get; private set; }

        public NewEdgeDirectionEvent(N from, N to)
        {
            FromNode = from;
            ToNode = to;
        }
    }

    public class ReverseEdgeAction<E, N> : IAction
        where E : IEdge<N>
        where N : INode
    {
        private readonly E _edge;
        private readonly NetworkMonitor<E, N> _updateContext;

        public ReverseEdgeAction(E edge, NetworkMonitor<E, N> context)
        {
            _edge = edge;
            _updateContext = context;
        }

        public void Execute()
        {
            // The event data is built before the reversal runs, so the old To becomes FromNode;
            // for an edge A to B it names B as the start and A as the end.
            _updateContext.BatchUpdate(() => { _edge.Reverse(); },
                new NewEdgeDirectionEvent<N>(_edge.To, _edge.From));
        }

        public void Redo()
        {
            Execute();
        }

        public void Undo()
        {
            Execute();
        }
    }
}
