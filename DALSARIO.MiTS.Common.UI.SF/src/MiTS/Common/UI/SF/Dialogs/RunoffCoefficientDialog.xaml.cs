/*
 * Shows a fixed, read-only table of runoff coefficients by land use in a Syncfusion grid and
 * passes a clicked coefficient to the view model. The constructor builds every cell in code: two
 * header rows, merged label cells, group borders, and minor- and major-system values. The click
 * handler calls Select on a RunoffCoefficientDialogVM, which must already be the data context
 * because this class never sets it.
 */
using DALSARIO.MiTS.Common.VM.Dialogs;
using Syncfusion.UI.Xaml.Grid;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for RunoffCoefficientDialog.xaml
    /// </summary>
    public partial class RunoffCoefficientDialog : UserControl
    {
        public RunoffCoefficientDialog()
        {
            InitializeComponent();

            // Four columns: an indent column, a sub-category column, then the minor- and
            // major-system coefficients; the first two rows are headers.
            grid.Model.ColumnCount = 4;
            grid.Model.RowCount = 20;
            grid.Model.HeaderRows = 2;
            grid.Model.HeaderColumns = 0;
            // Each addressed cell, rows 0 to 21 in all four columns, is made read-only, so the
            // table cannot be edited and only clicks reach the view model.
            for (int i = 0; i < 22; ++i)
            {
                for (int j = 0; j < 4; ++j)
                {
                    grid.Model[i, j].ReadOnly = true;
                }
            }
            // Column 0 stays narrow so sub-category names in column 1 appear indented beneath
            // group labels, which span columns 0 and 1 through the merged cells below.
            grid.ColumnWidths[0] = 20;
            grid.ColumnWidths[1] = 240;
            grid.ColumnWidths[2] = 120;
            grid.ColumnWidths[3] = 120;

            grid.RowHeights[1] *= 2; // make 2nd. header row double height

            // CoveredCellInfo takes top row, left column, bottom row, right column; this merges
            // the top-left 2x2 block so Landuse fills both header rows.
            grid.Model.CoveredCells.Add(new Syncfusion.Windows.Controls.Cells.CoveredCellInfo(0, 0, 1, 1));
            // Spans the coefficient heading over both value columns of row 0, so the two
            // sub-headings in row 1 sit beneath it.
            grid.Model.CoveredCells.Add(new Syncfusion.Windows.Controls.Cells.CoveredCellInfo(0, 2, 0, 3));
            // Group label rows merge columns 0 and 1 so long labels such as the commercial one get
            // the width of both.
            grid.Model.CoveredCells.Add(new Syncfusion.Windows.Controls.Cells.CoveredCellInfo(2, 0, 2, 1));
            grid.Model.CoveredCells.Add(new Syncfusion.Windows.Controls.Cells.CoveredCellInfo(8, 0, 8, 1));
            grid.Model.CoveredCells.Add(new Syncfusion.Windows.Controls.Cells.CoveredCellInfo(9, 0, 9, 1));
            grid.Model.CoveredCells.Add(new Syncfusion.Windows.Controls.Cells.CoveredCellInfo(10, 0, 10, 1));
            grid.Model.CoveredCells.Add(new Syncfusion.Windows.Controls.Cells.CoveredCellInfo(11, 0, 11, 1));
            grid.Model.CoveredCells.Add(new Syncfusion.Windows.Controls.Cells.CoveredCellInfo(16, 0, 16, 1));
            grid.Model.CoveredCells.Add(new Syncfusion.Windows.Controls.Cells.CoveredCellInfo(17, 0, 17, 1));

            grid.Model[0, 0].CellValue = "Landuse";

            grid.Model[0, 2].CellValue = "Runoff Coefficient (C)";
            grid.Model[1, 2].CellValue = "For Minor System   (<= 10 year ARI)";
            grid.Model[1, 2].TextWrapping = TextWrapping.Wrap;
            grid.Model[1, 3].CellValue = "For Major System     (> 10 year ARI)";
            grid.Model[1, 3].TextWrapping = TextWrapping.Wrap;


            grid.Model[0, 0].HorizontalAlignment = HorizontalAlignment.Center;
            grid.Model[0, 0].VerticalAlignment = VerticalAlignment.Center;

            // Formats both coefficient columns in every row: centred, two-decimal numbers, and
            // below the headers a left border separating the columns.
            for (int i = 0; i < 22; ++i)
            {
                for (int j = 2; j < 4; ++j)
                {
                    grid.Model[i, j].HorizontalAlignment = HorizontalAlignment.Center;
                    grid.Model[i, j].VerticalAlignment = VerticalAlignment.Center;
                    grid.Model[i, j].NumberFormat = new NumberFormatInfo { NumberDecimalDigits = 2 };
                    if (i > 1)
                        grid.Model[i, j].Borders.Left = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), 1);
                }
            }

            // Residential, Open Spaces and Water Body rows are headings with no values; their
            // figures sit on the sub-category rows that follow.
            grid.Model[2, 0].CellValue = "Residential";
            // Each group starts with a top border across all four columns, drawing the separator
            // between groups.
            for (int j = 0; j < 4; ++j) grid.Model[2, j].Borders.Top = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), 1);
            grid.Model[3, 1].CellValue = "Bungalow"; grid.Model[3, 2].CellValue = 0.65; grid.Model[3, 3].CellValue = 0.70;
            grid.Model[4, 1].CellValue = "Semi-detached Bungalow"; grid.Model[4, 2].CellValue = 0.70; grid.Model[4, 3].CellValue = 0.75;
            grid.Model[5, 1].CellValue = "Link and Terrace House"; grid.Model[5, 2].CellValue = 0.80; grid.Model[5, 3].CellValue = 0.90;
            grid.Model[6, 1].CellValue = "Flat and Appartment"; grid.Model[6, 2].CellValue = 0.80; grid.Model[6, 3].CellValue = 0.85;
            grid.Model[7, 1].CellValue = "Condominium"; grid.Model[7, 2].CellValue = 0.75; grid.Model[7, 3].CellValue = 0.80;

            grid.Model[8, 0].CellValue = "Commercial and Business Centres";
            for (int j = 0; j < 4; ++j) grid.Model[8, j].Borders.Top = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), 1);
            // Groups without sub-categories carry their coefficients on the label row itself, here
            // 0.90 minor and 0.95 major.
            grid.Model[8, 2].CellValue = 0.90; grid.Model[8, 3].CellValue = 0.95;

            grid.Model[9, 0].CellValue = "Industrial";
            for (int j = 0; j < 4; ++j) grid.Model[9, j].Borders.Top = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), 1);
            grid.Model[9, 2].CellValue = 0.90; grid.Model[9, 3].CellValue = 0.95;

            grid.Model[10, 0].CellValue = "Sport Fields, Park and Agriculture";
            for (int j = 0; j < 4; ++j) grid.Model[10, j].Borders.Top = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), 1);
            grid.Model[10, 2].CellValue = 0.30; grid.Model[10, 3].CellValue = 0.40;

            grid.Model[11, 0].CellValue = "Open Spaces";
            for (int j = 0; j < 4; ++j) grid.Model[11, j].Borders.Top = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), 1);
            grid.Model[12, 1].CellValue = "Bare Soil (No Cover)"; grid.Model[12, 2].CellValue = 0.50; grid.Model[12, 3].CellValue = 0.60;
            grid.Model[13, 1].CellValue = "Grass Cover"; grid.Model[13, 2].CellValue = 0.40; grid.Model[13, 3].CellValue = 0.50;
            grid.Model[14, 1].CellValue = "Bush Cover"; grid.Model[14, 2].CellValue = 0.35; grid.Model[14, 3].CellValue = 0.45;
            grid.Model[15, 1].CellValue = "Forest Cover"; grid.Model[15, 2].CellValue = 0.30; grid.Model[15, 3].CellValue = 0.40;

            grid.Model[16, 0].CellValue = "Roads and Highways";
            for (int j = 0; j < 4; ++j) grid.Model[16, j].Borders.Top = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), 1);
            grid.Model[16, 2].CellValue = 0.95; grid.Model[16, 3].CellValue = 0.95;

            grid.Model[17, 0].CellValue = "Water Body (Pond)";
            for (int j = 0; j < 4; ++j) grid.Model[17, j].Borders.Top = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), 1);
            grid.Model[18, 1].CellValue = "Detention Pond (with outlet)"; grid.Model[18, 2].CellValue = 0.95; grid.Model[18, 3].CellValue = 0.95;
            grid.Model[19, 1].CellValue = "Detention Pond (no outlet)"; grid.Model[19, 2].CellValue = 0.00; grid.Model[19, 3].CellValue = 0.00;

        }

        /// <summary>
        /// Forwards a click on a coefficient cell to the view model; header rows, label columns and
        /// unset cells are ignored.
        /// </summary>
        private void grid_CellClick(object sender, Syncfusion.Windows.Controls.Grid.GridCellClickEventArgs e)
        {
            // Example: row 5, column 3 holds 0.90 and passes; row 2, column 2 was never assigned,
            // is null, and the click does nothing.
            if (e.ColumnIndex > 1 && e.RowIndex > 1 && grid.Model[e.RowIndex, e.ColumnIndex].CellValue != null && grid.Model[e.RowIndex, e.ColumnIndex].CellValue as string != "")
            {
                var dc = DataContext as RunoffCoefficientDialogVM;
                // The unboxing cast relies on every value set in columns 2 and 3 below the headers
                // being a double; a zero coefficient still passes as 0.0.
                dc?.Select((double)grid.Model[e.RowIndex, e.ColumnIndex].CellValue);
            }
        }
    }
}
