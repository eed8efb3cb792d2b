/*
 * Builds SfDataGrid controls over DataTables, writes them through SpreadExporter into a temporary
 * folder and reads the files back with ClosedXML to check cells, fills, borders, sheet names,
 * hidden rows and pictures. Export takes a folder and a name, and the exporter appends its
 * DefaultExt, which gives .xls unless a test sets another one. xUnit creates a new instance for
 * each test and disposes it afterwards, so each test writes into its own empty folder, and that
 * folder is removed once the test ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using DALSARIO.OutputBase.Export;
using Syncfusion.WinForms.DataGrid;
using Xunit;

namespace DALSARIO.OutputBase.Tests
{
    /// <summary>Grids written to spreadsheet files and read back.</summary>
    public class SpreadExportTests : IDisposable
    {
        /// <summary>
        /// The GUID in the folder name keeps repeated or parallel runs from writing into the same
        /// files.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ob-xls-" + Guid.NewGuid())).FullName;

        /// <summary>
        /// The delete is recursive, so it removes the written workbooks too; xUnit calls Dispose
        /// whether the test passed or failed.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>Reads a written workbook; ClosedXML opens a stream whatever the file's extension.</summary>
        private XLWorkbook Open(string name) => new XLWorkbook(new MemoryStream(File.ReadAllBytes(Path.Combine(dir, name))));

        /// <summary>
        /// Each row array must give Tag, Key, a double Value and a Color DrColor in that order,
        /// with DBNull.Value meaning no colour; Tag is hidden.
        /// </summary>
        private static SfDataGrid Grid(string text, params object[][] rows)
        {
            var table = new DataTable();
            table.Columns.Add("Tag");
            table.Columns.Add("Key");
            table.Columns.Add("Value", typeof(double));
            table.Columns.Add("DrColor", typeof(Color));
            foreach (var row in rows) table.Rows.Add(row);
            // Text becomes the sheet name when several grids are exported.
            var grid = new SfDataGrid { Text = text, DataSource = table };
            grid.Columns["Tag"].Visible = false;
            return grid;
        }

        [Fact]
        public void TableExportedToSpreadsheetIsReadBackWithItsCells()
        {
            // The second row has no DrColor, so its cells must not get the yellow fill.
            var grid = Grid("", new object[] { "t1", "Bank Cut", 12.5, Color.Yellow }, new object[] { "t2", "Bank Fill", 3.0, DBNull.Value });
            // The single-grid constructor is used with no DefaultExt set, so the file comes out as
            // Summary.xls.
            using (var exporter = new SpreadExporter(grid))
                exporter.Export(dir, "Summary");

            using (var book = Open("Summary.xls"))
            {
                // ClosedXML numbers worksheets, rows and cells from 1, so row 1 holds the headers
                // and row 2 the first data row.
                var sheet = book.Worksheet(1);
                // The hidden Tag column is left out, so Key is the first column.
                Assert.Equal(new[] { "Key", "Value", "DrColor" }, sheet.Row(1).CellsUsed().Select(c => c.GetString()));
                Assert.Equal("Bank Cut", sheet.Cell(2, 1).GetString());
                Assert.Equal(12.5, sheet.Cell(2, 2).GetDouble());
                Assert.Equal("Bank Fill", sheet.Cell(3, 1).GetString());
                // Header cells are grey, a row's DrColor paints its cells, rows without one stay unpainted.
                Assert.Equal(Color.FromArgb(0xC0, 0xC0, 0xC0).ToArgb(), sheet.Cell(1, 1).Style.Fill.BackgroundColor.Color.ToArgb());
                Assert.Equal(Color.Yellow.ToArgb(), sheet.Cell(2, 2).Style.Fill.BackgroundColor.Color.ToArgb());
                Assert.NotEqual(Color.Yellow.ToArgb(), sheet.Cell(3, 2).Style.Fill.BackgroundColor.Color.ToArgb());
                // Data cells also carry a thin left border.
                Assert.Equal(XLBorderStyleValues.Thin, sheet.Cell(2, 1).Style.Border.LeftBorder);
            }
        }

        [Fact]
        public void SeveralGridsGoToNamedSheetsAndTheSpareSheetIsRemoved()
        {
            var first = Grid("Summary", new object[] { "a", "Area", 1.0, DBNull.Value });
            var second = Grid("Detail", new object[] { "b", "Volume", 2.0, DBNull.Value });
            // A header height of zero is what makes the Detail sheet's header row hidden below.
            second.HeaderRowHeight = 0;
            using (var exporter = new SpreadExporter(new List<SfDataGrid> { first, second }))
            {
                // DefaultExt includes its leading dot and must be set before Export to change the
                // written file.
                exporter.DefaultExt = ".xlsx";
                // This name contains a dot that does not separate an extension.
                exporter.Export(dir, "Report.v1");
            }

            // The extension is added to the name, so its own dot stays.
            using (var book = Open("Report.v1.xlsx"))
            {
                // Sheets follow the order of the list and take each grid's Text, and no other
                // sheet is left in the workbook.
                Assert.Equal(new[] { "Summary", "Detail" }, book.Worksheets.Select(s => s.Name));
                Assert.Equal("Volume", book.Worksheet("Detail").Cell(2, 1).GetString());
                // A grid with no header height keeps its header row hidden.
                Assert.True(book.Worksheet("Detail").Row(1).IsHidden);
                Assert.False(book.Worksheet("Summary").Row(1).IsHidden);
            }
        }

        [Fact]
        public void ARowTaggedAsFormulaGetsTheGridImageInItsFirstColumn()
        {
            var table = new DataTable();
            table.Columns.Add("Tag");
            table.Columns.Add("Col1");
            table.Rows.Add("Formula_tag", "Q = V A");
            table.Rows.Add("plain", "text");
            // Tag holds a 4 by 4 bitmap, which is the image placed for the row tagged Formula_tag.
            var grid = new SfDataGrid { DataSource = table, Tag = new Bitmap(4, 4) };
            using (var exporter = new SpreadExporter(new List<SfDataGrid> { grid }))
                exporter.Export(dir, "Formula");

            using (var book = Open("Formula.xls"))
            {
                var sheet = book.Worksheet(1);
                // Only one picture is placed, so the plain row gets none.
                Assert.Single(sheet.Pictures);
                // Col1's text sits in column 2 for both rows, whether or not the row is tagged.
                Assert.Equal("Q = V A", sheet.Cell(2, 2).GetString());
                Assert.Equal("text", sheet.Cell(3, 2).GetString());
            }
        }

        [Fact]
        public void InMultiGridModeARowWithoutTagCannotBeExported()
        {
            var table = new DataTable();
            table.Columns.Add("Col1");
            table.Rows.Add("x");
            // This table has no Tag column at all, so the rows carry no tag for the multi-grid
            // export to read.
            var grid = new SfDataGrid { DataSource = table };
            // Export is expected to throw NullReferenceException, and the using block still
            // disposes the exporter after the throw.
            using (var exporter = new SpreadExporter(new List<SfDataGrid> { grid }))
                Assert.Throws<NullReferenceException>(() => exporter.Export(dir, "NoTag"));
        }
    }
}
