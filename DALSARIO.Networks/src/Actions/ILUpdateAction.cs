/*
 * Sets the start and end invert levels of the selected edges inside one network-monitor batch.
 * Both levels of each edge are copied at construction for Undo. Execute and Redo work out each new
 * level from the update settings, and Undo writes the copied levels back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;

namespace DALSARIO.Networks.Actions
{
    /// <summary>
    /// Action for changing the invert levels of selected edges, either relative to their current levels or to the ground levels of their nodes
    /// </summary>
    /// <typeparam name="E">
    /// type of edge
    /// </typeparam>
    /// <typeparam name="N">
    /// type of node
    /// </typeparam>
    public class ILUpdateAction<E, N> : IAction
        where E : class, IEdge<N>
        where N : INode
    {
        private readonly INetworkContainer<E, N> _project;

        private readonly Dictionary<E, double> _startIL, _endIL;

        private readonly IEnumerable<E> _selectedItems;

        private readonly ILUpdateInformation _ilUpdateInfo;

        public ILUpdateAction(INetworkContainer<E, N> proj, IEnumerable<E> selectedItems, ILUpdateInformation ilUpdateInfo)
        {
            _project = proj;
            _selectedItems = selectedItems;
            _ilUpdateInfo = ilUpdateInfo;

            // Turns the selection into an array once, so both dictionaries are built from the same
            // items without enumerating the source twice.
            var edges = _selectedItems as E[] ?? _selectedItems.ToArray();
            _startIL = edges.ToDictionary(edge => edge, edge => edge.StartInvertLevel);
            _endIL = edges.ToDictionary(edge => edge, edge => edge.EndInvertLevel);
        }

        /// <summary>
        /// Takes getters rather than values, so only the chosen source is read. Adjustment adds the
        /// amount to the current invert level, and any other type adds it to the node's ground
        /// level. With ground level 10.0 and an amount of -1.5, the level becomes 8.5.
        /// </summary>
        private double UpdateIL(Func<double> startEndIL, Func<double> startEndGL)
        {
            switch (_ilUpdateInfo.ILUpdateType)
            {
                case ILUpdateType.Adjustment:
                    return startEndIL() + _ilUpdateInfo.Adjustment;

                default:
                    return startEndGL() + _ilUpdateInfo.Adjustment;
            }
        }

        public void Execute()
        {
            _project.NetworkMonitor.BatchUpdate(
                () =>
                {
                    foreach (var edge in _selectedItems)
                    {
                        // The start level uses the From node's ground level and the end level uses
                        // the To node's.
                        edge.StartInvertLevel = UpdateIL(() => edge.StartInvertLevel, () => edge.From.GroundLevel);
                        edge.EndInvertLevel = UpdateIL(() => edge.EndInvertLevel, () => edge.To.GroundLevel);
                    }
                });
        }

        public void Undo()
        {
            _project.NetworkMonitor.BatchUpdate(
        () =>
        {
            foreach (var edge in _selectedItems)
            {
                // Restores the values copied at construction, whichever update type was used.
                edge.StartInvertLevel = _startIL[edge];
                edge.EndInvertLevel = _endIL[edge];
            }
        });
        }

        public void Redo()
        {
            Execute();
        }
    }
}
