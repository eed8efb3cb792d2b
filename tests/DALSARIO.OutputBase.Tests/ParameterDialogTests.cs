using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DALSARIO.OutputBase.Control;
using DALSARIO.OutputBase.ParameterUI;
using DALSARIO.OutputBase.ParameterUI.ControlFactories;
using DALSARIO.Parameters;
using Syncfusion.Windows.Forms.Tools;
using Xunit;
using LineLayerEnum = DALSARIO.Parameters.LoopWin.LineLayerEnum;

namespace DALSARIO.OutputBase.Tests
{
    using Parameter = DALSARIO.Parameters.Parameter;

    /// <summary>The parameter dialog built from a parameter tree, and the tree and factory rules it rests on.</summary>
    public class ParameterDialogTests
    {
        /// <summary>
        /// The project tree adds a layer page and a "Pond" node with no page that is enabled only
        /// when the project name is "Pond". The shared tree is empty.
        /// </summary>
        private class Provider : ParametersProvider
        {
            public readonly Dictionary<LineLayerEnum, DetailLineLayer> Lines = new Dictionary<LineLayerEnum, DetailLineLayer>
            {
                { LineLayerEnum.GroundLevel, new DetailLineLayer { Name = "Ground" } },
                { LineLayerEnum.PipeLine, new DetailLineLayer { Name = "Pipe" } },
            };

            public override ParameterTree CreateProjectParameterTree(Parameter para)
            {
                var tree = new ParameterTree();
                tree.Root.AddChild(new ParameterTreeNode("Layers", new LineDetailingLayerControlFacory<LineLayerEnum>(() => Lines)));
                tree.Root.AddChild(new ParameterTreeNode("Pond") { EnabledPredicate = p => p.General.ProjectName == "Pond" });
                return tree;
            }

            public override ParameterTree CreateSharedParameterTree(Parameter para) => new ParameterTree();
        }

        /// <summary>
        /// Keeps what OnUpdate receives, so a test can tell whether an update ran at all.
        /// </summary>
        private class Dialog : dlgParameterBase
        {
            public Parameter Updated;
            public Dialog(Parameter para) : base(para, new Provider()) { }
            protected override void OnUpdate(ParameterTree updateTree, Parameter updated) => Updated = updated;
        }

        /// <summary>
        /// The current page is the single child of the panel with the FixedSingle border. When no
        /// page is shown the result is null.
        /// </summary>
        private static System.Windows.Forms.Control Page(Form dialog)
            => Dialogs.Find<Panel>(dialog).Single(p => p.BorderStyle == BorderStyle.FixedSingle).Controls.Cast<System.Windows.Forms.Control>().SingleOrDefault();

        [Fact]
        public void DialogForAParameterSetShowsItsFields()
        {
            var para = new Parameter();
            para.General.ProjectName = "Bridge";
            using (var dialog = new Dialog(para))
            {
                dialog.Show();
                var tree = Dialogs.Find<TreeViewAdv>(dialog).Single();
                // The dialog puts "Project Information" before the provider's nodes and
                // "Reporting" and "Exporting" after them.
                Assert.Equal(new[] { "Project Information", "Layers", "Pond", "Reporting", "Exporting" }, tree.Nodes.Select(n => n.Text));
                // "Pond" is disabled because its predicate needs the project name "Pond", and here
                // it is "Bridge".
                Assert.False(tree.Nodes[2].Enabled);

                // The first page edits a copy of the general settings, not the caller's object.
                var general = (ParaGeneral)((PropertyGrid)Page(dialog)).SelectedObject;
                Assert.Equal("Bridge", general.ProjectName);
                Assert.NotSame(para.General, general);

                tree.SelectedNode = tree.Nodes[1];
                var lines = (LineDetailingLayer)Page(dialog);
                Assert.Equal(new[] { "Ground", "Pipe" }, lines.sfSpread1.View.Records.Select(r => ((DetailLineLayer)r.Data).Name));

                // The first page under "Reporting" lists one grid record per text style of the
                // parameter set.
                tree.SelectedNode = tree.Nodes[3].Nodes[0];
                var styles = (TextStyleCollectionControl)Page(dialog);
                Assert.Equal(para.Report.TextStyles.Count, Dialogs.Find<Syncfusion.WinForms.DataGrid.SfDataGrid>(styles).Single().View.Records.Count);

                // A node without a page clears the panel.
                tree.SelectedNode = tree.Nodes[2];
                Assert.Null(Page(dialog));
                dialog.Close();
            }
        }

        /// <summary>
        /// After "Default", the caller's project name changes only when OK is confirmed with "Yes".
        /// A "No" answer or Cancel leaves it at "Bridge".
        /// </summary>
        [Theory]
        [InlineData(DialogResult.OK, "Yes", "My Job Description")]
        [InlineData(DialogResult.OK, "No", "Bridge")]
        [InlineData(DialogResult.Cancel, null, "Bridge")]
        public void ChangesReachTheCallerOnlyWhenConfirmed(DialogResult result, string answer, string projectName)
        {
            var para = new Parameter();
            para.General.ProjectName = "Bridge";
            using (var dialog = new Dialog(para))
            {
                dialog.Show();
                Dialogs.Find<Button>(dialog).Single(b => b.Text == "Default").PerformClick();
                dialog.DialogResult = result;
                // With Cancel no question is asked, so the dialog is simply closed.
                if (answer == null) dialog.Close();
                else Dialogs.Answer(dialog.Close, answer);

                Assert.Equal(projectName, para.General.ProjectName);
                // OnUpdate runs only on the "Yes" answer.
                Assert.Equal(answer == "Yes", dialog.Updated != null);
            }
        }

        [Fact]
        public void TreeNodesKeepTheirParentsAndDirtyState()
        {
            var tree = new ParameterTree();
            var child = new ParameterTreeNode("A", new PropertyGridFactory(new object()));
            var other = new ParameterTree();
            other.Root.AddChild(child);
            // AddChildren moves the other tree's nodes under this root and makes this root their
            // parent.
            tree.Root.AddChildren(other);
            // Index 0 puts "B" ahead of the nodes already there.
            tree.Root.InsertChild(0, new ParameterTreeNode("B"));
            Assert.Same(tree.Root, child.Parent);
            Assert.Equal(new[] { "B", "A" }, tree.AllNodes.Select(n => n.Value));

            Assert.False(child.IsDirty);
            // A change reported through the node's presenter marks the node dirty.
            child.Presenter.DataChanged();
            Assert.True(child.IsDirty);

            // Removing a child by name also clears its Parent.
            tree.Root.RemoveChild("A");
            Assert.Null(child.Parent);
            Assert.Null(tree.Root.FindChild("A"));
        }

        [Fact]
        public void ConditionalFactoryShowsThePageForTheCurrentValueAndForwardsItsChanges()
        {
            string mode = "grid";
            var grid = new PropertyGridFactory(new object());
            // addOption returns the factory, so options can be chained.
            var conditional = new ConditionalControlFactory<string>(() => mode).addOption("grid", grid);

            Assert.IsType<PropertyGrid>(conditional.GetControl());
            // An edit on the shown option is forwarded, so the conditional factory reports
            // ContentEdited.
            grid.DataChanged();
            Assert.True(conditional.ContentEdited);

            mode = "none";
            // A value that has no option gives no control.
            Assert.Null(conditional.GetControl());
        }
    }
}
