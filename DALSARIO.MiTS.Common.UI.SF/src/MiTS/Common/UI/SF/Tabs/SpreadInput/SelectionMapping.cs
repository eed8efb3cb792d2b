/*
 * Keeps a selection object and a grid controller's selected rows in step in both directions, using
 * functions supplied by the caller to turn items into row indexes and row indexes back into items.
 * Changes to the selection's Items, and row reorders caused by sorting, rewrite SelectedRows. A
 * SelectedRows change on the controller rewrites Items. Each direction detaches the opposite
 * handler while it writes, so one change does not bounce back, and Dispose removes all three
 * subscriptions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput
{
    /// <summary>
    /// Synchronizes an <see cref="DALSARIO.MiTS.Common.VM.Various.ISelection{T}"/>> to 
    /// selection and selected rows of a <see cref="ISpreadInputController"/>
    /// </summary>
    public class SelectionMapping<T> : IDisposable
    {
        private readonly ISpreadInputController _controller;
        private readonly ISelection<T> _selection;
        private readonly Func<IEnumerable<T>, IEnumerable<int>> _indexGetter;
        private readonly Func<int, T> _objectGetter;

        public SelectionMapping(
            ISpreadInputController controller,
            ISelection<T> selection,
            Func<IEnumerable<T>, IEnumerable<int>> indexGetter,
            Func<int, T> objectGetter)
        {
            _indexGetter = indexGetter;
            _objectGetter = objectGetter;
            _controller = controller;
            _selection = selection;

            // Pushes any existing selection to the grid once, at construction. A null indexGetter
            // turns off this direction.
            if (_selection.Items != null && _indexGetter != null)
                _controller.SelectedRows = _indexGetter(_selection.Items).ToList();
            controller.PropertyChanged += OnControllerChanged;
            controller.RowOrderChanged += OnRowOrderChanged;
            PropertyChangedEventManager.AddHandler(selection, OnSelectionChanged, nameof(ISelection<T>.Items));
        }

        /// <summary>
        /// After a sort the same items sit at different positions, so the indexes are recomputed
        /// from the selection.
        /// </summary>
        private void OnRowOrderChanged(object? sender, EventArgs e)
        {
            UpdateSelectedRows();
        }

        private void OnSelectionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISelection<T>.Items))
            {
                UpdateSelectedRows();
            }
        }

        /// <summary>
        /// Rows are reassigned only when the set of indexes differs, ignoring order: for example,
        /// indexes [2, 0] against selected rows [0, 2] leave the grid untouched. A null selection
        /// clears the grid's rows.
        /// </summary>
        private void UpdateSelectedRows()
        {
            _controller.PropertyChanged -= OnControllerChanged;
            try
            {
                if (_selection.Items == null)
                    _controller.SelectedRows = Enumerable.Empty<int>();
                else if (_indexGetter != null)
                {
                    var indexes = _indexGetter(_selection.Items).ToList();
                    if (_controller.SelectedRows == null
                        || !indexes.OrderBy(i => i).SequenceEqual(_controller.SelectedRows.OrderBy(i => i)))
                        _controller.SelectedRows = indexes;
                }

            }
            finally
            {
                _controller.PropertyChanged += OnControllerChanged;
            }
        }

        /// <summary>
        /// An empty row set maps to a null selection rather than an empty list; otherwise each
        /// index is turned back into its item.
        /// </summary>
        private void OnControllerChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (_objectGetter != null && _controller.SelectedRows != null
                && e.PropertyName == nameof(ISpreadInputController.SelectedRows)) {
                PropertyChangedEventManager.RemoveHandler(_selection, OnSelectionChanged, nameof(ISelection<T>.Items));
                try
                {
                    if (!_controller.SelectedRows.Any())
                        _selection.Items = null;
                    else
                        _selection.Items = _controller.SelectedRows.Select(i => _objectGetter(i)).ToList();
                }
                finally
                {
                    PropertyChangedEventManager.AddHandler(_selection, OnSelectionChanged, nameof(ISelection<T>.Items));
                }
            }
        }

        public void Dispose()
        {
            _controller.PropertyChanged -= OnControllerChanged;
            _controller.RowOrderChanged -= OnRowOrderChanged;
            PropertyChangedEventManager.RemoveHandler(_selection, OnSelectionChanged, nameof(ISelection<T>.Items));
        }

    }
}
