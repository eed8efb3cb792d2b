/*
 * Shifts the ground level of the selected nodes by a fixed amount. Old levels are copied at
 * construction, Execute and Redo add the amount inside one network-monitor batch, and Undo writes
 * the copied levels back.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;

namespace DALSARIO.Networks.Actions
{
    public class GLUpdateAction<E, N> : IAction
        where E : class, IEdge<N>
        where N : INode
    {
        private readonly INetworkContainer<E, N> _project;

        private readonly Dictionary<N, double> _oldGL;

        private readonly double _adjustment;

        private readonly IEnumerable<N> _selectedItems;


        public GLUpdateAction(INetworkContainer<E, N> proj, IEnumerable<N> selectedItems, double adjustment)
        {
            _project = proj;
            _selectedItems = selectedItems;

            // Copied when the action is built, keyed by node; ToDictionary throws if the same node
            // appears twice.
            _oldGL = _selectedItems.ToDictionary(n => n, n => n.GroundLevel);

            _adjustment = adjustment;
        }

        public void Execute()
        {

            _project.NetworkMonitor.BatchUpdate(() =>
            {
                // A null selection is treated as empty.
                foreach (var node in _selectedItems ?? new List<N>())
                {
                    // Adds to the current level, so each Redo applies the amount again from
                    // whatever the level is then; 12.5 with 0.3 gives 12.8.
                    node.GroundLevel += _adjustment;
                }
            });
        }

        public void Undo()
        {
            _project.NetworkMonitor.BatchUpdate(() =>
            {
                foreach (var node in _selectedItems ?? new List<N>())
                {
                    // Sets the level to the copied value rather than subtracting the amount.
                    node.GroundLevel = _oldGL[node];
                }
            });
        }

        public void Redo()
        {
            Execute();
        }
    }
}
