/*
 * Moves a list of names into a checked list box on a BranchSelection form and, on confirmation,
 * copies back which entries were checked, both by position and by text. Load fills the box from
 * AllItems, the two select methods check or uncheck every entry, and OK captures the result and
 * sets the form's DialogResult.
 */
using DALSARIO.OutputBase.Control;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DALSARIO.OutputBase.Presenter
{
    public class BranchSelectionPresenter
    {
        #region Properties
        public BranchSelection BranchForm { get; private set; }
        public List<string> AllItems { get; set; }
        /// <summary>
        /// Selected Indexes, that will be loaded
        /// </summary>
        public List<int> SelectedIndexes { get; private set; }
        public List<string> SelectedItems { get; private set; }
        #endregion

        #region Constructor
        public BranchSelectionPresenter(BranchSelection branchSelection, List<string> allItems)
        {
            BranchForm = branchSelection;
            AllItems = allItems;
        }
        #endregion


        #region Methods

        public void OK()
        {
            // Fresh lists are made on each call, so earlier selections are dropped; before the
            // first OK both properties stay null.
            SelectedIndexes = new List<int>();
            SelectedItems = new List<string>();
            // Indices and items are read separately, but both follow the box's order, so
            // SelectedIndexes[i] pairs with SelectedItems[i].
            foreach (int item in BranchForm.checkedListBox1.CheckedIndices)
            {
                SelectedIndexes.Add(item);
            }
            foreach (object item in BranchForm.checkedListBox1.CheckedItems)
            {
                SelectedItems.Add((string)item);
            }
            BranchForm.DialogResult = DialogResult.OK;
        }

        public void Load()
        {

            BranchForm.checkedListBox1.Items.Clear();
            // Clearing first keeps repeated Load calls from duplicating entries; the cast builds
            // the object array that AddRange expects.
            BranchForm.checkedListBox1.Items.AddRange(AllItems.Select(item => (object)item).ToArray());
        }

        public void SelectAllChanged()
        {

            for (int i = 0; i < BranchForm.checkedListBox1.Items.Count; i++)
            {
                BranchForm.checkedListBox1.SetItemChecked(i, true);
            }
        }

        public void SelectNoneChanged()
        {
            for (int i = 0; i < BranchForm.checkedListBox1.Items.Count; i++)
            {
                BranchForm.checkedListBox1.SetItemChecked(i, false);
            }
        }
        #endregion
    }
}
