using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.UI.SF.Exporting;
using DALSARIO.MiTS.Common.UI.SF.SpreadSheet;
using Xunit;

namespace DALSARIO.MiTS.Common.UI.SF.Tests
{
    /// <summary>Spreadsheet reports written with the cursor-based writer and read back.</summary>
    public class SpreadSheetTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own folder, which is removed with everything in it on dispose.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "uisf-" + Guid.NewGuid())).FullName;

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// The bytes are read first, so no handle on the file stays open when the folder is
        /// deleted.
        /// </summary>
        private static XLWorkbook Read(string file) => new XLWorkbook(new MemoryStream(File.ReadAllBytes(file)));

        private class Sheet : ISpreadSheetWriter
        {
            private readonly Action<ISpreadSheetReport> _write;
            public Sheet(string name, Action<ISpreadSheetReport> write) { SheetName = name; _write = write; }
            public string SheetName { get; }
            public void Write(ISpreadSheetReport report) => _write(report);
        }

        private class Report : ISpreadSheetReportWriter
        {
            public IEnumerable<ISpreadSheetWriter> SheetWriters { get; set; }
        }

        [Fact]
        public void BatchExportWritesEachSheetOfTheReportToTheFile()
        {
            var report = new Report
            {
                SheetWriters = new[]
                {
                    new Sheet("Pipes", r => r.BeginRow().AddText("Mark").AddText("Length")
                                             .BeginRow().AddText("P1").AddValue(12.345, new ValueOption { DecimalPlaces = 2 })),
                    new Sheet("Nodes", r => r.AddField("Count", 3)),
                }
            };
            var exporter = new SpreadSheetBatchExporter(report, null);
            exporter.Initialize(new ExportFormats());
            var file = Path.Combine(dir, "report.xlsx");

            exporter.Export(file);

            using var book = Read(file);
            // Sheets appear in the order of SheetWriters.
            Assert.Equal(new[] { "Pipes", "Nodes" }, book.Worksheets.Select(w => w.Name));
            var pipes = book.Worksheet("Pipes");
            Assert.Equal("Mark", pipes.Cell(1, 1).GetString());
            Assert.Equal("P1", pipes.Cell(2, 1).GetString());
            Assert.Equal(12.345, pipes.Cell(2, 2).GetDouble());
            Assert.Equal("0.00", pipes.Cell(2, 2).Style.NumberFormat.Format);
            Assert.Equal("Count", book.Worksheet("Nodes").Cell(1, 1).GetString());
            Assert.Equal(3, book.Worksheet("Nodes").Cell(1, 2).GetDouble());
        }

        [Fact]
        public void WriterKeepsItsCursorTablesAndSheetsInOrder()
        {
            using var sheet = new SyncfusionSpreadSheet();
            // A sheet cannot be started before the document.
            Assert.Throws<InvalidOperationException>(() => sheet.BeginSheet("x"));

            sheet.BeginDocument().BeginSheet("Only");
            // The row starts at row 2, column 3, so the header lands in C2 and the first data row
            // in row 3.
            var table = sheet.BeginRow(2, 3).BeginTable();
            table.AddHeader("A").AddHeader("B").BeginRow().AddValue(1, ValueOption.Default).AddValue("two", ValueOption.Default);
            table.EndTable();
            // A text with a link becomes a hyperlink cell.
            sheet.BeginRow().AddText("site", "http://localhost/");
            sheet.EndSheet().EndDocument();

            var path = Path.Combine(dir, "cursor.xlsx");
            sheet.Workbook.SaveAs(path);
            using var book = Read(path);
            // The two spare sheets of a new workbook are removed at the end.
            Assert.Single(book.Worksheets);
            var ws = book.Worksheet(1);
            Assert.Equal("A", ws.Cell(2, 3).GetString());
            Assert.Equal(1, ws.Cell(3, 3).GetDouble());
            Assert.Equal("two", ws.Cell(3, 4).GetString());
            // Whole-number values get the format without decimals; the table is bordered.
            Assert.Equal("0", ws.Cell(3, 3).Style.NumberFormat.Format);
            Assert.Equal(XLBorderStyleValues.Thin, ws.Cell(2, 3).Style.Border.TopBorder);
            Assert.True(ws.Cell(4, 3).HasHyperlink);
        }

        [Fact]
        public void TextOptionsBecomeCellStylesAndSpansMerge()
        {
            using var sheet = new SyncfusionSpreadSheet();
            sheet.BeginDocument().BeginSheet("S").BeginRow();
            var bold = new TextOption { Size = 14 };
            bold.Style = TextOption.TextStyle.Italic;
            sheet.AddText("title", bold).Span(3);
            sheet.EndDocument();

            var path = Path.Combine(dir, "styles.xlsx");
            sheet.Workbook.SaveAs(path);
            using var book = Read(path);
            var cell = book.Worksheet(1).Cell(1, 1);
            Assert.True(cell.Style.Font.Italic);
            Assert.Equal(14, cell.Style.Font.FontSize);
            // Span after a text merges from that text's cell over three columns.
            Assert.Equal("A1:C1", book.Worksheet(1).MergedRanges.Single().RangeAddress.ToString());
        }

        [Fact]
        public void ItalicStruckOutTextIsNeitherBoldNorSubscript()
        {
            using var sheet = new SyncfusionSpreadSheet();
            sheet.BeginDocument().BeginSheet("S").BeginRow();
            var option = new TextOption();
            option.Style = TextOption.TextStyle.Italic;
            // Setting Style again adds the flag, so Italic and Strikethrough are both kept.
            option.Style = TextOption.TextStyle.Strikethrough;
            sheet.AddText("old", option);
            sheet.EndDocument();

            var path = Path.Combine(dir, "flags.xlsx");
            sheet.Workbook.SaveAs(path);
            using var book = Read(path);
            var font = book.Worksheet(1).Cell(1, 1).Style.Font;
            Assert.True(font.Italic && font.Strikethrough);
            Assert.False(font.Bold);
            Assert.Equal(XLFontVerticalTextAlignmentValues.Baseline, font.VerticalAlignment);
        }

        [Fact]
        public void DateInATableIsShownAsADate()
        {
            using var sheet = new SyncfusionSpreadSheet();
            sheet.BeginDocument().BeginSheet("S");
            sheet.BeginRow(1, 1).BeginTable().AddHeader("Date").BeginRow().AddValue(new DateTime(2024, 3, 5), ValueOption.Default);
            sheet.EndDocument();

            var path = Path.Combine(dir, "date.xlsx");
            sheet.Workbook.SaveAs(path);
            using var book = Read(path);
            // Only the year is checked, since the rest of the formatted date may vary.
            Assert.Contains("2024", book.Worksheet(1).Cell(2, 1).GetFormattedString());
        }
    }
}
