/*
 * Dialog that edits a copy of a Parameter through a tree of pages. The left tree view mirrors the
 * ParameterTree, and selecting a node puts that node's factory control in the content panel.
 * Changes from the shown factory re-evaluate enable rules and mark the dialog dirty. Closing with
 * OK and changes asks the user, then copies the working copy into the original and calls OnUpdate.
 * Answering No, or closing any other way with changes, runs OnIgnoreChanges.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using DALSARIO.OutputBase.ParameterUI.ControlFactories;
using DALSARIO.Parameters;

namespace DALSARIO.OutputBase.ParameterUI
{
    // 027's global namespace Parameter (Parameter.PondCAD) would hide the class otherwise.
    using Parameter = DALSARIO.Parameters.Parameter;

    public abstract partial class dlgParameterBase : Syncfusion.Windows.Forms.Office2007Form
    {
        /// <summary>
        /// Built once from the working copy; the view tree must keep the same child order, since
        /// updateTree pairs nodes by index and FindSelectedParameterNode matches them by name.
        /// </summary>
        ParameterTree tree;
        Syncfusion.Windows.Forms.Tools.TreeNodeAdv selectedNode;
        /// <summary>
        /// The factory whose control currently fills contentPanel and whose Change is subscribed;
        /// null when the panel is empty.
        /// </summary>
        ParametersControlFactory currPresenter;
        /// <summary>
        /// Set by any Change from the shown factory and never cleared, so it decides whether
        /// closing asks about overwriting.
        /// </summary>
        bool dirty;
        Parameter original;
        Parameter workingCopy;
        protected abstract void OnUpdate(ParameterTree updateTree, Parameter updated);

        public dlgParameterBase(Parameter para, DALSARIO.OutputBase.ParameterUI.ParametersProvider source)
        {
            original = para;

            // copy original parameters. Editing happens on the copy:
            workingCopy = new Parameter();
            workingCopy.CopyFrom(original);

            // The tree and its factories bind to workingCopy, so all page edits land in the copy
            // until a confirmed close.
            tree = source.CreateParameterTree(workingCopy);
            InitializeComponent();
        }

        private void dlgParameter_Load(object sender, EventArgs e)
        {
            PopulateTree(categoryTree.Root, tree.Root);
            categoryTree.AfterSelect += TreeSelectedNodeChanged;
            categoryTree.HideSelection = false;
            categoryTree.InactiveSelectedNodeBackground = new Syncfusion.Drawing.BrushInfo(Color.LightSkyBlue);
            categoryTree.SelectedNodeBackground = new Syncfusion.Drawing.BrushInfo(Color.LightSkyBlue);
            categoryTree.SelectedNodeForeColor = Color.Black;
            categoryTree.SelectedNode = categoryTree.Nodes[0];
            // Shows the first node's page; if AfterSelect already handled this selection, the
            // repeat returns early because the presenter is unchanged.
            TreeSelectedNodeChanged(null, null);
            categoryTree.Refresh();
        }

        [Obsolete]
        void PopulateTree(Syncfusion.Windows.Forms.Tools.TreeViewAdv view, ParameterTreeNode item)
        {
            foreach (var child in item.Children)
            {
                var viewItem = new Syncfusion.Windows.Forms.Tools.TreeNodeAdv(child.Value);
                view.Nodes.Add(viewItem);
                if(child.EnabledPredicate != null && !child.EnabledPredicate(workingCopy))
                {
                    viewItem.Enabled = false;
                }
                PopulateTree(viewItem, child);
            }
        }
        /// <summary>
        /// Adds one view node per child in the same order, disabled when its rule rejects the
        /// working copy, then recurses.
        /// </summary>
        void PopulateTree(Syncfusion.Windows.Forms.Tools.TreeNodeAdv view, ParameterTreeNode item)
        {
            foreach (var child in item.Children)
            {
                var viewItem = new Syncfusion.Windows.Forms.Tools.TreeNodeAdv(child.Value);
                view.Nodes.Add(viewItem);
                if (child.EnabledPredicate != null && !child.EnabledPredicate(workingCopy))
                {
                    viewItem.Enabled = false;
                }
                PopulateTree(viewItem, child);
            }
        }

        void updateTree()
        {
            updateTree(categoryTree.Root, tree.Root);
        }

        /// <summary>
        /// Walks both trees in parallel by index, so view.Nodes[2] pairs with item.Children[2]; a
        /// selected node that becomes disabled is deselected first.
        /// </summary>
        void updateTree(Syncfusion.Windows.Forms.Tools.TreeNodeAdv view, ParameterTreeNode item)
        {
            for (int j = 0; j < view.Nodes.Count; j++)
            {
                if (item.Children[j].EnabledPredicate != null)
                {
                    bool enabled = item.Children[j].EnabledPredicate(workingCopy);
                    if (!enabled)
                    {
                        if (categoryTree.SelectedNode == view.Nodes[j])
                        {
                            categoryTree.SelectedNode = null;
                        }
                    }
                    view.Nodes[j].Enabled = enabled;
                }
                updateTree(view.Nodes[j], item.Children[j]);
            }
        }

        void Parameter_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Flushes the visible page into the working copy before anything is copied back.
            if (currPresenter != null) currPresenter.Save();

            if (!this.dirty)
                return;

            if (this.DialogResult == DialogResult.OK)
            {
                DialogResult userChoice =
                    MessageBox.Show("Do you want to overwrite existing parameter settings?",
                    "Overwrite Settings", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (userChoice == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
                else if (userChoice == DialogResult.Yes)
                {
                    // A subclass can veto the update, which keeps the dialog open.
                    if (!(ConfirmUpdate(original, tree, workingCopy)))
                    {
                        e.Cancel = true;
                        return;
                    }

                    // Writes the edits into the object the caller passed in, then lets the
                    // subclass react.
                    this.workingCopy.CopyTo(this.original);


                    OnUpdate(tree, this.workingCopy);
                }
                else if (userChoice == DialogResult.No)
                {
                    OnIgnoreChanges();
                }
            }
            else
            {
                this.OnIgnoreChanges();
            }

        }

        protected virtual void OnIgnoreChanges()
        {
        }

        protected virtual bool ConfirmUpdate(Parameter original, ParameterTree updateTree, Parameter updated)
        {
            return true;
        }

        void btnLoadDefault_Click(object sender, EventArgs e)
        {
            this.workingCopy.LoadDefaults();
            // With the default DataChanged, each factory raises Change and becomes edited; only
            // the shown factory is subscribed, so its event is what sets the dialog's dirty flag.
            foreach (var node in tree.AllNodes)
            {
                node.Presenter?.DataChanged(); // forces repopulating of datatable (in spreadsheet...) and marks as dirty (so that ConfirmUpdate gets called)
            }
            if (currPresenter != null) ChangeControl(currPresenter);
        }

        /// <summary>
        /// Resolves the selected view node to its parameter node and decides what the panel shows.
        /// No selection or a placeholder clears it, the page already shown or a factory with no
        /// control leaves it, and otherwise the new page appears.
        /// </summary>
        void TreeSelectedNodeChanged(object sender, EventArgs e)
        {
            selectedNode = categoryTree.SelectedNode;
            if (selectedNode == null)
            {
                ClearPanel();
                return;
            }

            ParameterTreeNode actualNode = FindSelectedParameterNode();
            
            if (actualNode.Presenter == null) // not a presenter node --> no controls
            {
                ClearPanel();
                return;
            }

            if (actualNode.Presenter == currPresenter)
            {
                return;
            }

            if (actualNode.Presenter.GetControl() == null) // caution : causes controls to be loaded.
            {
                // the node does not have controls at this time.
                return;
            }

            if (actualNode.Presenter != currPresenter)
            {
                ChangeControl(actualNode.Presenter);
            }
        }

        private void ClearPanel()
        {
            // Unsubscribing stops the previous page's edits from reaching Parameter_Change once it
            // is no longer shown.
            contentPanel.Controls.Clear();
            if (currPresenter != null)
            {
                currPresenter.Change -= Parameter_Change;
                currPresenter = null;
            }
        }

        private void ChangeControl(ParametersControlFactory presenter)
        {

            var control = presenter.GetControl();
            if (control == null) return;
            ClearPanel();
            currPresenter = presenter;
            control.Dock = System.Windows.Forms.DockStyle.Fill;
            contentPanel.Controls.Add(control);
            // Subscribed after GetControl, so a Change raised by that reload does not reach
            // Parameter_Change.
            currPresenter.Change += Parameter_Change;
        }

        ParameterTreeNode FindSelectedParameterNode()
        {
            // Collects names from the selected node up to the view root, then descends the
            // parameter tree by name. For Text under Reporting, the stack holds Text then
            // Reporting and is enumerated Reporting, Text.
            Stack<string> parentNames = new Stack<string>();

            var curr = selectedNode;
            do
            {
                parentNames.Push(curr.Text);
                curr = curr.Parent;
            } while (curr != categoryTree.Root);

            var thisParaNode = tree.Root;
            foreach (var name in parentNames)
            {
                thisParaNode = thisParaNode.FindChild(name);
            }
            return thisParaNode;
        }

        void Parameter_Change(object sender, EventArgs e)
        {
            // Edits can change which pages are enabled, so the rules are re-evaluated before the
            // dialog is marked dirty.
            updateTree();
            dirty = true;
        }

        protected string WorkingDirectory { get; set; }
        protected string ParamExtension { get; set; }

        private void btnSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog ofd = new SaveFileDialog())
            {
                string workdir = WorkingDirectory;
                ofd.InitialDirectory = workdir;
                // With WorkingDirectory C:\Proj and ParamExtension par, this suggests
                // C:\Proj\Parameter.par and filters on *.par.
                ofd.FileName = workdir + @"\Parameter." + ParamExtension;
                ofd.Filter = "Parameter file (*." + ParamExtension + ")|*." + ParamExtension;
                if (ofd.ShowDialog() == DialogResult.OK)
                {

                    FileStream fileStream = null;
                    BinaryWriter bWriter = null;
                    try
                    {
                        fileStream = File.Create(ofd.FileName);
                        bWriter = new BinaryWriter(fileStream);

                        // Saves the working copy, so unconfirmed edits are written as well.
                        this.workingCopy.Serialize(bWriter);

                        bWriter.Close(); fileStream.Close();
                    }
                    catch
                    {
                        // Any exception during creating or writing ends in this message; finally
                        // closes the writer and stream either way.
                        MessageBox.Show("Error saving parameter!", "Error");
                    }
                    finally
                    {
                        bWriter?.Close(); fileStream?.Close();
                    }
                }
            }
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.InitialDirectory = WorkingDirectory;
                ofd.DefaultExt = ParamExtension;
                ofd.Filter = "Parameter file (*." + ParamExtension + ")|*." + ParamExtension;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    FileStream fileStream = null;
                    BinaryReader bReader = null;
                    try
                    {
                        fileStream = File.Open(ofd.FileName, FileMode.Open);
                        bReader = new BinaryReader(fileStream);

                        // Loads straight into the working copy; the original changes only on a
                        // confirmed OK close.
                        this.workingCopy.Deserialize(bReader);

                        this.workingCopy.MapLegacySewNetDiameters(true);

                        // forces repopulating of datatable (in spreadsheet...) and marks as dirty (so that ConfirmUpdate gets called)
                        foreach (var node in tree.AllNodes)
                        {
                            node.Presenter?.DataChanged(); 
                        }

                        //there could have been changes to the structure of the tree:
                        categoryTree.SelectedNode = categoryTree.Nodes[0];
                        // The first view node is selected and the current page is reloaded, then
                        // the selection handler runs to show the page for the new selection.
                        if (currPresenter != null) ChangeControl(currPresenter);
                        TreeSelectedNodeChanged(null, null);
                    }
                    catch
                    {
                        MessageBox.Show("Error loading parameter!", "Error");
                    }
                    finally
                    {
                        bReader?.Close(); fileStream?.Close();
                    }
                }
            }
        }
    }
}
