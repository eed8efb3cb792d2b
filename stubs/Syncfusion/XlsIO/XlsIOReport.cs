// Stand-in for the parts of Syncfusion XlsIO that the report writers and exporters of the WPF
// user interface call (Syncfusion.XlsIO): named cell styles with fonts, number formats, alignment
// and borders; typed cell values, merging, freezing, fitting; hyperlinks; adding, removing and
// copying sheets; saving to a stream. Everything hands on to ClosedXML.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    public enum ExcelBordersIndex { EdgeLeft, EdgeTop, EdgeBottom, EdgeRight }

    public enum ExcelHyperLinkType { None, Url, File, Unc, Workbook }

    public partial interface IApplication
    {
        ExcelVersion DefaultVersion { get; set; }
    }

    public partial interface IWorkbooks
    {
        IWorkbook Create(int sheetCount);
        IWorkbook Add();
        IWorkbook Open(Stream stream);
    }

    public partial interface IWorkbook
    {
        IWorksheet ActiveSheet { get; }
        IStyles Styles { get; }
        void SaveAs(Stream stream);
        void Close();
    }

    public partial interface IWorksheets
    {
        int Count { get; }
        IWorksheet Create(string name);
        void Remove(int index);
        void AddCopy(IWorksheets sheets);
    }

    public partial interface IWorksheet
    {
        IRange this[int row, int column, int lastRow, int lastColumn] { get; }
        IRanges Range { get; }
        IRange[] Rows { get; }
        IRange[] Columns { get; }
        IHyperLinks HyperLinks { get; }
        void AutofitRow(int row);
        void AutofitColumn(int column);
        void SetBlank(int row, int column);
    }

    public interface IRanges
    {
        IRange this[string address] { get; }
        IRange this[int row, int column, int lastRow, int lastColumn] { get; }
    }

    public partial interface IRange
    {
        string Text { get; set; }
        double Number { get; set; }
        DateTime DateTime { get; set; }
        bool WrapText { get; set; }
        double RowHeight { get; set; }
        IRange[] Rows { get; }
        IRange[] Columns { get; }
        void Merge();
        void FreezePanes();
        void AutofitColumns();
        void BorderInside(ExcelLineStyle lineStyle, ExcelKnownColors color);
    }

    public interface IFont
    {
        bool Bold { get; set; }
        bool Italic { get; set; }
        double Size { get; set; }
        bool Strikethrough { get; set; }
        bool Subscript { get; set; }
        bool Superscript { get; set; }
        Color RGBColor { get; set; }
    }

    public interface IBorder
    {
        ExcelLineStyle LineStyle { get; set; }
    }

    public interface IBorders
    {
        IBorder this[ExcelBordersIndex index] { get; }
        Color ColorRGB { get; set; }
    }

    public partial interface IStyle
    {
        ExcelVAlign VerticalAlignment { get; set; }
        int Rotation { get; set; }
        bool WrapText { get; set; }
        string NumberFormat { get; set; }
        IFont Font { get; }
        IBorders Borders { get; }
        void BeginUpdate();
        void EndUpdate();
    }

    public interface IStyles
    {
        IStyle Add(string name);
    }

    public interface IHyperLink
    {
        ExcelHyperLinkType Type { get; set; }
        string Address { get; set; }
        string TextToDisplay { get; set; }
    }

    public interface IHyperLinks
    {
        IHyperLink Add(IRange range);
    }

    internal static class XLConvert
    {
        internal static XLAlignmentHorizontalValues ToXL(ExcelHAlign align) => align switch
        {
            ExcelHAlign.HAlignCenter => XLAlignmentHorizontalValues.Center,
            ExcelHAlign.HAlignRight => XLAlignmentHorizontalValues.Right,
            ExcelHAlign.HAlignDistributed => XLAlignmentHorizontalValues.Distributed,
            ExcelHAlign.HAlignGeneral => XLAlignmentHorizontalValues.General,
            _ => XLAlignmentHorizontalValues.Left,
        };

        internal static XLAlignmentVerticalValues ToXL(ExcelVAlign align) => align switch
        {
            ExcelVAlign.VAlignTop => XLAlignmentVerticalValues.Top,
            ExcelVAlign.VAlignCenter => XLAlignmentVerticalValues.Center,
            _ => XLAlignmentVerticalValues.Bottom,
        };
    }

    /// <summary>A named style: its settings are kept and copied onto each range it is given to.</summary>
    internal sealed class NamedStyle : IStyle, IFont, IBorders, IBorder
    {
        internal NamedStyle(string name) { Name = name; }

        public string Name { get; }
        public ExcelHAlign HorizontalAlignment { get; set; } = ExcelHAlign.HAlignGeneral;
        public ExcelVAlign VerticalAlignment { get; set; } = ExcelVAlign.VAlignBottom;
        public int Rotation { get; set; }
        public bool WrapText { get; set; }
        public string NumberFormat { get; set; }
        public ExcelKnownColors ColorIndex { get; set; }
        public Color Color { get; set; }
        public IFont Font => this;
        public IBorders Borders => this;
        public void BeginUpdate() { }
        public void EndUpdate() { }

        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public double Size { get; set; }
        public bool Strikethrough { get; set; }
        public bool Subscript { get; set; }
        public bool Superscript { get; set; }
        public Color RGBColor { get; set; }

        public IBorder this[ExcelBordersIndex index] => this;
        public Color ColorRGB { get; set; }
        public ExcelLineStyle LineStyle { get; set; }

        /// <summary>
        /// ColorIndex and the border line style and colour set on this style never reach the cells.
        /// In XlsIO a named style also carries its fill index and borders.
        /// </summary>
        internal void ApplyTo(IXLStyle style)
        {
            style.Alignment.Horizontal = XLConvert.ToXL(HorizontalAlignment);
            style.Alignment.Vertical = XLConvert.ToXL(VerticalAlignment);
            style.Alignment.TextRotation = Rotation;
            style.Alignment.WrapText = WrapText;
            if (NumberFormat != null) style.NumberFormat.Format = NumberFormat;
            style.Font.Bold = Bold;
            style.Font.Italic = Italic;
            if (Size > 0) style.Font.FontSize = Size;
            style.Font.Strikethrough = Strikethrough;
            if (Subscript) style.Font.VerticalAlignment = XLFontVerticalTextAlignmentValues.Subscript;
            else if (Superscript) style.Font.VerticalAlignment = XLFontVerticalTextAlignmentValues.Superscript;
            if (!RGBColor.IsEmpty) style.Font.FontColor = XLColor.FromColor(RGBColor);
            if (!Color.IsEmpty) style.Fill.BackgroundColor = XLColor.FromColor(Color);
        }
    }

    internal sealed partial class WorkbookCollection
    {
        /// <summary>
        /// Stored but never read: new workbooks keep Version Excel2010 in this stub. In XlsIO,
        /// DefaultVersion sets the version of the workbooks created after it.
        /// </summary>
        public ExcelVersion DefaultVersion { get; set; } = ExcelVersion.Xlsx;

        IWorkbook IWorkbooks.Create(int sheetCount) => Create(sheetCount);

        public IWorkbook Add() => Create(3);

        public IWorkbook Open(Stream stream) => Open(stream, ExcelOpenType.Automatic);
    }

    internal sealed partial class Workbook : IStyles
    {
        /// <summary>
        /// Always the first sheet in this stub, whereas XlsIO gives whichever sheet is active.
        /// </summary>
        public IWorksheet ActiveSheet => this[0];
        public IStyles Styles => this;
        public int Count => Book.Worksheets.Count;

        /// <summary>
        /// The style is not added to the workbook, and a name given twice yields a second, separate
        /// style. XlsIO adds the style to the workbook's style collection.
        /// </summary>
        public IStyle Add(string name) => new NamedStyle(name);

        public void SaveAs(Stream stream) => Book.SaveAs(stream);

        /// <summary>
        /// Empty in this stub: the book stays open and in the engine's list until the engine is
        /// disposed. XlsIO's Close releases the workbook.
        /// </summary>
        public void Close() { }

        /// <summary>A new sheet at the end; a name already taken gets a number.</summary>
        public IWorksheet Create(string name)
        {
            var unique = name;
            for (int i = 2; Book.Worksheets.Contains(unique); i++) unique = name + " (" + i + ")";
            return new Worksheet(Book.Worksheets.Add(unique));
        }

        public void Remove(int index) => Book.Worksheet(index + 1).Delete();

        /// <summary>Copies every sheet of another workbook after the last one of this.</summary>
        public void AddCopy(IWorksheets sheets)
        {
            var source = (Workbook)sheets;
            foreach (var sheet in source.Book.Worksheets)
            {
                var name = sheet.Name;
                for (int i = 2; Book.Worksheets.Contains(name); i++) name = sheet.Name + " (" + i + ")";
                sheet.CopyTo(Book, name);
            }
        }
    }

    internal sealed partial class Worksheet : IRanges, IHyperLinks
    {
        IRange IWorksheet.this[int row, int column, int lastRow, int lastColumn] => Cells(row, column, lastRow, lastColumn);
        IRange IRanges.this[int row, int column, int lastRow, int lastColumn] => Cells(row, column, lastRow, lastColumn);
        IRange IRanges.this[string address] => new Range(this, Sheet.Range(address));

        private Range Cells(int row, int column, int lastRow, int lastColumn) => new Range(this, Sheet.Range(row, column, lastRow, lastColumn));

        public IRanges Range => this;

        /// <summary>The rows in use, from the first row.</summary>
        public IRange[] Rows => Enumerable.Range(1, Sheet.LastRowUsed()?.RowNumber() ?? 0)
            .Select(r => (IRange)new Range(this, Sheet.Row(r).AsRange())).ToArray();

        /// <summary>The columns in use, from the first column.</summary>
        public IRange[] Columns => Enumerable.Range(1, Sheet.LastColumnUsed()?.ColumnNumber() ?? 0)
            .Select(c => (IRange)new Range(this, Sheet.Column(c).AsRange())).ToArray();

        public IHyperLinks HyperLinks => this;

        public IHyperLink Add(IRange range) => new HyperLink(((Range)range).XLRange.FirstCell());

        public void AutofitRow(int row) => Sheet.Row(row).AdjustToContents();

        public void AutofitColumn(int column) => Sheet.Column(column).AdjustToContents();

        /// <summary>Marks the cell as used without a value, so the used range reaches it.</summary>
        public void SetBlank(int row, int column) => Sheet.Cell(row, column).Value = Blank.Value;
    }

    internal sealed class HyperLink : IHyperLink
    {
        private readonly IXLCell _cell;
        internal HyperLink(IXLCell cell) { _cell = cell; }

        /// <summary>
        /// Kept but never read: every address becomes an external link. XlsIO uses the Workbook
        /// type for a link to a cell in the same workbook.
        /// </summary>
        public ExcelHyperLinkType Type { get; set; }

        public string Address
        {
            get => _cell.GetHyperlink().ExternalAddress?.ToString();
            set => _cell.SetHyperlink(new XLHyperlink(new Uri(value, UriKind.RelativeOrAbsolute)));
        }

        public string TextToDisplay
        {
            get => _cell.GetString();
            set => _cell.Value = value;
        }
    }

    internal sealed partial class Range : IFont, IBorders
    {
        internal IXLRange XLRange => _range;

        public string Text
        {
            get => _range.FirstCell().GetString();
            set => _range.Value = value;
        }

        public double Number
        {
            get => _range.FirstCell().GetDouble();
            set => _range.Value = value;
        }

        public DateTime DateTime
        {
            get => _range.FirstCell().GetDateTime();
            set => _range.Value = value;
        }

        object IRange.Value2
        {
            get => Value2;
            set => SetValue(value);
        }

        public bool WrapText
        {
            get => _range.Style.Alignment.WrapText;
            set => _range.Style.Alignment.WrapText = value;
        }

        public double RowHeight
        {
            get => _range.FirstRow().WorksheetRow().Height;
            set => _range.Rows().ToList().ForEach(r => r.WorksheetRow().Height = value);
        }

        public IRange[] Rows => _range.Rows().Select(r => (IRange)new Range(_sheet, r.AsRange())).ToArray();

        public IRange[] Columns => _range.Columns().Select(c => (IRange)new Range(_sheet, c.AsRange())).ToArray();

        public void Merge() => _range.Merge();

        /// <summary>Freezes the rows above and the columns left of the range's first cell.</summary>
        public void FreezePanes() => _sheet.Sheet.SheetView.Freeze(Row - 1, Column - 1);

        public void AutofitColumns() => _range.Columns().ToList().ForEach(c => c.WorksheetColumn().AdjustToContents());

        public void BorderInside(ExcelLineStyle lineStyle, ExcelKnownColors color)
        {
            _range.Style.Border.InsideBorder = XLBorderStyleValues.Thin;
            _range.Style.Border.InsideBorderColor = XLColor.FromColor(PaletteColor(color));
        }

        private void ApplyStyle(IStyle style)
        {
            if (style is NamedStyle named) named.ApplyTo(_range.Style);
        }

        private static ExcelHAlign ToHAlign(XLAlignmentHorizontalValues align) => align switch
        {
            XLAlignmentHorizontalValues.Center => ExcelHAlign.HAlignCenter,
            XLAlignmentHorizontalValues.Right => ExcelHAlign.HAlignRight,
            XLAlignmentHorizontalValues.Distributed => ExcelHAlign.HAlignDistributed,
            XLAlignmentHorizontalValues.General => ExcelHAlign.HAlignGeneral,
            _ => ExcelHAlign.HAlignLeft,
        };

        private static XLAlignmentHorizontalValues ToXL(ExcelHAlign align) => XLConvert.ToXL(align);

        // The range's own style: IStyle members that act on the cells at once.
        public ExcelVAlign VerticalAlignment
        {
            get => _range.Style.Alignment.Vertical == XLAlignmentVerticalValues.Top ? ExcelVAlign.VAlignTop
                : _range.Style.Alignment.Vertical == XLAlignmentVerticalValues.Center ? ExcelVAlign.VAlignCenter : ExcelVAlign.VAlignBottom;
            set => _range.Style.Alignment.Vertical = XLConvert.ToXL(value);
        }

        public int Rotation
        {
            get => _range.Style.Alignment.TextRotation;
            set => _range.Style.Alignment.TextRotation = value;
        }

        public string NumberFormat
        {
            get => _range.Style.NumberFormat.Format;
            set => _range.Style.NumberFormat.Format = value;
        }

        public IFont Font => this;
        public IBorders Borders => this;
        public void BeginUpdate() { }
        public void EndUpdate() { }

        bool IFont.Bold { get => _range.Style.Font.Bold; set => _range.Style.Font.Bold = value; }
        bool IFont.Italic { get => _range.Style.Font.Italic; set => _range.Style.Font.Italic = value; }
        double IFont.Size { get => _range.Style.Font.FontSize; set => _range.Style.Font.FontSize = value; }
        bool IFont.Strikethrough { get => _range.Style.Font.Strikethrough; set => _range.Style.Font.Strikethrough = value; }
        bool IFont.Subscript
        {
            get => _range.Style.Font.VerticalAlignment == XLFontVerticalTextAlignmentValues.Subscript;
            set => _range.Style.Font.VerticalAlignment = value ? XLFontVerticalTextAlignmentValues.Subscript : XLFontVerticalTextAlignmentValues.Baseline;
        }
        bool IFont.Superscript
        {
            get => _range.Style.Font.VerticalAlignment == XLFontVerticalTextAlignmentValues.Superscript;
            set => _range.Style.Font.VerticalAlignment = value ? XLFontVerticalTextAlignmentValues.Superscript : XLFontVerticalTextAlignmentValues.Baseline;
        }
        Color IFont.RGBColor { get => _range.Style.Font.FontColor.Color; set => _range.Style.Font.FontColor = XLColor.FromColor(value); }

        IBorder IBorders.this[ExcelBordersIndex index] => new RangeBorder(_range.Style.Border, index);

        Color IBorders.ColorRGB
        {
            get => _range.Style.Border.LeftBorderColor.Color;
            set
            {
                var c = XLColor.FromColor(value);
                _range.Style.Border.LeftBorderColor = c;
                _range.Style.Border.TopBorderColor = c;
                _range.Style.Border.RightBorderColor = c;
                _range.Style.Border.BottomBorderColor = c;
            }
        }

        private sealed class RangeBorder : IBorder
        {
            private readonly IXLBorder _border;
            private readonly ExcelBordersIndex _index;
            internal RangeBorder(IXLBorder border, ExcelBordersIndex index) { _border = border; _index = index; }

            public ExcelLineStyle LineStyle
            {
                get => ExcelLineStyle.Thin;
                set
                {
                    switch (_index)
                    {
                        case ExcelBordersIndex.EdgeLeft: _border.LeftBorder = XLBorderStyleValues.Thin; break;
                        case ExcelBordersIndex.EdgeTop: _border.TopBorder = XLBorderStyleValues.Thin; break;
                        case ExcelBordersIndex.EdgeRight: _border.RightBorder = XLBorderStyleValues.Thin; break;
                        default: _border.BottomBorder = XLBorderStyleValues.Thin; break;
                    }
                }
            }
        }
    }
}
