/*
 * Applies one cell's value, or pasted text, to many rows of a column, turning each change into an
 * undoable action executed through the view model's action manager. Rows are positions in the
 * controller's current order, and every operation leaves out read-only cells. Apply-above and
 * apply-below ask the view model how many candidate rows to use, while paste parses the text for
 * each cell. Each column's updates are combined into one batch action created by a row item.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.ActionsManager.Actions;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.VM.SpreadInput;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput
{
    public class UpdateHelper
    {
        private readonly ISpreadInputController _controller;
        private readonly UpdateHelperVM _vm;

        public UpdateHelper(ISpreadInputController controller, UpdateHelperVM vm)
        {
            _controller = controller;
            _vm = vm;
        }

        /// <summary>
        /// A cell offers batch updates only if its column allows them and the cell itself is
        /// writable.
        /// </summary>
        public bool CanBatchUpdate(int row, int col)
        {
            return _controller.CanBatchUpdate(col) && !_controller.IsReadOnly(row, col);
        }

        #region Apply to all

        /// <summary>
        /// Targets every writable row in the column, including the source row itself.
        /// </summary>
        public void ApplyAll(int row, int col)
        {
            BatchUpdate(col, row, Enumerable.Range(0, _controller.Rows)
                .Where((r) => !_controller.IsReadOnly(r, col)));
        }

        #endregion

        #region Apply Above

        /// <summary>
        /// Collects writable rows from just above the given row upwards, nearest first. For row 5
        /// with row 3 read-only this gives [4, 2, 1, 0], so taking two updates rows 4 and 2.
        /// </summary>
        private List<int> GetAboveOptions(int row, int col)
        {
            var result = new List<int>();
            for (var i = row - 1; i >= 0; i--)
            {
                if (!_controller.IsReadOnly(i, col))
                {
                    result.Add(i);
                }
            }
            return result;
        }

        public bool CanApplyAbove(int row, int col)
        {
            return GetAboveOptions(row, col).Any();
        }

        public void ApplyAbove(int row, int col)
        {
            var options = GetAboveOptions(row, col);
            // A null count from the view model cancels the update; otherwise only that many of the
            // nearest candidates are updated.
            var count = _vm.GetNrItems("above", options.Count);
            if (count.HasValue)
            {
                BatchUpdate(col, row, options.Take(count.Value));
            }
        }

        #endregion

        #region Apply Below

        /// <summary>
        /// Works like GetAboveOptions but scans downwards to the last row, nearest first.
        /// </summary>
        private List<int> GetBelowOptions(int row, int col)
        {
            var result = new List<int>();
            for (var i = row + 1; i < _controller.Rows; i++)
            {
                if (!_controller.IsReadOnly(i, col))
                {
                    result.Add(i);
                }
            }
            return result;
        }

        public bool CanApplyBelow(int row, int col)
        {
            return GetBelowOptions(row, col).Any();
        }

        public void ApplyBelow(int row, int col)
        {
            var options = GetBelowOptions(row, col);
            var count = _vm.GetNrItems("below", options.Count);
            if (count.HasValue)
            {
                BatchUpdate(col, row, options.Take(count.Value));
            }
        }

        #endregion

        /// <summary>
        /// <para>
        /// This method can be called upon paste.
        /// </para>
        /// <para>
        /// First level key is the column that has to be updated
        /// Second level key is the row index to update
        /// Second level value is the value that the cell should be updated with
        /// </para>
        /// </summary>
        /// <param name="sources"></param>
        public void PasteUpdate(Dictionary<int, Dictionary<int, string>> sources)
        {
            // One composite action covers all columns, so the whole paste is executed as a single
            // action.
            var actions = new List<IAction>();
            foreach (var source in sources)
            {
                var action = PasteUpdate(source.Value, source.Key);
                if (action != null) actions.Add(action);
            }

            var compAction = new CompositeAction(actions);
            _vm.ActionManager.ExecuteAction(compAction);
        }

        /// <summary>
        /// Skips columns past the grid, rows out of range, read-only cells and text that does not
        /// parse, because Parse returns null for both read-only and unparsable cells. The batch
        /// action is created by the last item that produced an update, and null means there is
        /// nothing to apply.
        /// </summary>
        private IAction? PasteUpdate(Dictionary<int, string> sources, int col)
        {
            if (col >= _controller.Columns)
                return null;

            var colName = _controller.GetPropertyName(col);

            var actions = new List<IAction>();
            ISpreadInputItemVM? source = null;
            foreach (var s in sources)
            {
                var row = s.Key;
                if (row < 0 || row >= _controller.Rows)
                    continue;

                var val = _controller.Parse(row, col, s.Value);
                if (val == null)
                    continue;

                var vm = _controller.GetPropertySource(row, col);
                source = vm;

                var action = vm.GetUpdateAction(val, colName);
                if (action != null)
                    actions.Add(action);
            }

            return actions.Any() ? source!.CreateBatchAction(actions, colName) : null;
        }

        /// <summary>
        /// Copies the source row's value to the listed rows. Nothing is executed when the source
        /// row is negative, or when every listed row is out of range or yields no action.
        /// </summary>
        internal void BatchUpdate(int col, int sourceRow, IEnumerable<int> rows)
        {
            if (sourceRow < 0) return;
            var val = _controller.GetPropertyValue(sourceRow, col);
            var colName = _controller.GetPropertyName(col);

            var actions = new List<IAction>();
            ISpreadInputItemVM? source = null;
            foreach (var row in rows)
            {
                if (row < 0 || row >= _controller.Rows)
                    continue;

                var vm = _controller.GetPropertySource(row, col);
                source = vm;

                var action = vm.GetUpdateAction(val, colName);
                if (action != null)
                    actions.Add(action);
            }

            if (!actions.Any()) return;

            IAction broadCastAction = source!.CreateBatchAction(actions, colName);
            _vm.ActionManager.ExecuteAction(broadCastAction);
        }
    }
}
