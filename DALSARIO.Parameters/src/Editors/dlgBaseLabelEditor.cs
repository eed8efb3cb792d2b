using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DALSARIO.Parameters.Editors
{
    /// <summary>
    /// Dialog for choosing which labels of enum T are shown and in which order. Every value of T is
    /// listed: the current labels first, checked and in their order, then the others unchecked.
    /// Labels that CanBeMoved refuses keep their place. VisibleLabel gives the checked labels in
    /// list order.
    /// </summary>
    public abstract class dlgBaseLabelEditor<T> : Form where T : struct, Enum
    {
        private readonly CheckedListBox labelList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly List<T> items = new List<T>();

        protected dlgBaseLabelEditor(List<T> currentLabels)
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, Width = 90 };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var up = new Button { Text = "Up" };
            var down = new Button { Text = "Down" };
            var reset = new Button { Text = "Reset" };
            up.Click += (s, e) => MoveSelected(-1);
            down.Click += (s, e) => MoveSelected(1);
            reset.Click += (s, e) => Fill(GetDefaultLabels());
            buttons.Controls.AddRange(new Control[] { ok, cancel, up, down, reset });
            Controls.Add(labelList);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            StartPosition = FormStartPosition.CenterParent;
            Fill(currentLabels);
        }

        protected abstract string GetName(T item);

        protected abstract bool CanBeMoved(T item);

        protected abstract List<T> GetDefaultLabels();

        public List<T> VisibleLabel
        {
            get { return items.Where((item, i) => labelList.GetItemChecked(i)).ToList(); }
        }

        private void Fill(List<T> visible)
        {
            items.Clear();
            items.AddRange(visible);
            items.AddRange(Enum.GetValues(typeof(T)).Cast<T>().Where(item => !visible.Contains(item)));
            labelList.Items.Clear();
            foreach (var item in items)
            {
                labelList.Items.Add(GetName(item), visible.Contains(item));
            }
        }

        /// <summary>
        /// Swaps the selected label with its neighbour; nothing moves past either end, nor when
        /// either label may not be moved.
        /// </summary>
        private void MoveSelected(int step)
        {
            int from = labelList.SelectedIndex;
            int to = from + step;
            if (from < 0 || to < 0 || to >= items.Count || !CanBeMoved(items[from]) || !CanBeMoved(items[to]))
            {
                return;
            }
            bool fromChecked = labelList.GetItemChecked(from);
            bool toChecked = labelList.GetItemChecked(to);
            var item = items[from];
            items[from] = items[to];
            items[to] = item;
            labelList.Items[from] = GetName(items[from]);
            labelList.Items[to] = GetName(items[to]);
            labelList.SetItemChecked(from, toChecked);
            labelList.SetItemChecked(to, fromChecked);
            labelList.SelectedIndex = to;
        }
    }
}
