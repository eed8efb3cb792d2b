using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DALSARIO.OutputBase.Control;
using DALSARIO.OutputBase.ParameterUI.ControlFactories;
using DALSARIO.OutputBase.Presenter;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Parameters.Road;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Enums;
using Syncfusion.WinForms.DataGrid.Events;
using Xunit;
using TableEntry = DALSARIO.Parameters.Road.LongSectDetailLayers.TableEntry;
using LineLayerEnum = DALSARIO.Parameters.LoopWin.LineLayerEnum;

namespace DALSARIO.OutputBase.Tests
{
    /// <summary>The layer grids of the parameter pages: loading, colour picks, row moves and saving.</summary>
    public class LayerControlTests
    {
        /// <summary>
        /// Builds a click on the Color column. Grid row indexes count the header as row 0, so row 1
        /// is the first record and row 2 the second.
        /// </summary>
        private static CellClickEventArgs ColorClick(SfDataGrid grid, int rowIndex)
            => new CellClickEventArgs(new DataRowBase(rowIndex, RowType.DefaultRow), new DataColumnBase(grid.Columns["Color"]));

        [Fact]
        public void PickedColourIsStoredOnTheLayerOfTheClickedRow()
        {
            // Two layers, so a click on the second record can be shown to leave the first one
            // untouched.
            var lines = new Dictionary<LineLayerEnum, DetailLineLayer> { { LineLayerEnum.GroundLevel, new DetailLineLayer() }, { LineLayerEnum.PipeLine, new DetailLineLayer() } };
            var lineControl = new LineDetailingLayer();
            var linePresenter = new LineDetailingLayerPresenter<LineLayerEnum>(lines, lineControl, lineControl.sfSpread1);
            // Load fills the grid. Without it there are no records for the click to reach.
            linePresenter.Load();
            Assert.Equal(2, lineControl.sfSpread1.View.Records.Count);

            // Row 2 is the second record: the header takes row 0.
            linePresenter.SaveColorToLayer(lineControl, ColorClick(lineControl.sfSpread1, 2), Color.Red);
            Assert.Equal(Color.Red, lines[LineLayerEnum.PipeLine].PenSystemColor);
            // Only the layer behind the clicked row takes the colour.
            Assert.NotEqual(Color.Red, lines[LineLayerEnum.GroundLevel].PenSystemColor);

            var solids = new Dictionary<SolidLayerEnum, DetailSolidLayer> { { SolidLayerEnum.Cut, new DetailSolidLayer() }, { SolidLayerEnum.Fill, new DetailSolidLayer() } };
            var solidControl = new SolidLayerControl();
            var solidPresenter = new SolidLayerPresenter(solids, solidControl);
            solidPresenter.Load();
            // Row 1 is the first record, which is the first entry put in the dictionary, so the
            // colour lands on Cut.
            solidPresenter.SaveColorToLayer(solidControl, ColorClick(solidControl.sfSpread1, 1), Color.Blue);
            Assert.Equal(Color.Blue, solids[SolidLayerEnum.Cut].PenSystemColor);
        }

        [Fact]
        public void TextLayerGridShowsTheLayersAndTheirVisibilityColumn()
        {
            var texts = new Dictionary<LineLayerEnum, DetailTextLayer> { { LineLayerEnum.Table, new DetailTextLayer { Name = "Table" } } };
            // GetControl builds and loads the grid itself, so no separate Load call is made here.
            var factory = new TextDetailingLayerControlFacory<LineLayerEnum>(() => texts);
            var control = (TextDetailingLayer)factory.GetControl();

            Assert.Equal("Table", ((DetailTextLayer)control.sfSpread1.View.Records.Single().Data).Name);
            Assert.Equal("Visible", control.sfSpread1.Columns["IsVisible"].HeaderText);
            // The colour cell cannot be edited in place. Colours reach a layer through
            // SaveColorToLayer instead.
            Assert.False(control.sfSpread1.Columns["Color"].AllowEditing);
        }

        /// <summary>
        /// From row 1 the first button moves the entry to row 0 and the second moves it to row 2.
        /// From row 0 the first button leaves it at row 0, because the top row has nowhere to go.
        /// </summary>
        [Theory]
        [InlineData("Ç", 1, 0)]
        [InlineData("È", 1, 2)]
        [InlineData("Ç", 0, 0)]
        public void TableRowsMoveInTheContainerAndStaySelected(string button, int selected, int expected)
        {
            var layers = new LongSectDetailLayers();
            // Container order taken before the click, so the moved entry can be found again by
            // identity afterwards.
            var order = Enumerable.Range(0, layers.Count).Select(i => layers[i]).ToList();
            var control = (TableControl<TableEntry>)new TableControlFactory<TableEntry>(layers).GetControl();
            control.sfLayer.SelectedIndex = selected;

            Dialogs.Find<Button>(control).Single(b => b.Text == button).PerformClick();

            Assert.Equal(expected, control.sfLayer.SelectedIndex);
            // The move happens in the container itself, not only in the grid.
            Assert.Equal(order[selected], layers[expected]);
            // After a move the grid shows the records in the container's OrderedList order.
            Assert.Equal(layers.OrderedList().Select(l => l.Description), control.sfLayer.View.Records.Select(r => ((TableLayer)r.Data).Description));
        }

