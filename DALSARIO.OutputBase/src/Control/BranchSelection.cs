/*
 * Implements a form that shows a list of names with check boxes, Select All and Select None radio
 * buttons, and an OK button. Each event handler passes straight to a BranchSelectionPresenter
 * built over this form and the given items.
 */
using DALSARIO.OutputBase.Presenter;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DALSARIO.OutputBase.Control
{
    public partial class BranchSelection : Form
    {
        private BranchSelectionPresenter presenter;

        /// <summary>
        /// The selected items of the form
        /// </summary>
        public List<int> SelectedIndex => presenter.SelectedIndexes;
        /// <summary>
        /// Both properties read the presenter again on each access rather than keeping a copy here.
        /// </summary>
        public List<string> SelectedItem => presenter.SelectedItems;

        /// <summary>
        /// The constructor to show the form
        /// </summary>
        /// <param name="allItems">The items to be shown</param>
        public BranchSelection(List<string> allItems)
        {
            InitializeComponent();
            // Built after InitializeComponent, so the controls already exist when the presenter
            // receives this form.
            presenter = new BranchSelectionPresenter(this, allItems);
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            presenter.OK();
        }

        private void BranchSelection_Load(object sender, EventArgs e)
        {
            presenter.Load();
        }

        private void selectNoneButton_CheckedChanged(object sender, EventArgs e)
        {
            presenter.SelectNoneChanged();
        }

        private void selectAllButton_CheckedChanged(object sender, EventArgs e)
        {
            presenter.SelectAllChanged();
        }
    }
}
