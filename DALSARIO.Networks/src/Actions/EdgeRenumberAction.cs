/*
 * Renumbers edge marks with PipeRenumber and can restore the old ones. Each edge's mark is copied
 * at construction, Execute and Redo run the renumbering on the project, and Undo writes the copied
 * marks back inside one network-monitor batch.
 */
using System.Collections.Generic;
using DALSARIO.Networks.Data;
using DALSARIO.Library.ActionsManager.Interfaces;

namespace DALSARIO.Networks.Actions
{
    public class EdgeRenumberAction<E, N> : IAction
        where E : class, IEdge<N>
        where N : class, INode
    {
        private readonly Dictionary<E, string> _existingMarkMap;
        private readonly INetworkContainer<E, N> _project;

        public EdgeRenumberAction(INetworkContainer<E,N> project)
        {
            _project = project;
            _existingMarkMap = new Dictionary<E, string>();

            // The copy is taken when the action is built, not when it runs, so Undo restores the
            // marks from that moment.
            foreach (var node in _project.NetworkEdges)
            {
                _existingMarkMap.Add(node, node.Mark);
            }
        }

        public virtual void Execute()
        {
            var renumber = new Algorithms.PipeRenumber<E, N>(_project);
            renumber.Execute();
        }

        public void Redo()
        {
            Execute();
        }

        public void Undo()
        {
            _project.NetworkMonitor.BatchUpdate(() =>
            {
                // Looks up each current edge in the copy, so the edge set must match the one
                // present at construction.
                foreach (var node in _project.NetworkEdges)
                {
                    node.Mark = _existingMarkMap[node];
                }
            });
        }
    }
}