        [Fact]
        public void LastTableRowDoesNotMoveDown()
        {
            var layers = new LongSectDetailLayers();
            var last = layers[layers.Count - 1];
            var control = (TableControl<TableEntry>)new TableControlFactory<TableEntry>(layers).GetControl();
            control.sfLayer.SelectedIndex = layers.Count - 1;

            Dialogs.Find<Button>(control).Single(b => b.Text == "È").PerformClick();

            Assert.Equal(last, layers[layers.Count - 1]);
        }

        /// <summary>
        /// Smallest subclass that fills and reads the table. The grid event handlers are left
        /// empty, and the saved names are recorded in Saved so the test can see what a save wrote.
        /// </summary>
        private class InputLayers : BaseInputLayerControl<List<string>>
        {
            public readonly List<string> Saved = new List<string>();
            /// <summary>
            /// Values go in column order: check box, layer name, colour, text height, tag. The tag
            /// repeats the name.
            /// </summary>
            protected override void DoLoadLayer(List<string> layers) => layers.ForEach(l => layerDataTable.Rows.Add(true, l, "Red", 10, l));
            protected override void DoSaveLayer(List<string> layers) => Saved.AddRange(layerDataTable.Rows.Cast<DataRow>().Select(r => (string)r["Layer Name"]));
            protected override void SfLayer_QueryCellStyle(object sender, QueryCellStyleEventArgs e) { }
            protected override void SfLayer_CurrentCellBeginEdit(object sender, CurrentCellBeginEditEventArgs e) { }
            protected override void SfLayer_CurrentCellValidating(object sender, CurrentCellValidatingEventArgs e) { }
            public SfDataGrid Grid => sfLayer;
        }

        [Fact]
        public void InputLayerGridSavesOnlyAfterALoad()
        {
            var control = new InputLayers();
            var layers = new List<string> { "Road", "Drain" };
            // A save before any load writes nothing.
            control.SaveLayer(layers);
            Assert.Empty(control.Saved);

            // The factory loads the rows in GetControl, and Save pushes them back to the list.
            var factory = new BaseInputLayerControlFactory<List<string>>(layers, control);
            factory.GetControl();
            factory.Save();
            Assert.Equal(layers, control.Saved);

            // The columns come from the table; the tag column is kept but not shown.
            Assert.Equal(new[] { "CheckBoxCol", "Layer Name", "Colour", "Text Height", "Tag" }, control.Grid.Columns.Select(c => c.MappingName));
            // A width of 0 keeps the tag column in the grid but out of sight.
            Assert.Equal(0, control.Grid.Columns["Tag"].Width);
            Assert.False(control.Grid.Columns["Layer Name"].AllowEditing);
        }

        [Fact]
        public void CellValuesAreFoundByRowIndexRecordIndexAndTag()
        {
            var table = new DataTable();
            table.Columns.Add("Tag");
            table.Columns.Add("Value");
            table.Rows.Add("A", "1");
            table.Rows.Add("B", "2");
            table.Rows.Add("A", "3");
            var grid = new SfDataGrid { DataSource = table };

            // GetCellValue takes a grid row index, so row 0 is the header and gives DBNull, and
            // row 2 is the second record.
            Assert.Equal(DBNull.Value, grid.GetCellValue(0, "Value"));
            Assert.Equal("2", grid.GetCellValue(2, "Value"));
            // GetCellValue_Record counts records from 0, so record 1 is the same row as grid row
            // 2.
            Assert.Equal("2", grid.GetCellValue_Record(1, "Value"));
            // A row index past the end gives DBNull rather than throwing.
            Assert.Equal(DBNull.Value, grid.GetCellValue(9, "Value"));

            grid.SelectCell(2, "Value");
            Assert.Equal(2, grid.SelectedIndex);

            // SetCellValue writes every row with the given tag, so both "A" rows change.
            table.SetCellValue("Value", "A", "9");
            Assert.Equal(new[] { "9", "2", "9" }, table.Rows.Cast<DataRow>().Select(r => (string)r["Value"]));
            Assert.Equal("2", table.GetCellValue("Value", "B"));
            // A tag no row holds gives DBNull.
            Assert.Equal(DBNull.Value, table.GetCellValue("Value", "C"));
        }

        [Fact]
        public void BranchSelectionReturnsTheCheckedBranches()
        {
            // Each string is one item. Commas inside "A1,A2," do not split it.
            using (var form = new BranchSelection(new List<string> { "A1,A2,", "B1,", "All" }))
            {
                form.Show();
                // "Select All" checks every item. Unchecking item 1 then leaves items 0 and 2,
                // which are returned in list order.
                Dialogs.Find<RadioButton>(form).Single(b => b.Text == "Select All").Checked = true;
                Dialogs.Find<CheckedListBox>(form).Single().SetItemChecked(1, false);
                Dialogs.Find<Button>(form).Single(b => b.Text == "OK").PerformClick();

                Assert.Equal(new[] { 0, 2 }, form.SelectedIndex);
                Assert.Equal(new[] { "A1,A2,", "All" }, form.SelectedItem);
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
        }
    }
}
