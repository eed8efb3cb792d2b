// Stand-in for Syncfusion XlsIO's reading side (Syncfusion.XlsIO): opening a workbook from a
// stream, a worksheet's cells by row and column, a range's last row and column and a cell's
// typed value, handing on to ClosedXML.
using System.IO;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    public enum ExcelOpenType { Automatic }

    public partial interface IWorkbooks
    {
        IWorkbook Open(Stream stream, ExcelOpenType openType);
    }

    public partial interface IWorksheet
    {
        IRange this[int row, int column] { get; }
    }

    public partial interface IRange
    {
        int LastRow { get; }
        int LastColumn { get; }

        /// <summary>The first cell's value as a number, boolean, date or text; a blank cell is an empty text.</summary>
        object Value2 { get; set; }
    }

    internal sealed partial class WorkbookCollection
    {
        /// <summary>Reads an Excel 2007+ (.xlsx) package; the open type is not looked at.</summary>
        public IWorkbook Open(Stream stream, ExcelOpenType openType)
        {
            var workbook = new Workbook(new XLWorkbook(stream));
            _books.Add(workbook);
            return workbook;
        }
    }

    internal sealed partial class Worksheet
    {
        IRange IWorksheet.this[int row, int column] => this[row, column];
    }

    internal sealed partial class Range
    {
        public int LastRow => _range.RangeAddress.LastAddress.RowNumber;
        public int LastColumn => _range.RangeAddress.LastAddress.ColumnNumber;

        public object Value2
        {
            get
            {
                var value = _range.FirstCell().Value;
                if (value.IsNumber) return value.GetNumber();
                if (value.IsBoolean) return value.GetBoolean();
                if (value.IsDateTime) return value.GetDateTime();
                return value.IsBlank ? string.Empty : value.ToString();
            }
        }
    }
}
