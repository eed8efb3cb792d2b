using System.Linq;
using System.Windows.Forms;
using DALSARIO.BrivoVik.UIEditor;
using DALSARIO.OutputBase;
using DALSARIO.Parameters.Road;
using DALSARIO.RenviTra.Engine;
using Syncfusion.WinForms.DataGrid;
using Xunit;

namespace DALSARIO.BrivoVik.Tests
{
    /// <summary>The design-standard dialogs opened from the property grid on a road's line.</summary>
    public class DesignStandardDialogTests
    {
        private static ConstructionLineFacade FirstLine(ParaRoad.StandardType standards, out Project project)
        {
            project = Roads.NewProject();
            project.Parameter.RoadDesign.DesignStandards = standards;
            project.UpdateFromParams();
            project.LoadHorzInputDefaults();
            var road = Roads.Click(project, 0, 0, 200, 0);
            return new ConstructionLineFacade(project, road.HorzLines[0]);
        }

        /// <summary>
        /// Opens the editor on the facade; once the dialog shows, checks that the facade's standard
        /// is preselected in the urban grid, picks the location's grid, clicks the given cell and
        /// presses OK. Returns the editor's label.
        /// </summary>
        private static object Choose(ConstructionLineFacade line, int preselectedRow, string location, int row, string column)
        {
            object label = null;
            Roads.Answer(() => label = new DesignStandardUIEditor().EditValue(new Roads.Context(line), null, null),
                "Design Standards", dialog =>
                {
                    var grids = Roads.Find<SfDataGrid>(dialog).ToList();
                    var urban = grids.Single(g => g.Columns["0"].HeaderText == "I");
                    Assert.True(urban.Visible);
                    Assert.Equal(preselectedRow, urban.SelectedIndex);
                    Assert.Equal("1", urban.CurrentCell.Column.MappingName);
                    Roads.Find<RadioButton>(dialog).Single(b => b.Text == location).Checked = true;
                    var grid = grids.Single(g => g.Visible);
                    grid.SelectCell(row, column);
                    Roads.Find<Button>(dialog).First(b => b.Text == "OK").PerformClick();
                });
            return label;
        }

        [Fact]
        public void TheDialogOpensOnTheLinesStandardAndAppliesTheChosenOne()
        {
            // New lines are urban U1 roads in type II areas. The V2 dialog lists U6 to U1, one row
            // each, with a speed column per area type.
            var line = FirstLine(ParaRoad.StandardType.V2, out _);
            Assert.Equal("U1", line.DesignStandardID);
            var label = Choose(line, 5, "Urban", 3, "0");
            Assert.Equal("Urban [U3]: Type I", label);
            Assert.Equal(RoadCategory.CollectorStreet, line.Category);
            Assert.Equal(60, line.UserDesignSpeed);
        }

        [Fact]
        public void TheFirstStandardsDialogListsEachCategoryOfAStandardAndLabelsWithIt()
        {
            var line = FirstLine(ParaRoad.StandardType.V1, out var project);
            // U1 is the last of ten urban rows. In the rural grid, R6 expressway comes first, then
            // R5 highway, R5 primary road...; the third speed column is mountainous terrain.
            var label = Choose(line, 9, "Rural", 1, "2");
            Assert.Equal("Rural [R5]: Highway - Mountainous", label);
            Assert.Equal(TypeOfLocation.Rural, line.LocationType);
            Assert.Equal(70, line.UserDesignSpeed);
            Assert.True(project.CanUndo);
        }
    
        [Fact]
        public void ACellOutsideTheSpeedColumnsIsRefusedAndCancelKeepsTheStandard()
        {
            var line = FirstLine(ParaRoad.StandardType.V2, out _);
            System.Collections.Generic.List<string> shown = null;
            object label = null;
            Roads.Answer(() => label = new DesignStandardUIEditor().EditValue(new Roads.Context(line), null, null),
                "Design Standards", dialog =>
                {
                    var grid = Roads.Find<SfDataGrid>(dialog).Single(g => g.Visible);
                    grid.SelectCell(2, grid.Columns[0].MappingName);
                    shown = Roads.Messages(() => Roads.Find<Button>(dialog).First(b => b.Text == "OK").PerformClick());
                    Assert.True(dialog.Visible);
                    Roads.Find<Button>(dialog).First(b => b.Text == "Cancel").PerformClick();
                });
            Assert.StartsWith("The selection must be one of the cells in white", Assert.Single(shown));
            Assert.Equal("Urban [U1]: Type II", label);
            Assert.Equal("U1", line.DesignStandardID);
        }

        [Fact]
        public void OkOnTheFirstStandardsGridWithNoCellChosenAsksForACell()
        {
            var line = FirstLine(ParaRoad.StandardType.V1, out _);
            System.Collections.Generic.List<string> shown = null;
            Roads.Answer(() => new DesignStandardUIEditor().EditValue(new Roads.Context(line), null, null),
                "Design Standards", dialog =>
                {
                    // The line is urban, so the rural grid has no cell chosen.
                    Roads.Find<RadioButton>(dialog).Single(b => b.Text == "Rural").Checked = true;
                    shown = Roads.Messages(() => Roads.Find<Button>(dialog).First(b => b.Text == "OK").PerformClick());
                    Roads.Find<Button>(dialog).First(b => b.Text == "Cancel").PerformClick();
                });
            Assert.StartsWith("The selection must be one of the cells in white", Assert.Single(shown));
            Assert.Equal(TypeOfLocation.Urban, line.LocationType);
        }

        [Fact]
        public void AnInstanceWithNoStandardGetsTheDefaultLabel()
        {
            Assert.Equal("Rural []: ", new DesignStandardUIEditor().EditValue(new Roads.Context("not a road"), null, null));
        }
    }
}
