// Stand-in for the Syncfusion DocIO document model (sections, paragraphs, text ranges, tables,
// headers and footers, styles): the objects keep what the code sets; when the document is saved,
// the sections' paragraphs and table cells are written into the .docx package as Open XML
// paragraphs (text, bold, italic, font size) and tables. Pictures, fields and page setup are kept
// but not written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Syncfusion.DocToPDFConverter
{
    public partial class DocToPDFConverterSettings
    {
        public bool EnableFastRendering { get; set; }
    }
}

namespace Syncfusion.DocIO.DLS
{
    public enum HorizontalAlignment { Left, Center, Right, Justify, Distribute }
    public enum VerticalAlignment { Top, Middle, Bottom }
    public enum RowAlignment { Left, Center, Right }
    public enum BorderStyle { None, Single, Cleared, Double, Dot }
    public enum BreakType { LineBreak, PageBreak, ColumnBreak }
    public enum UnderlineStyle { None, Single, Double }
    public enum SubSuperScript { None, SubScript, SuperScript }
    public enum PageNumberStyle { Arabic, RomanUpper, RomanLower }
    public enum TabJustification { Left, Centered, Right, Decimal }
    public enum TabLeader { NoLeader, Dotted, Hyphenated, Single }
    public enum FieldType { FieldPage, FieldNumPages, FieldDate }

    public partial class WordDocument
    {
        private readonly List<WSection> _sections = new List<WSection>();
        private readonly Dictionary<string, WParagraphStyle> _styles = new Dictionary<string, WParagraphStyle>();

        public IList<WSection> Sections => _sections;
        public StyleCollection Styles => new StyleCollection(_styles);

        public WSection AddSection()
        {
            var section = new WSection();
            _sections.Add(section);
            return section;
        }

        public WParagraphStyle AddParagraphStyle(string name)
        {
            var style = new WParagraphStyle(name);
            _styles[name] = style;
            return style;
        }

        public void Open(string fileName, FormatType formatType) => Open(fileName);

        /// <summary>Replaces the content with the Word (.docx) package read from the stream.</summary>
        public void Open(Stream stream, FormatType formatType)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            var package = copy.ToArray();
            using (WordprocessingDocument.Open(new MemoryStream(package), false))
            {
                // Opening checks that the stream holds a Word package before it is taken.
            }
            // Only the bytes are kept and Sections is left empty, unlike DocIO, which loads the
            // document's sections; a later save writes these bytes back unchanged.
            _package = package;
            _sections.Clear();
        }

        /// <summary>Writes the document into the stream as a .docx package, whatever the format.</summary>
        public void Save(Stream stream, FormatType formatType)
        {
            WriteSections();
            stream.Write(_package, 0, _package.Length);
        }

