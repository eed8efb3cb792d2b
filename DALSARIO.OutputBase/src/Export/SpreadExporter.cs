/*
 * Exports one Syncfusion data grid, or a list of grids, to an Excel file, either through a save
 * dialog or silently into a folder. Both grid constructors register one shared
 * ExcelExportingOptions. Its exclusion list gathers the grids' hidden columns, and its
 * CellExporting handler styles cells, fills rows from a DrColor column and places an image on
 * tagged formula cells. A single grid becomes the first sheet of the workbook its export returns,
 * while a list is written one grid per sheet into a new workbook. The file extension picks the
 * workbook version.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.XlsIO;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGridConverter;
using Syncfusion.WinForms.DataGridConverter.Events;
using Syncfusion.WinForms.DataGrid.Events;
using IDisposable = System.IDisposable;

namespace DALSARIO.OutputBase.Export
{
    public class SpreadExporter : IExport
    {
        /// <summary>
        /// Holds what Dispose releases when it is set: either the single grid or the parent form or
        /// user control given with a list.
        /// </summary>
        private readonly IDisposable _disposable;
        private const string DrColor = "DrColor";
        private const string TagCol = "Tag";
        public string FilterExt { get; set; }
        public string DefaultExt { get; set; }
        public string DefaultDirectory { get; set; }
        public string DefaultFileName { get; set; }
        public SfDataGrid SfSpreadSheet { get; private set; }
        public List<SfDataGrid> MultipleSfSpreadSheet { get; private set; }
        private readonly bool ownedSpread;
        /// <summary>
        /// Chains to the list constructor first and then replaces _disposable with the parent.
        /// Dispose therefore releases the parent instead of each grid.
        /// </summary>
        public SpreadExporter(UserControl parentDisposable, List<SfDataGrid> multipleSpread, bool disposeSpread = true) :
            this(multipleSpread, disposeSpread)
        {
            _disposable = parentDisposable;
        }
        public SpreadExporter(Form parentDisposable, List<SfDataGrid> multipleSpread, bool disposeSpread = true) :
            this(multipleSpread, disposeSpread)
        {
            _disposable = parentDisposable;
        }

        /// <summary>
        /// Shared by every export from this instance. Columns are excluded by mapping name, so a
        /// column hidden in one grid of a list is also left out of any other sheet whose grid has a
        /// column with that name. Only columns hidden at construction time are excluded.
        /// </summary>
        ExcelExportingOptions GridExcelExportingOptions = new ExcelExportingOptions();
        public SpreadExporter(SfDataGrid sfSpread, bool disposeSpread = true)
        {
            ownedSpread = disposeSpread;
            _disposable = sfSpread;
            SfSpreadSheet = sfSpread;
            GridExcelExportingOptions.CellExporting += CellExportingOptions;
            HideInvisibleCol(SfSpreadSheet);
            FilterExt = "Excel 2003|*.xls|Excel 2007|*.xlsx|CSV|*.csv";
            DefaultExt = ".xls";
        }

        public SpreadExporter(List<SfDataGrid> multipleSpread, bool disposeSpread = true)
        {
            ownedSpread = disposeSpread;
            MultipleSfSpreadSheet = multipleSpread;
            GridExcelExportingOptions.CellExporting += CellExportingOptions;
            foreach (var spread in multipleSpread)
            {
                HideInvisibleCol(spread);
            }

            FilterExt = "Excel 2003|*.xls|Excel 2007|*.xlsx|CSV|*.csv";
            DefaultExt = ".xls";
        }

        /// <summary>
        /// Runs for each exported cell. It left-aligns the cell, draws a thin black border around
        /// it and fills header cells with 25 percent grey.
        /// </summary>
        public void CellExportingOptions(object sender, DataGridCellExcelExportingEventArgs e)
        {
            e.Range.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignLeft;
            e.Range.BorderAround(ExcelLineStyle.Thin, ExcelKnownColors.Black);

            if (e.CellType == ExportCellType.HeaderCell)
            {
                e.Range.CellStyle.ColorIndex = ExcelKnownColors.Grey_25_percent;
            }

            // In single-grid mode, a DrColor value for the row that is neither DBNull nor null
            // must be a Color, and it becomes the cell's fill.
            if (e.NodeEntry != null && SfSpreadSheet != null)
            {
                Color mycolor;
                var value = SfSpreadSheet.GetCellValue((DataRowView)e.NodeEntry, DrColor);
                if (value != DBNull.Value)
                {
                    if (value != null)
                    {
                        mycolor = ((Color)SfSpreadSheet.GetCellValue((DataRowView)e.NodeEntry, DrColor));
                        e.Range.CellStyle.Color = mycolor;
                    }
                }
            }

            // In list mode, the grid is taken from OriginalSender, so each sheet reads its own Tag
            // column. That Tag cell must be non-null in every data row, because ToString is called
            // on it.
            if (e.NodeEntry != null && MultipleSfSpreadSheet != null && e.NodeEntry.GetType() == typeof(DataRowView))
            {
                SfDataGrid spreadSheet = e.OriginalSender as SfDataGrid;
                string TagVal = spreadSheet.GetCellValue((DataRowView)e.NodeEntry, TagCol).ToString();
                if (e.ColumnName == "Col1" && TagVal == "Formula_tag")
                {
                    // For the Col1 cell of a row tagged "Formula_tag", the grid's Tag image is
                    // encoded as BMP and added as a picture anchored at that cell. The cell also
                    // keeps its text value.
                    MemoryStream stream = new MemoryStream(ImageToByteArray((Image)spreadSheet.Tag));
                    e.Range.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    e.Range.Worksheet.Pictures.AddPicture(e.Range.Row - 0, e.Range.Column - 0, stream);
                    e.Range.Cells[0].Value = e.CellValue.ToString();
                    e.Handled = true;  //Stops default behaviour if the image is loaded successfully. 
                }
            }

        }
        /// <summary>
        /// Encodes the image as BMP in memory and returns the bytes. The picture built from them is
        /// therefore a bitmap whatever the source format was.
        /// </summary>
        public byte[] ImageToByteArray(Image imageIn)
        {
            MemoryStream ms = new MemoryStream();
            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
            return ms.ToArray();
        }
        private void HideInvisibleCol(SfDataGrid spreadSheet)
        {
            foreach (GridColumn col in spreadSheet.Columns)
            {
                if (!col.Visible)
                    GridExcelExportingOptions.ExcludeColumns.Add(col.MappingName);
            }
        }

        /// <summary>
        /// Each constructor sets only one of SfSpreadSheet and MultipleSfSpreadSheet, and that
        /// choice selects the save path. Cancelling the dialog writes nothing.
        /// </summary>
        public void Export()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog { InitialDirectory = DefaultDirectory, FileName = DefaultFileName };
            saveFileDialog.Filter = FilterExt;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (SfSpreadSheet != null)
                {
                    SaveExcelSf(saveFileDialog.FileName);
                    return;
                }
                if (MultipleSfSpreadSheet != null)
                {
                    SaveExcelSf_multiple(saveFileDialog.FileName);
                }
            }
        }

        private void SaveExcelSf(string fname)
        {
            var excelEngine = SfSpreadSheet.ExportToExcel(SfSpreadSheet.View, GridExcelExportingOptions);
            IWorkbook workbook = excelEngine.Excel.Workbooks[0];
            workbook.Worksheets[0].UsedRange.AutofitRows();
            // When the grid's header row has zero height, the first sheet row is also collapsed to
            // zero height.
            if (SfSpreadSheet.HeaderRowHeight == 0)
            {
                workbook.Worksheets[0].SetRowHeight(1, 0);
            }

            // Only a ".xls" extension, in any letter case, selects the 97-2003 format. ".xlsx",
            // ".csv" and every other extension are saved as Excel 2010.
            if (string.Equals(System.IO.Path.GetExtension(fname), ".xls", StringComparison.OrdinalIgnoreCase))
            {
                workbook.Version = ExcelVersion.Excel97to2003;
            }
            else
            {
                workbook.Version = ExcelVersion.Excel2010;
            }

            workbook.SaveAs(fname);
        } // SaveExcelSf

        /// <summary>
        /// Writes grid i into worksheet i of one new workbook, so the workbook needs at least as
        /// many sheets as there are grids. A sheet takes its grid's Text as its name when that Text
        /// is not empty.
        /// </summary>
        private void SaveExcelSf_multiple(string fname)
        {
            var workbook = new ExcelEngine().Excel.Workbooks.Create();

            for (int i = 0; i < MultipleSfSpreadSheet.Count; i++)
            {
                var spread = MultipleSfSpreadSheet[i];
                spread.ExportToExcel(spread.View, GridExcelExportingOptions, workbook.Worksheets[i]);

                workbook.Worksheets[i].UsedRange.AutofitRows();
                if (spread.HeaderRowHeight == 0)
                {
                    workbook.Worksheets[i].SetRowHeight(1, 0);
                }

                if (spread.Text != string.Empty)
                    workbook.Worksheets[i].Name = spread.Text;
            }

            // With exactly two grids, the loop leaves the sheet at index 2 unfilled, and that
            // sheet is removed here. For any other count the sheets are left as created.
            if (MultipleSfSpreadSheet.Count == 2)
            {
                workbook.Worksheets[2].Remove();

            }

            if (string.Equals(System.IO.Path.GetExtension(fname), ".xls", StringComparison.OrdinalIgnoreCase))
            {
                workbook.Version = ExcelVersion.Excel97to2003;
            }
            else
            {
                workbook.Version = ExcelVersion.Excel2010;
            }

            workbook.SaveAs(fname);
        }

        /// <summary>
        /// DefaultExt is appended and then enforced. For example, "Proj 0" becomes "Proj 0.xls",
        /// which the save step writes in the 97-2003 format.
        /// </summary>
        public void Export(string dir, string fileName)
        {
            string name = System.IO.Path.Combine(dir, fileName + DefaultExt);
            name = System.IO.Path.ChangeExtension(name, DefaultExt);
            if (SfSpreadSheet != null)
            {
                SaveExcelSf(name);
            }
            if (MultipleSfSpreadSheet != null)
            {
                SaveExcelSf_multiple(name);
            }

        }

        public void Dispose()
        {
            // The list constructor has no parent to release, so it releases the grids themselves.
            if(ownedSpread)
                if (_disposable != null) _disposable.Dispose(); else MultipleSfSpreadSheet.ForEach(s => s.Dispose());
        }
    }
}
