/*
 * Renumbers node marks with NodeRenumber and can restore the old ones. Each node's mark is copied
 * at construction, Execute and Redo run the renumbering on the project, and Undo writes the copied
 * marks back inside one network-monitor batch.
 */
using System.Collections.Generic;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Networks.Data;

namespace DALSARIO.Networks.Actions
{
    public class NodeRenumberAction<E,N> : IAction
        where E : class, IEdge<N>
        where N : class, INode
    {
        private readonly Dictionary<INode, string> _existingMarkMap;
        private readonly INetworkContainer<E, N> _project;

        public NodeRenumberAction(INetworkContainer<E,N> project)
        {
            _project = project;
            _existingMarkMap = new Dictionary<INode, string>();

            // The copy is taken when the action is built, so Undo restores the marks from that
            // moment; Add throws on a duplicate node.
            foreach (var node in _project.NetworkNodes)
            {
                _existingMarkMap.Add(node, node.Mark);
            }
        }

        public virtual void Execute()
        {
            var renumber = new Algorithms.NodeRenumber<E, N>(_project);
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
                // Looks up each current node in the copy, so the node set must match the one
                // present at construction.
                foreach (var node in _project.NetworkNodes)
                {
                    node.Mark = _existingMarkMap[node];
                }
            });
        }
    }
}
