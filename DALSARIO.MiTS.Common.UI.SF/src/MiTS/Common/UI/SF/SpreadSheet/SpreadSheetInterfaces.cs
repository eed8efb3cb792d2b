using System;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.UI.SF.SpreadSheet
{
    /// <summary>
    /// Cursor-based writing of a workbook: sheets, rows of texts and values, tables, images; each
    /// call returns the writer so that calls chain.
    /// </summary>
    public interface ISpreadSheetReport
    {
        /// <summary>
        /// BeginDocument and EndDocument bracket all the sheets of one workbook.
        /// </summary>
        ISpreadSheetReport BeginDocument();
        ISpreadSheetReport BeginSheet(string sheetName);
        ISpreadSheetReport BeginRow();
        ISpreadSheetReport BeginRow(int rowIndex, int columnIndex);
        /// <summary>
        /// Count defaults to 0 here, while the table's SkipColumn and SkipRow always take a count.
        /// </summary>
        ISpreadSheetReport SkipColumn(int count = 0);
        ISpreadSheetReport SkipRow(int count = 0, int span = 1);
        /// <summary>
        /// In the report only columns are spanned; the table's Span takes both rows and columns.
        /// </summary>
        ISpreadSheetReport Span(int colCount);
        ISpreadSheetReport AddImage(string source);
        ISpreadSheetReport AddText(string text);
        /// <summary>
        /// The url overloads place the text together with a link.
        /// </summary>
        ISpreadSheetReport AddText(string text, string url);
        ISpreadSheetReport AddText(string text, TextOption txtOption);
        ISpreadSheetReport AddText(string text, string url, TextOption textOption);
        ISpreadSheetReport AddValue(int value, ValueOption valueOption);
        ISpreadSheetReport AddValue(double value, ValueOption valueOption);
        ISpreadSheetReport AddValue(string value, ValueOption valueOption);
        /// <summary>
        /// A value whose static type matches none of the typed overloads is resolved by C# to this
        /// object overload.
        /// </summary>
        ISpreadSheetReport AddValue(object value, ValueOption valueOption);
        ISpreadSheetReport AddValue(DateTime value, ValueOption valueOption);
        /// <summary>
        /// AddField places a label together with its value. The option may be left null.
        /// </summary>
        ISpreadSheetReport AddField(string label, int value, ValueOption valueOption = null);
        ISpreadSheetReport AddField(string label, double value, ValueOption valueOption = null);
        ISpreadSheetReport AddField(string label, string value, ValueOption valueOption = null);
        ISpreadSheetReport AddField(string label, object value, ValueOption valueOption = null);
        /// <summary>
        /// Calls continue on the returned table until EndTable hands this report back.
        /// </summary>
        ISpreadSheetTable BeginTable();
        ISpreadSheetReport EndSheet();
        ISpreadSheetReport EndDocument();
        ISpreadSheetReport FitRow(int index);
        ISpreadSheetReport FitColumn(int index);
        ISpreadSheetReport FitColumns();
    }

    /// <summary>Writing inside a bordered table; EndTable draws the borders and returns to the report.</summary>
    public interface ISpreadSheetTable
    {
        ISpreadSheetTable BeginRow();
        ISpreadSheetTable BeginRow(int rowIndex, int columnIndex);
        ISpreadSheetTable SkipColumn(int count);
        ISpreadSheetTable SkipRow(int count);
        ISpreadSheetTable Span(int rowlCount, int colCount);
        ISpreadSheetTable AddHeader(string name);
        ISpreadSheetTable AddHeader(string name, TextOption textOption);
        ISpreadSheetTable AddValue(int value, ValueOption valueOption);
        ISpreadSheetTable AddValue(double value, ValueOption valueOption);
        ISpreadSheetTable AddValue(string value, ValueOption valueOption);
        ISpreadSheetTable AddValue(object value, ValueOption valueOption);
        ISpreadSheetTable AddValue(DateTime value, ValueOption valueOption);
        /// <summary>
        /// Borders are drawn here. Returning the report lets the chain continue outside the table.
        /// </summary>
        ISpreadSheetReport EndTable();
    }

    /// <summary>Writes one sheet of a workbook.</summary>
    public interface ISpreadSheetWriter
    {
        string SheetName { get; }
        /// <summary>
        /// Each sheet writer writes its own sheet into the report it is given.
        /// </summary>
        void Write(ISpreadSheetReport report);
    }

    /// <summary>The sheets of a spreadsheet export, in order.</summary>
    public interface ISpreadSheetReportWriter
    {
        /// <summary>
        /// The order of enumeration is the order of the sheets in the workbook.
        /// </summary>
        IEnumerable<ISpreadSheetWriter> SheetWriters { get; }
    }
}
