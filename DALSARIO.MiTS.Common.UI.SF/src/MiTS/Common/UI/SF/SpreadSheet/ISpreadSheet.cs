/*
 * Writes xlsx workbooks through Syncfusion XlsIO with a cursor-driven fluent writer.
 * SyncfusionSpreadSheet keeps a current worksheet and a CurrentRow/CurrentColumn cursor: each Add
 * call writes at the cursor and moves one column right, and BeginRow moves down one row and back
 * to the row's start column. Calls follow the order BeginDocument, BeginSheet, rows and cells,
 * EndSheet, EndDocument, then Dispose. ValueOption and TextOption describe cell formatting and
 * compare by value, so each distinct set of settings becomes one named workbook style that later
 * cells reuse. BeginTable records a corner and EndTable draws thin black borders from that corner
 * to the cursor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Syncfusion.XlsIO;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.Utilities.Utils;
using CellHorizontalAlignment = Syncfusion.XlsIO.ExcelHAlign;
using CellVerticalAlignment = Syncfusion.XlsIO.ExcelVAlign;

namespace DALSARIO.MiTS.Common.UI.SF.SpreadSheet {
    /// <summary>
    /// Formatting for cells written by the AddValue overloads. Two instances with equal settings
    /// are equal, so GetStyle keys its style cache on them and they share one workbook style.
    /// </summary>
    public class ValueOption {

        /// <summary>
        /// Shared all-default instance; AddField uses it when the caller passes no option.
        /// </summary>
        public static readonly ValueOption Default = new ValueOption();
        public CellHorizontalAlignment HorizontalAlignment { get; set; }
        public CellVerticalAlignment VerticalAlignment { get; set; }
        public bool WrapText { get; set; }
        public int Rotation { get; set; }
        /// <summary>
        /// Used to build the number format in GetStyle: 0 gives "0", 2 gives "0.00".
        /// </summary>
        public int DecimalPlaces { get; set; }
        /// <summary>
        /// An empty Color leaves the style's font color untouched.
        /// </summary>
        public Color Color { get; set; }

        public override bool Equals(object obj)
        {
            ValueOption valueOption = obj as ValueOption;

            if (valueOption == null)
                return false;

            // Compares the same six properties that GetHashCode mixes, so equal options always
            // hash alike.
            return DecimalPlaces == valueOption.DecimalPlaces && Color.Equals(valueOption.Color)
                && HorizontalAlignment == valueOption.HorizontalAlignment
                && VerticalAlignment == valueOption.VerticalAlignment
                && WrapText == valueOption.WrapText
                && Rotation == valueOption.Rotation;
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than ^, so each property hash is weighted first and the
            // results are then XORed.
            return
                DecimalPlaces.GetHashCode() ^
                Color.GetHashCode() * 31 ^
                17 * HorizontalAlignment.GetHashCode() ^
                13 * VerticalAlignment.GetHashCode() ^
                7 * Rotation.GetHashCode() ^
                3 * WrapText.GetHashCode();
        }
    }

    /// <summary>
    /// Formatting for cells written by AddText and AddHeader, used by value as the key of the text
    /// style cache.
    /// </summary>
    public class TextOption
    {
        /// <summary>
        /// Bit flags, so several styles can be held at once in one value.
        /// </summary>
        [Flags]
        public enum TextStyle {
            Bold = 1,
            Italic = 2,
            Strikethrough = 4,
            Subscript = 8,
            Superscript = 16
        }

        /// <summary>
        /// AddText tests for this instance by reference, so only this object skips styling; a new
        /// TextOption with the same default values still gets its own named style.
        /// </summary>
        public static readonly TextOption Default = new TextOption();

        private TextStyle textStyle;

        public TextOption()
        {
            // -1 marks "no size chosen", which IsSizeSet reads; the font size is then left as it
            // is.
            Size = -1;
        }

        public CellVerticalAlignment VerticalAlignment { get; set; }
        public CellHorizontalAlignment HorizontalAlignment { get; set; }
        public int Rotation { get; set; }
        public bool WrapText { get; set; }
        public Color Color { get; set; }

        /// <summary>
        /// Each assignment adds to the current flags rather than replacing them: setting Bold and
        /// then Italic leaves Bold|Italic. The switch matches single flags only, so a combined
        /// value such as Bold|Italic, or 0, throws ArgumentOutOfRangeException.
        /// </summary>
        public TextStyle Style
        {
            get { return textStyle; }
            set
            {
                switch (value)
                {
                    case TextStyle.Bold:
                    case TextStyle.Italic:
                    case TextStyle.Strikethrough:
                        textStyle |= value;
                        break;
                    case TextStyle.Subscript:
                    case TextStyle.Superscript:
                        textStyle.Unset(TextStyle.Subscript);
                        textStyle.Unset(TextStyle.Superscript);
                        textStyle |= value;
                        break;
                    default:
                      throw new ArgumentOutOfRangeException("value", value, null);
                }
            }
        }

        public int Size { get; set; }
        /// <summary>
        /// Any value other than -1 counts as set, including 0.
        /// </summary>
        public bool IsSizeSet { get { return Size != -1; } }

        public override bool Equals(object obj)
        {
            TextOption textOption = obj as TextOption;

            if (textOption == null)
                return false;

            // Compares the same seven properties that GetHashCode combines.
            return Style == textOption.Style && Size == textOption.Size && Color.Equals(textOption.Color)
                && HorizontalAlignment == textOption.HorizontalAlignment
                && VerticalAlignment == textOption.VerticalAlignment
                && Rotation == textOption.Rotation
                && WrapText == textOption.WrapText;
        }

        public override int GetHashCode()
        {
            return 
                Style.GetHashCode() ^
                31 * Color.GetHashCode() ^
                17 * Size.GetHashCode() ^
                13 * HorizontalAlignment.GetHashCode() ^
                7 * VerticalAlignment.GetHashCode() ^
                5 * Rotation.GetHashCode() ^
                3 * WrapText.GetHashCode();
        }
    }

    /// <summary>
    /// Fluent writer for both interfaces. The explicit ISpreadSheetTable members forward to the
    /// public methods and return this typed as ISpreadSheetTable, so a chain started in table mode
    /// stays in table mode.
    /// </summary>
    public class SyncfusionSpreadSheet : ISpreadSheetReport, ISpreadSheetTable, IDisposable
    {
        /// <summary>
        /// Counts BeginSheet calls. BeginSheet uses it to reuse sheets that already exist in the
        /// workbook, and EndDocument uses it to remove the sheets that were not used.
        /// </summary>
        private int worksheetCount = 0;
        /// <summary>
        /// Start column of the current row, 1-based; BeginRow moves the cursor back here.
        /// </summary>
        private int columnStart = 1;
        /// <summary>
        /// Start row; BeginSheet sets it to 0 so that the first BeginRow lands on row 1.
        /// </summary>
        private int rowStart = 0;

        /// <summary>
        /// Caches one workbook style per distinct option value, so repeated formats do not add new
        /// styles.
        /// </summary>
        private readonly Dictionary<TextOption, IStyle> _textCellStyles = new Dictionary<TextOption, IStyle>();
        private readonly Dictionary<ValueOption, IStyle> _valueCellStyles = new Dictionary<ValueOption, IStyle>();
        private IWorksheet currentWorksheet;
        private ExcelEngine excelEngine;
        /// <summary>
        /// Top-left corner recorded by BeginTable and read by EndTable.
        /// </summary>
        private Tuple<int, int> tableStart; // tablestart (row, column)

        public IWorkbook Workbook { get; private set; }

        /// <summary>
        /// XlsIO indexes cells as [row, column], both 1-based, so the cursor must have moved off
        /// row 0 (by a BeginRow) before anything is written.
        /// </summary>
        private IRange GetInsertionCell() {

            return currentWorksheet[CurrentRow, CurrentColumn];
        }

        /// <summary>
        /// Selects the cell just past the frozen area: FreezePane(1, 0) selects A2 and freezes row
        /// 1.
        /// </summary>
        public void FreezePane(int rowCount, int colCount) {
            IRange selectedCell = currentWorksheet[rowCount + 1, colCount + 1];
            selectedCell.FreezePanes();
        }

        /// <summary>
        /// The cursor has already moved past the last written cell, so if the row has content the
        /// merge starts one column back. Example: columnStart 1, one cell written (CurrentColumn
        /// 2), Span(2, 3) merges columns 1 to 3 (2+3-2) on rows CurrentRow and CurrentRow+1. Both
        /// branches of the row test give CurrentRow. The cursor is left where it is.
        /// </summary>
        public ISpreadSheetTable Span(int rowlCount, int colCount) {
            int firstRow = (CurrentRow == rowStart) ? rowStart : CurrentRow;
            int endRow = (CurrentRow == rowStart) ? rowStart + rowlCount - 1 : CurrentRow + rowlCount - 1;
            int firstCol = (CurrentColumn == columnStart) ? columnStart : CurrentColumn - 1;
            int endCol = (CurrentColumn == columnStart) ? columnStart + colCount - 1 : CurrentColumn + colCount - 2;

            currentWorksheet[
                firstRow,
                firstCol,
                endRow,
                endCol
                ].Merge();

            return this;
        }

        /// <summary>
        /// Must run before BeginSheet. The new workbook may already contain worksheets, which
        /// BeginSheet renames and reuses.
        /// </summary>
        public ISpreadSheetReport BeginDocument()
        {
            excelEngine = new ExcelEngine();
            excelEngine.Excel.DefaultVersion = ExcelVersion.Xlsx;
            IApplication application = excelEngine.Excel;
            Workbook = application.Workbooks.Create();
            return this;
        }

        /// <summary>
        /// The n-th call reuses the worksheet at index n-1 if it exists and renames it; otherwise
        /// it creates a new one. Example: with three existing sheets, the fourth call creates a
        /// sheet. The cursor is reset to row 0, column 1.
        /// </summary>
        public ISpreadSheetReport BeginSheet(string sheetName)
        {
            if (excelEngine == null || Workbook == null)
                throw new InvalidOperationException("Call to BeginDocument method was not made");
            ++worksheetCount;
            if (worksheetCount <= Workbook.Worksheets.Count)//check to see if it has a next worksheet
            {
                currentWorksheet = Workbook.Worksheets[worksheetCount - 1];
                currentWorksheet.Name = sheetName;
            }
            else
            {
                currentWorksheet = Workbook.Worksheets.Create(sheetName);
            }

            CurrentColumn = columnStart = 1;
            CurrentRow = rowStart = 0;

            return this;
        }

        /// <summary>
        /// Moves the cursor down one row and back to columnStart, which BeginRow(row, column) may
        /// have changed.
        /// </summary>
        public ISpreadSheetReport BeginRow()
        {
            CurrentRow++;
            CurrentColumn = columnStart;
            return this;
        }

        ISpreadSheetTable ISpreadSheetTable.BeginRow(int rowIndex, int columnIndex)
        {
            BeginRow(rowIndex, columnIndex);
            return this;
        }

        ISpreadSheetTable ISpreadSheetTable.SkipColumn(int count)
        {
            SkipColumn(count);
            return this;
        }

        ISpreadSheetTable ISpreadSheetTable.SkipRow(int count)
        {
            SkipRow(count);
            return this;
        }

        public ISpreadSheetTable AddHeader(string name) {
            AddText(name);
            return this;
        }

        public ISpreadSheetTable AddHeader(string name, TextOption textOption) {
            AddText(name, textOption);
            return this;
        }

        ISpreadSheetTable ISpreadSheetTable.AddValue(int value, ValueOption valueOption)
        {
            AddValue(value, valueOption);
            return this;
        }

        ISpreadSheetTable ISpreadSheetTable.AddValue(double value, ValueOption valueOption)
        {
            AddValue(value, valueOption);
            return this;
        }

        ISpreadSheetTable ISpreadSheetTable.AddValue(string value, ValueOption valueOption)
        {
            AddValue(value, valueOption);
            return this;
        }

        ISpreadSheetTable ISpreadSheetTable.AddValue(object value, ValueOption valueOption)
        {
            AddValue(value, valueOption);
            return this;
        }

        ISpreadSheetTable ISpreadSheetTable.AddValue(DateTime value, ValueOption valueOption)
        {
            // No public AddValue(DateTime, ...) exists, so this forwards to the report version
            // below, which writes the cell as a date.
            ((ISpreadSheetReport)this).AddValue(value, valueOption);
            return this;
        }

        /// <summary>
        /// Writes the value as a date and autofits its column, then advances the cursor.
        /// </summary>
        ISpreadSheetReport ISpreadSheetReport.AddValue(DateTime value, ValueOption valueOption)
        {
            IRange insertCell = GetInsertionCell();
            insertCell.DateTime = value;
            insertCell.AutofitColumns();
            CurrentColumn++;
            return this;
        }

        /// <summary>
        /// Requires BeginTable first, because tableStart is null until then. The right edge is
        /// CurrentColumn - 1, the last column written in the current row. Example: table started at
        /// (1,1) and three rows of four cells each give borders on rows 1 to 3, columns 1 to 4.
        /// </summary>
        public ISpreadSheetReport EndTable()
        {
            IRange range = currentWorksheet[
                 tableStart.Item1,
                 tableStart.Item2,
                CurrentRow,
                CurrentColumn - 1
                ];
            range.BorderInside(ExcelLineStyle.Thin, ExcelKnownColors.Black);
            range.BorderAround(ExcelLineStyle.Thin, ExcelKnownColors.Black);
            return this;
        }

        /// <summary>
        /// Moves the cursor to an absolute position and makes it the new rowStart and columnStart,
        /// so later BeginRow calls return to columnIndex.
        /// </summary>
        public ISpreadSheetReport BeginRow(int rowIndex, int columnIndex)
        {
            CurrentRow = rowStart = rowIndex;
            CurrentColumn = columnStart = columnIndex;
            return this;
        }

        ISpreadSheetTable ISpreadSheetTable.BeginRow()
        {
            BeginRow();
            return this;
        }

        /// <summary>
        /// Leaves count cells unwritten by advancing the cursor; the default 0 does nothing.
        /// </summary>
        public ISpreadSheetReport SkipColumn(int count = 0)
        {
            for (int idx = 0; idx < count; idx++)
            {
                GetInsertionCell();
                CurrentColumn++;
            }

            return this;
        }

        /// <summary>
        /// The loop runs count+1 times, and each pass calls BeginRow. From row r, SkipRow(2) moves
        /// to r+1, merges it, moves to r+2, merges it, and ends on r+3, leaving two blank rows.
        /// Each blank row is merged across span columns starting at columnStart.
        /// </summary>
        public ISpreadSheetReport SkipRow(int count = 0, int span = 1)
        {
            for (int i = 0; i <= count; i++)
            {
                if (i > 0) Span(span);
                GetInsertionCell();
                BeginRow();
            }

            CurrentColumn = columnStart;
            return this;
        }

        /// <summary>
        /// Same column rule as the two-dimensional Span, on the current row only. Example:
        /// columnStart 1, CurrentColumn 2, Span(3) merges columns 1 to 3. The cursor does not move.
        /// </summary>
        public ISpreadSheetReport Span(int colCount)
        {
            int firstCol = (CurrentColumn == columnStart) ? columnStart : CurrentColumn - 1;
            int endCol = (CurrentColumn == columnStart) ? columnStart + colCount - 1 : CurrentColumn + colCount - 2;

            currentWorksheet[
                CurrentRow,
                firstCol,
                CurrentRow,
                endCol
                ].Merge();
            
            return this;
        }

        /// <summary>
        /// A path to an existing file is loaded directly; any other non-empty string is treated as
        /// a WPF resource key. Null or empty input adds no picture but still writes a blank cell.
        /// </summary>
        public ISpreadSheetReport AddImage(string source)
        {
            IPictureShape picture = null;
            if (string.IsNullOrEmpty(source) == false)
            {
                if (File.Exists(source))
                {
                    try
                    {
                        // A file that is not a valid image raises ArgumentException, which the
                        // catch below absorbs, leaving picture null.
                        picture = currentWorksheet.Pictures.AddPicture(CurrentRow, CurrentColumn, source);
                    }
                    catch (ArgumentException)
                    {
                        // ignored - we trying to add a file that exists, but it isn't a valid image
                    }
                }
                else
                {
                    picture = CreatePicture(source);
                }
            }

            // Writes a blank into the anchor cell, which also advances the cursor past the
            // picture's column.
            AddText(" ");

            if (picture != null)
            {
                // Scales tall pictures down to 100 high and keeps the aspect ratio with integer
                // math: width 200, height 400 becomes width 50, height 100.
                if (picture.Height > 100)
                {
                    picture.Width = picture.Width * 100 / picture.Height;
                    picture.Height = 100;
                }
                // Takes the larger of the row height and the picture height and then scales it by
                // 4/5, so a 100-high picture makes the row 80 high.
                currentWorksheet.Rows[CurrentRow - 1].RowHeight = Math.Max(currentWorksheet.Rows[CurrentRow - 1].RowHeight, picture.Height) * 4.0 / 5.0;
            }
            return this;
        }

        /// <summary>
        /// Looks up the key in the application's resources. Only a BitmapFrame is used; any other
        /// resource, or a missing key, gives null.
        /// </summary>
        private IPictureShape CreatePictureInternal(string source) {
            var frame = Application.Current.TryFindResource(source) as BitmapFrame;
            return frame != null
                ? currentWorksheet.Pictures.AddPicture(CurrentRow, CurrentColumn, BitmapSourceToBitmap2(frame))
                : null;
        }

        /// <summary>
        /// Runs the lookup through Application.Current.Dispatcher, whose thread owns the WPF
        /// resources and bitmaps.
        /// </summary>
        private IPictureShape CreatePicture(string source) {
            return Application.Current.Dispatcher.Get(CreatePictureInternal, source);
        }

        /// <summary>
        /// Encodes the frame as PNG in memory and decodes it as a GDI+ Bitmap. The Bitmap is then
        /// copied, because a Bitmap read from a stream depends on that stream, and the stream is
        /// disposed when the method returns.
        /// </summary>
        private static Bitmap BitmapSourceToBitmap2(BitmapFrame srs) {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(srs);

            using (var memStream = new MemoryStream()) {
                encoder.Save(memStream);
                memStream.Flush();
                using (var streamBitmap = new Bitmap(memStream)) {
                    return new Bitmap(streamBitmap);
                }
            }
        }

        public ISpreadSheetReport AddText(string text) {
            return AddText(text, null, TextOption.Default);
        }

        public ISpreadSheetReport AddText(string text, string url)
        {
            return AddText(text, url, TextOption.Default);
        }

        public ISpreadSheetReport AddText(string text, TextOption txtOption) {
            return AddText(text, null, txtOption);
        }

        /// <summary>
        /// Writes the text, adds a hyperlink that shows the same text when url is non-empty, and
        /// applies a cached style unless the option is TextOption.Default itself. A null option is
        /// not Default, so it reaches TryGetValue, which throws on a null key.
        /// </summary>
        public ISpreadSheetReport AddText(string text, string url, TextOption textOption)
        {
            IRange insertCell = GetInsertionCell();
            insertCell.Text = text;

            if (string.IsNullOrEmpty(url) == false) {
                IHyperLink hyperLink = currentWorksheet.HyperLinks.Add(insertCell);
                hyperLink.Type = ExcelHyperLinkType.Url;
                hyperLink.Address = url;
                hyperLink.TextToDisplay = text;
            }

            if (textOption != TextOption.Default) {
                IStyle cellStyle;
                if (!_textCellStyles.TryGetValue(textOption, out cellStyle)) {
                    // The name uses the cache count, so the third distinct option becomes
                    // "textStyle2". Names stay unique because the count grows with each style
                    // added.
                    cellStyle = Workbook.Styles.Add("textStyle" + _textCellStyles.Count);
                    // BeginUpdate and EndUpdate group the font and alignment changes into one
                    // style update.
                    cellStyle.BeginUpdate();
                    if (textOption.Style.HasFlag(TextOption.TextStyle.Bold))
                        cellStyle.Font.Bold = true;
                    if (textOption.Style.HasFlag(TextOption.TextStyle.Italic))
                        cellStyle.Font.Italic = true;
                    if (textOption.IsSizeSet)
                        cellStyle.Font.Size = textOption.Size;
                    if (textOption.Style.HasFlag(TextOption.TextStyle.Strikethrough))
                        cellStyle.Font.Strikethrough = true;
                    // If both flags are present, subscript wins and superscript is skipped.
                    if (textOption.Style.HasFlag(TextOption.TextStyle.Subscript))
                        cellStyle.Font.Subscript = true;
                    else if (textOption.Style.HasFlag(TextOption.TextStyle.Superscript))
                        cellStyle.Font.Superscript = true;
                    if (!textOption.Color.IsEmpty)
                        cellStyle.Font.RGBColor = textOption.Color;

                    cellStyle.HorizontalAlignment = textOption.HorizontalAlignment;
                    cellStyle.VerticalAlignment = textOption.VerticalAlignment;
                    cellStyle.Rotation = textOption.Rotation;
                    cellStyle.WrapText = textOption.WrapText;

                    cellStyle.EndUpdate();
                    _textCellStyles.Add(textOption, cellStyle);

                }
                insertCell.CellStyle = cellStyle;
            }

            CurrentColumn++;
            return this;
        }

        /// <summary>
        /// Value styles are always looked up or created, even for ValueOption.Default, and are
        /// named "valueStyle" plus the cache count. A null option throws from TryGetValue, and a
        /// negative DecimalPlaces throws from Enumerable.Repeat.
        /// </summary>
        private IStyle GetStyle(ValueOption valueOption)
        {
            IStyle cellStyle;
            if (!_valueCellStyles.TryGetValue(valueOption, out cellStyle))
            {
                cellStyle = Workbook.Styles.Add("valueStyle" + _valueCellStyles.Count);
                cellStyle.BeginUpdate();
                if (valueOption.DecimalPlaces == 0)
                    cellStyle.NumberFormat = "0";
                else
                    cellStyle.NumberFormat = "0." + new string(Enumerable.Repeat('0', valueOption.DecimalPlaces).ToArray());
                if (!valueOption.Color.IsEmpty)
                    cellStyle.Font.RGBColor = valueOption.Color;

                cellStyle.HorizontalAlignment = valueOption.HorizontalAlignment;
                cellStyle.VerticalAlignment = valueOption.VerticalAlignment;
                cellStyle.Rotation = valueOption.Rotation;
                cellStyle.WrapText = valueOption.WrapText;

                cellStyle.EndUpdate();
                _valueCellStyles.Add(valueOption, cellStyle);
            }
            return cellStyle;
        }

        public ISpreadSheetReport AddValue(int value, ValueOption valueOption)
        {
            IRange insertCell = GetInsertionCell();
            insertCell.Number = value;
            insertCell.CellStyle = GetStyle(valueOption);
            CurrentColumn++;
            return this;
        }

        public ISpreadSheetReport AddValue(double value, ValueOption valueOption)
        {
            IRange insertCell = GetInsertionCell();
            insertCell.Number = value;
            insertCell.CellStyle = GetStyle(valueOption);
            CurrentColumn++;
            return this;
        }

        public ISpreadSheetReport AddValue(string value, ValueOption valueOption)
        {
            IRange insertCell = GetInsertionCell();
            // Null or whitespace-only input is stored as an empty string.
            insertCell.Text = string.IsNullOrWhiteSpace(value) ? string.Empty : value;
            insertCell.CellStyle = GetStyle(valueOption);
            CurrentColumn++;
            return this;
        }

        public ISpreadSheetReport AddValue(object value, ValueOption valueOption)
        {
            IRange insertCell = GetInsertionCell();
            // Value2 lets XlsIO choose the cell type from the object's runtime type.
            insertCell.Value2 = value;
            insertCell.CellStyle = GetStyle(valueOption);
            CurrentColumn++;
            return this;
        }

        /// <summary>
        /// Writes a label/value pair on a new row: the label goes in columnStart and the value in
        /// the next column, and the cursor ends after the value.
        /// </summary>
        public ISpreadSheetReport AddField(string label, int value, ValueOption valueOption = null)
        {
            return AddField(label, value, valueOption, AddValue);
        }

        public ISpreadSheetReport AddField(string label, double value, ValueOption valueOption = null)
        {
            return AddField(label, value, valueOption, AddValue);
        }

        public ISpreadSheetReport AddField(string label, string value, ValueOption valueOption = null)
        {
            return AddField(label, value, valueOption, AddValue);
        }

        public ISpreadSheetReport AddField(string label, object value, ValueOption valueOption = null)
        {
            return AddField(label, value, valueOption, AddValue);
        }

        /// <summary>
        /// The AddValue method group passed in resolves to the overload that matches T, so the
        /// typed write and its style still apply.
        /// </summary>
        private ISpreadSheetReport AddField<T>(string label, T value, ValueOption valueOption, Func<T, ValueOption, ISpreadSheetReport> addValue)
        {
            BeginRow()
            .AddText(label);

            // have to do this null check inline otherwise it is redundant at comile time
            addValue(value, valueOption ?? ValueOption.Default);

            return this;
        }

        /// <summary>
        /// Call this after BeginRow so that the recorded corner is on a real row and not on row 0.
        /// </summary>
        public ISpreadSheetTable BeginTable()
        {
            tableStart = Tuple.Create(CurrentRow, CurrentColumn);
            return this;
        }

        public ISpreadSheetReport EndSheet()
        {
            // Writes a blank cell three rows below and three columns right of the last used cell:
            // a used area ending at row 10, column 4 gets a blank at (13, 7).
            currentWorksheet.SetBlank(RowUsedCount + 3, ColumnUsedCount + 3);

            return this;
        }

        public ISpreadSheetReport EndDocument()
        {
            if (worksheetCount < Workbook.Worksheets.Count)
            {
                // Removes from the highest index downward, so removing a sheet does not shift the
                // indexes still to be removed. Example: three sheets with one used removes index
                // 2, then index 1.
                for (int toRemove = Workbook.Worksheets.Count - 1; toRemove > worksheetCount - 1; toRemove--)
                {
                    Workbook.Worksheets.Remove(toRemove);
                }
            }

            return this;
        }

        public void WrapText(int beginRow, int endRow, int beginColumn, int endColumn) {
            // The parameters come in begin/end order, but Range takes row, column, row, column.
            currentWorksheet.Range[beginRow, beginColumn, endRow, endColumn].WrapText = true;
        }

        public void WrapTextCurrRow() {
            // Covers column 1 to the last used column of the current row.
            WrapText(CurrentRow, CurrentRow, 1, ColumnUsedCount);
        }

        public ISpreadSheetReport FitRow(int index)
        {
            currentWorksheet.AutofitRow(index);

            return this;
        }

        public ISpreadSheetReport FitColumn(int index)
        {
            currentWorksheet.AutofitColumn(index);

            return this;
        }

        public ISpreadSheetReport FitColumns()
        {
            for (int i = 1; i <= ColumnUsedCount; ++i)
                FitColumn(i);

            return this;
        }

        public int CurrentRow { get; private set; }
        public int CurrentColumn { get; private set; }

        /// <summary>
        /// Returns the number of the last used row, not a count, and 0 for an empty sheet.
        /// </summary>
        public int RowUsedCount
        {
            get
            {
                IRange range = currentWorksheet.UsedRange;
                return range.Cells.Any() ? range.Rows.Last().Row : 0;
            }
        }

        /// <summary>
        /// Returns the number of the last used column, and 0 for an empty sheet.
        /// </summary>
        public int ColumnUsedCount
        {
            get
            {
                IRange range = currentWorksheet.UsedRange;
                return range.Cells.Any() ? range.Columns.Last().Column : 0;
            }
        }

        /// <summary>
        /// Requires BeginDocument to have run, because both fields are null before it.
        /// </summary>
        public void Dispose()
        {
            Workbook.Close();
            excelEngine.Dispose();
        }
    }
}