        /// <summary>Writes the sections built in code into the package; a document without them keeps its package.</summary>
        private void WriteSections()
        {
            if (_sections.Count == 0) return;
            using (var stream = new MemoryStream())
            {
                using (var package = WordprocessingDocument.Create(stream, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                {
                    var body = new W.Body();
                    // Header and footer bodies are not written here; DocIO saves them with the
                    // section.
                    foreach (var section in _sections)
                        foreach (var item in section.Body.Items)
                            body.AppendChild(item.ToOpenXml(_styles));
                    package.AddMainDocumentPart().Document = new W.Document(body);
                }
                _package = stream.ToArray();
            }
        }
    }

    public class StyleCollection
    {
        private readonly Dictionary<string, WParagraphStyle> _styles;
        internal StyleCollection(Dictionary<string, WParagraphStyle> styles) { _styles = styles; }
        public WParagraphStyle FindByName(string name) => name != null && _styles.TryGetValue(name, out var s) ? s : null;
    }

    public class WCharacterFormat
    {
        public string FontName { get; set; }
        public float FontSize { get; set; }
        public System.Drawing.Color TextColor { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool AllCaps { get; set; }
        public UnderlineStyle UnderlineStyle { get; set; }
        public SubSuperScript SubSuperScript { get; set; }

        internal W.RunProperties ToOpenXml()
        {
            var props = new W.RunProperties();
            if (Bold) props.AppendChild(new W.Bold());
            if (Italic) props.AppendChild(new W.Italic());
            if (FontSize > 0) props.AppendChild(new W.FontSize { Val = ((int)Math.Round(FontSize * 2)).ToString() });
            return props;
        }
    }

    public class TabCollection
    {
        public List<float> Positions { get; } = new List<float>();
        /// <summary>
        /// The justification and leader are dropped here; DocIO keeps both on the tab.
        /// </summary>
        public void AddTab(float position, TabJustification justification, TabLeader leader) => Positions.Add(position);
    }

    public class WParagraphFormat
    {
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public TabCollection Tabs { get; } = new TabCollection();
    }

    public class WParagraphStyle
    {
        internal WParagraphStyle(string name) { Name = name; }
        public string Name { get; }
        public WCharacterFormat CharacterFormat { get; } = new WCharacterFormat();
        public WParagraphFormat ParagraphFormat { get; } = new WParagraphFormat();
    }

    public interface IBodyItem
    {
        DocumentFormat.OpenXml.OpenXmlElement ToOpenXml(Dictionary<string, WParagraphStyle> styles);
    }

    public interface IWTextRange
    {
        string Text { get; set; }
        WCharacterFormat CharacterFormat { get; }
    }

    public class WTextRange : IWTextRange
    {
        public string Text { get; set; }
        public WCharacterFormat CharacterFormat { get; } = new WCharacterFormat();
    }

    public interface IWPicture
    {
        float Width { get; set; }
        float Height { get; set; }
    }

    /// <summary>A picture; its size is read from the image bytes when they are a BMP or PNG.</summary>
    public class WPicture : IWPicture
    {
        public WPicture(byte[] image)
        {
            ImageBytes = image;
            if (image != null && image.Length > 26 && image[0] == 'B' && image[1] == 'M')
            {
                Width = BitConverter.ToInt32(image, 18);
                Height = Math.Abs(BitConverter.ToInt32(image, 22));
            }
            else if (image != null && image.Length > 24 && image[1] == 'P' && image[2] == 'N' && image[3] == 'G')
            {
                Width = (image[16] << 24) | (image[17] << 16) | (image[18] << 8) | image[19];
                Height = (image[20] << 24) | (image[21] << 16) | (image[22] << 8) | image[23];
            }
        }

        public byte[] ImageBytes { get; }
        public float Width { get; set; }
        public float Height { get; set; }
    }

    public interface IWParagraph : IBodyItem
    {
        WParagraphFormat ParagraphFormat { get; }
        IWTextRange AppendText(string text);
        void AppendBreak(BreakType breakType);
        IWPicture AppendPicture(byte[] image);
        void AppendField(string fieldName, FieldType fieldType);
        void ApplyStyle(string styleName);
    }

    public class WParagraph : IWParagraph
    {
        private readonly List<object> _items = new List<object>();

        public WParagraphFormat ParagraphFormat { get; } = new WParagraphFormat();
        public string StyleName { get; private set; }
        public string Text => string.Concat(_items.OfType<IWTextRange>().Select(t => t.Text));

        public IWTextRange AppendText(string text)
        {
            var range = new WTextRange { Text = text };
            _items.Add(range);
            return range;
        }

        public void AppendBreak(BreakType breakType) => _items.Add(breakType);

        public IWPicture AppendPicture(byte[] image)
        {
            var picture = new WPicture(image);
            _items.Add(picture);
            return picture;
        }

        /// <summary>
        /// The field name is dropped here and only the type is kept; DocIO keeps the name on the
        /// field.
        /// </summary>
        public void AppendField(string fieldName, FieldType fieldType) => _items.Add(fieldType);

        public void ApplyStyle(string styleName) => StyleName = styleName;

        public DocumentFormat.OpenXml.OpenXmlElement ToOpenXml(Dictionary<string, WParagraphStyle> styles)
        {
            var paragraph = new W.Paragraph();
            // The style is not written as a style reference. Runs whose own font size is unset
            // take the style's character format instead, whereas DocIO saves the style and links
            // the paragraph to it.
            WCharacterFormat styleFormat = StyleName != null && styles.TryGetValue(StyleName, out var style) ? style.CharacterFormat : null;
            foreach (var item in _items)
            {
                if (item is WTextRange range)
                {
                    var format = range.CharacterFormat.FontSize > 0 || styleFormat == null ? range.CharacterFormat : styleFormat;
                    paragraph.AppendChild(new W.Run(format.ToOpenXml(), new W.Text(range.Text ?? "") { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve }));
                }
                else if (item is BreakType breakType)
                {
                    // A column break is written as a line break here; DocIO saves it as a column
                    // break.
                    paragraph.AppendChild(new W.Run(new W.Break { Type = breakType == BreakType.PageBreak ? W.BreakValues.Page : W.BreakValues.TextWrapping }));
                }
            }
            return paragraph;
        }
    }

    /// <summary>Paragraphs and tables in order: a section body, a header, a footer or a table cell.</summary>
    public class WTextBody
    {
        internal List<IBodyItem> Items { get; } = new List<IBodyItem>();

        public int Count => Items.Count;
        public IEnumerable<WParagraph> Paragraphs => Items.OfType<WParagraph>();

        public IWParagraph AddParagraph()
        {
            var paragraph = new WParagraph();
            Items.Add(paragraph);
            return paragraph;
        }

        public IWTable AddTable()
        {
            var table = new WTable();
            Items.Add(table);
            return table;
        }
    }

    public interface ITextBody
    {
        IWParagraph AddParagraph();
        IWTable AddTable();
    }

    public class HeaderFooter : WTextBody, ITextBody
    {
    }

    public class WHeadersFooters
    {
        public HeaderFooter Header { get; } = new HeaderFooter();
        public HeaderFooter Footer { get; } = new HeaderFooter();
        public HeaderFooter FirstPageHeader { get; } = new HeaderFooter();
        public HeaderFooter FirstPageFooter { get; } = new HeaderFooter();
    }

    public class MarginsF
    {
        public float Left { get; set; } = 72;
        public float Right { get; set; } = 72;
        public float Top { get; set; } = 72;
        public float Bottom { get; set; } = 72;
    }

    public class WPageSetup
    {
        /// <summary>A4 in points.</summary>
        public System.Drawing.SizeF PageSize { get; set; } = new System.Drawing.SizeF(595.3f, 841.9f);
        public MarginsF Margins { get; } = new MarginsF();
        public bool DifferentFirstPage { get; set; }
        public int PageStartingNumber { get; set; }
        public bool RestartPageNumbering { get; set; }
        public PageNumberStyle PageNumberStyle { get; set; }
    }

    public interface IWSection
    {
        WTextBody Body { get; }
        WPageSetup PageSetup { get; }
        WHeadersFooters HeadersFooters { get; }
        IWParagraph AddParagraph();
        IWTable AddTable();
    }

    public class WSection : IWSection
    {
        public WTextBody Body { get; } = new WTextBody();
        public WPageSetup PageSetup { get; } = new WPageSetup();
        public WHeadersFooters HeadersFooters { get; } = new WHeadersFooters();
        public IWParagraph AddParagraph() => Body.AddParagraph();
        public IWTable AddTable() => Body.AddTable();
    }

    public class Border
    {
        public BorderStyle BorderType { get; set; }
    }

    public class Borders
    {
        public BorderStyle BorderType { get; set; }
        public Border Top { get; } = new Border();
        public Border Bottom { get; } = new Border();
        public Border Left { get; } = new Border();
        public Border Right { get; } = new Border();
    }

    public class Paddings
    {
        public float Left { get; set; }
        public float Right { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
    }

    public class CellFormat
    {
        public VerticalAlignment VerticalAlignment { get; set; }
        public System.Drawing.Color BackColor { get; set; }
        public Borders Borders { get; } = new Borders();
        public Paddings Paddings { get; } = new Paddings();
        public bool HorizontalMerge { get; set; }
        public bool VerticalMerge { get; set; }
    }

    public class RowFormat
    {
        public RowAlignment HorizontalAlignment { get; set; }
        public Borders Borders { get; } = new Borders();
        public bool IsAutoResized { get; set; }
        public bool WrapTextAround { get; set; }
    }

    public class WTableCell : WTextBody, ITextBody
    {
        public float Width { get; set; }
        public CellFormat CellFormat { get; } = new CellFormat();
    }

    public class WTableRow
    {
        public List<WTableCell> Cells { get; } = new List<WTableCell>();
        public RowFormat RowFormat { get; } = new RowFormat();

        public WTableCell AddCell()
        {
            var cell = new WTableCell();
            Cells.Add(cell);
            return cell;
        }
    }

    public interface IWTable : IBodyItem
    {
        RowFormat TableFormat { get; }
        List<WTableRow> Rows { get; }
        WTableRow AddRow();
        WTableRow AddRow(bool isCopyFormat);
        void ApplyVerticalMerge(int columnIndex, int startRowIndex, int endRowIndex);
        void ApplyHorizontalMerge(int rowIndex, int startCellIndex, int endCellIndex);
    }

    public class WTable : IWTable
    {
        public RowFormat TableFormat { get; } = new RowFormat();
        public List<WTableRow> Rows { get; } = new List<WTableRow>();

        public WTableRow AddRow() => AddRow(true);

        /// <summary>A new row; with isCopyFormat it gets as many cells as the last row, of the same widths.</summary>
        public WTableRow AddRow(bool isCopyFormat)
        {
            var row = new WTableRow();
            var last = Rows.LastOrDefault();
            if (isCopyFormat && last != null)
                foreach (var cell in last.Cells) row.AddCell().Width = cell.Width;
            Rows.Add(row);
            return row;
        }

        public void ApplyVerticalMerge(int columnIndex, int startRowIndex, int endRowIndex)
        {
            // Only the cells after the first are flagged, and as plain bools. DocIO marks the
            // first cell as the start of the merge and the rest as continuing it.
            for (int r = startRowIndex + 1; r <= endRowIndex; r++) Rows[r].Cells[columnIndex].CellFormat.VerticalMerge = true;
        }

        public void ApplyHorizontalMerge(int rowIndex, int startCellIndex, int endCellIndex)
        {
            for (int c = startCellIndex + 1; c <= endCellIndex; c++) Rows[rowIndex].Cells[c].CellFormat.HorizontalMerge = true;
        }

        public DocumentFormat.OpenXml.OpenXmlElement ToOpenXml(Dictionary<string, WParagraphStyle> styles)
        {
            // Widths, borders, merges and row and cell formats are not written here; DocIO saves
            // them.
            var table = new W.Table();
            foreach (var row in Rows)
            {
                var tableRow = new W.TableRow();
                foreach (var cell in row.Cells)
                {
                    var tableCell = new W.TableCell();
                    foreach (var item in cell.Items) tableCell.AppendChild(item.ToOpenXml(styles));
                    if (!cell.Items.OfType<WParagraph>().Any()) tableCell.AppendChild(new W.Paragraph());
                    tableRow.AppendChild(tableCell);
                }
                table.AppendChild(tableRow);
            }
            return table;
        }
    }
}
