// Stand-in for Syncfusion XlsIO (Syncfusion.XlsIO): the engine, workbooks, worksheets, ranges and
// cell styles that the parts call, handing on to ClosedXML. Every workbook is written as an Excel
// 2007+ (.xlsx) package, whatever its Version or the file's extension.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion { Excel97to2003, Excel2010, Excel2007, Excel2013, Excel2016, Xlsx }

    public enum ExcelHAlign { HAlignLeft, HAlignCenter, HAlignRight, HAlignDistributed, HAlignGeneral }

    public enum ExcelLineStyle { Thin }

    /// <summary>Colours of Excel's default palette, by palette index.</summary>
    public enum ExcelKnownColors { Black = 8, Grey_25_percent = 22 }

    public partial interface IApplication
    {
        IWorkbooks Workbooks { get; }
    }

    public partial interface IWorkbooks
    {
        IWorkbook this[int index] { get; }
        IWorkbook Create();
    }

    public partial interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        ExcelVersion Version { get; set; }
        void SaveAs(string fileName);
    }

    public partial interface IWorksheets
    {
        IWorksheet this[int index] { get; }
    }

    public partial interface IWorksheet
    {
        string Name { get; set; }
        IRange UsedRange { get; }
        IPictures Pictures { get; }
        void SetRowHeight(int row, double height);
        void Remove();
    }

    public partial interface IPictures
    {
        void AddPicture(int topRow, int leftColumn, Stream stream);
    }

    public partial interface IRange
    {
        IWorksheet Worksheet { get; }
        int Row { get; }
        int Column { get; }
        IRange[] Cells { get; }
        string Value { get; set; }
        IStyle CellStyle { get; set; }
        ExcelHAlign HorizontalAlignment { get; set; }
        void BorderAround(ExcelLineStyle lineStyle, ExcelKnownColors color);
        void AutofitRows();
    }

    public partial interface IStyle
    {
        ExcelHAlign HorizontalAlignment { get; set; }
        ExcelKnownColors ColorIndex { get; set; }
        Color Color { get; set; }
    }

    public class ExcelEngine : IDisposable
    {
        readonly WorkbookCollection _workbooks = new WorkbookCollection();

        public IApplication Excel => _workbooks;

        public void Dispose()
        {
            _workbooks.Dispose();
        }
    }

    internal sealed partial class WorkbookCollection : IApplication, IWorkbooks, IDisposable
    {
        readonly List<Workbook> _books = new List<Workbook>();

        public IWorkbooks Workbooks => this;

        public IWorkbook this[int index] => _books[index];

        /// <summary>A new workbook has three empty sheets, Sheet1 to Sheet3.</summary>
        public IWorkbook Create() => Create(3);

        internal Workbook Create(int sheetCount)
        {
            var book = new XLWorkbook();
            for (int i = 1; i <= sheetCount; i++)
            {
                book.Worksheets.Add("Sheet" + i);
            }
            var workbook = new Workbook(book);
            _books.Add(workbook);
            return workbook;
        }

        public void Dispose()
        {
            _books.ForEach(b => b.Book.Dispose());
            _books.Clear();
        }
    }

    internal sealed partial class Workbook : IWorkbook, IWorksheets
    {
        internal XLWorkbook Book { get; }

        public Workbook(XLWorkbook book)
        {
            Book = book;
        }

        public IWorksheets Worksheets => this;

        public IWorksheet this[int index] => new Worksheet(Book.Worksheet(index + 1));

        /// <summary>
        /// Stored but never read: SaveAs always writes an .xlsx package. XlsIO instead writes the
        /// binary .xls format when the version is Excel97to2003.
        /// </summary>
        public ExcelVersion Version { get; set; } = ExcelVersion.Excel2010;

        public void SaveAs(string fileName)
        {
            // ClosedXML accepts only the .xlsx family of extensions, so the package is written
            // through a stream under the name the caller chose.
            using (var stream = new MemoryStream())
            {
                Book.SaveAs(stream);
                File.WriteAllBytes(fileName, stream.ToArray());
            }
        }
    }

    internal sealed partial class Worksheet : IWorksheet, IPictures
    {
        internal IXLWorksheet Sheet { get; }

        public Worksheet(IXLWorksheet sheet)
        {
            Sheet = sheet;
        }

        public string Name
        {
            get => Sheet.Name;
            set => Sheet.Name = value;
        }

        /// <summary>The cells from A1 to the last cell in use (A1 alone on an empty sheet).</summary>
        public IRange UsedRange
        {
            get
            {
                var last = Sheet.LastCellUsed();
                return new Range(this, last == null ? Sheet.Range(1, 1, 1, 1) : Sheet.Range(Sheet.Cell(1, 1), last));
            }
        }

        public IPictures Pictures => this;

        internal Range this[int row, int column] => new Range(this, Sheet.Range(row, column, row, column));

        public void AddPicture(int topRow, int leftColumn, Stream stream)
        {
            Sheet.AddPicture(stream).MoveTo(Sheet.Cell(topRow, leftColumn));
        }

        /// <summary>A height of zero hides the row, as in Excel.</summary>
        public void SetRowHeight(int row, double height)
        {
            var xlRow = Sheet.Row(row);
            if (height <= 0)
            {
                xlRow.Hide();
            }
            else
            {
                xlRow.Height = height;
            }
        }

        public void Remove()
        {
            Sheet.Delete();
        }
    }

    internal sealed partial class Range : IRange, IStyle
    {
        readonly Worksheet _sheet;
        readonly IXLRange _range;

        public Range(Worksheet sheet, IXLRange range)
        {
            _sheet = sheet;
            _range = range;
        }

        public IWorksheet Worksheet => _sheet;
        public int Row => _range.RangeAddress.FirstAddress.RowNumber;
        public int Column => _range.RangeAddress.FirstAddress.ColumnNumber;

        public IRange[] Cells
        {
            get
            {
                var cells = new List<IRange>();
                foreach (var cell in _range.Cells())
                {
                    cells.Add(new Range(_sheet, cell.AsRange()));
                }
                return cells.ToArray();
            }
        }

        /// <summary>The text of the first cell; setting it writes the text into every cell.</summary>
        public string Value
        {
            get => _range.FirstCell().GetFormattedString();
            // Text that looks like a number or date stays text here. XlsIO's Value parses such
            // text into a typed value, so typed values should go through SetValue.
            set => _range.Value = value;
        }

        /// <summary>Writes a typed value: numbers, booleans and dates stay typed, other objects
        /// are written as their text, null and DBNull leave the cells blank.</summary>
        internal void SetValue(object value)
        {
            switch (value)
            {
                case null:
                case DBNull _:
                    _range.Value = Blank.Value;
                    break;
                case bool b:
                    _range.Value = b;
                    break;
                case DateTime d:
                    _range.Value = d;
                    break;
                case string s:
                    _range.Value = s;
                    break;
                case IConvertible c when c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Decimal:
                    _range.Value = Convert.ToDouble(c);
                    break;
                default:
                    _range.Value = value.ToString();
                    break;
            }
        }

        public IStyle CellStyle
        {
            get => this;
            set => ApplyStyle(value);
        }

        public ExcelHAlign HorizontalAlignment
        {
            get => ToHAlign(_range.Style.Alignment.Horizontal);
            set => _range.Style.Alignment.Horizontal = ToXL(value);
        }

        public ExcelKnownColors ColorIndex
        {
            get
            {
                var color = Color;
                foreach (ExcelKnownColors known in Enum.GetValues(typeof(ExcelKnownColors)))
                {
                    if (PaletteColor(known).ToArgb() == color.ToArgb())
                        return known;
                }
                return ExcelKnownColors.Black;
            }
            set => Color = PaletteColor(value);
        }

        /// <summary>The background fill colour of the cells.</summary>
        public Color Color
        {
            get => _range.Style.Fill.BackgroundColor.Color;
            set => _range.Style.Fill.BackgroundColor = XLColor.FromColor(value);
        }

        public void BorderAround(ExcelLineStyle lineStyle, ExcelKnownColors color)
        {
            var border = _range.Style.Border;
            border.OutsideBorder = XLBorderStyleValues.Thin;
            border.OutsideBorderColor = XLColor.FromColor(PaletteColor(color));
        }

        public void AutofitRows()
        {
            foreach (var row in _range.Rows())
            {
                row.WorksheetRow().AdjustToContents();
            }
        }

        static Color PaletteColor(ExcelKnownColors color) =>
            color == ExcelKnownColors.Grey_25_percent ? Color.FromArgb(0xC0, 0xC0, 0xC0) : Color.Black;
    }
}
