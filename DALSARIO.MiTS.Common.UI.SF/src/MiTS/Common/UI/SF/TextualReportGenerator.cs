/*
 * Builds a Word document with the Syncfusion DocIO library from a DocumentVM, or opens a
 * ready-made source file instead. Generate creates one section and fills its header and footer. It
 * then calls Accept on each section model, which calls back into the matching Visit overload, and
 * every Visit writes into that first section. Table, paragraph and image content all pass through
 * AddContent, which recurses through AddTable into nested cells by way of the IContentContainer
 * wrappers. The shared document field is set only while Generate runs, and the lock keeps
 * concurrent calls from sharing it.
 */
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using DALSARIO.MiTS.Common.VM.TextualReport;
using DALSARIO.Utilities.Extension;
using System.Linq;
using DALSARIO.MiTS.Common.UI.SF.TextualReports;
using ThreeColumnMasterRow = DALSARIO.MiTS.Common.VM.TextualReport.ThreeColumnMasterRow;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.UI.SF
{
    public class TextualReportGenerator : ISectionVisitor
    {

        /// <summary>
        /// Document under construction. Generate sets it at the start and clears it before
        /// returning, so the Visit and Add methods only work during a Generate call.
        /// </summary>
        private WordDocument document;
        private readonly DocumentVM _vm;
        /// <summary>
        /// Guards the document field, so two threads calling Generate cannot write into one
        /// half-built document.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Common target for AddContent, so the same code can fill a section body, a table cell, or
        /// a header or footer body.
        /// </summary>
        private interface IContentContainer
        {
            IWParagraph AddParagraph();
            IWTable AddTable();
        }

        /// <summary>
        /// Adds content straight to a document section's body; simple sections use it.
        /// </summary>
        private class SectionContainer : IContentContainer
        {
            IWSection _section;
            public SectionContainer(IWSection section)
            {
                _section = section;
            }
            public IWParagraph AddParagraph()
            {
                return _section.AddParagraph();
            }

            public IWTable AddTable()
            {
                return _section.AddTable();
            }
        }



        /// <summary>
        /// Adds content to any ITextBody; the code passes table cells, headers and footers through
        /// it.
        /// </summary>
        private class TextBodyContainer : IContentContainer
        {
            private readonly ITextBody _textBody;

            public TextBodyContainer(ITextBody body)
            {
                _textBody = body;
            }
            public IWParagraph AddParagraph()
            {
                return _textBody.AddParagraph();
            }

            public IWTable AddTable()
            {
                return _textBody.AddTable();
            }
        }


        public TextualReportGenerator(DocumentVM vm)
        {
            _vm = vm;
        }
        /// <summary>
        /// Returns a new document on each call, and the generator keeps no reference to it
        /// afterwards.
        /// </summary>
        public WordDocument Generate()
        {
            lock (_lock)
            {
                // Source mode opens the stored source as a .doc file and returns it without adding
                // headers, footers or sections.
                if (_vm.IsLoadFromSource)
                {
                    document = new WordDocument();
                    document.Open(_vm.Source, FormatType.Doc);
                    var doc = document;
                    document = null;
                    return doc;
                }
                document = new WordDocument();
                var docSection = document.AddSection();
                // When the title block appears only on the first page, that page gets its own
                // header and footer, which AddHeader and AddFooter fill separately.
                docSection.PageSetup.DifferentFirstPage = !_vm.TitleBlockAllPages;
                AddHeader(_vm, _vm.Header, docSection);
              
                AddFooter(_vm, docSection);
                // Each section model calls back into one of the Visit overloads below, and they
                // append to Sections[0] in list order.
                foreach (var section in _vm.Sections)
                    section.Accept(this);
                var dres = document;
                document = null; 
                return dres;
            }
        }
        public void Visit(ThreeColumnSectionVM section)
        {
            AddSection(section,_vm);
        }

        public void Visit(ThreeColumnSectionVMEx section)
        {
            AddSection(section, _vm);
        }

        public void Visit(SimpleSectionVM section)
        {
            var docSection =document.Sections[0];
            // A page break is added only if the body already has content, so a first section
            // marked OnNewPage does not leave a blank first page.
            if(section.OnNewPage && docSection.Body.Count > 0)
                docSection.AddParagraph().AppendBreak(BreakType.PageBreak);
            AddContent(section.Content,new SectionContainer(docSection),GetPageWidth(docSection));
        }
        /// <summary>
        /// Usable width between the margins. For example, a width of 612 with margins of 72 on each
        /// side gives 468; this is the budget for column widths.
        /// </summary>
        private float GetPageWidth(IWSection section){
           return section.PageSetup.PageSize.Width - (section.PageSetup.Margins.Left + section.PageSetup.Margins.Right);
           }
        /// <summary>
        /// Adds a bordered, auto-resized three-column table whose centred first row reads
        /// Reference, Calculation, Output, and returns the table and that row so callers can size
        /// the cells.
        /// </summary>
        private Tuple<IWTable, WTableRow> TableSetup( WSection section)
        {

            var table = section.AddTable();
            table.TableFormat.HorizontalAlignment = RowAlignment.Left;
            table.TableFormat.IsAutoResized = true;
            table.TableFormat.Borders.BorderType = BorderStyle.Single;
            var row = table.AddRow();
            for (int i = 0; i < 3; i++)
            {
                WTableCell cell = row.AddCell();
                cell.CellFormat.VerticalAlignment = VerticalAlignment.Middle;
            }
            IWParagraph paragraph = row.Cells[0].AddParagraph();
            paragraph.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
            paragraph.AppendText("Reference");
            paragraph = row.Cells[1].AddParagraph();
            paragraph.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
            paragraph.AppendText("Calculation");
            paragraph = row.Cells[2].AddParagraph();
            paragraph.AppendText("Output");
            paragraph.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
            row.RowFormat.HorizontalAlignment = RowAlignment.Center;
            return new Tuple<IWTable,WTableRow>(table,row);

        }
        /// <summary>
        /// Each master row becomes one table row per paragraph, so a group spans several rows but
        /// looks like one block. Only the first row of a group carries its top border, and only the
        /// last row carries the bottom border.
        /// </summary>
        private void AddSection(ThreeColumnSectionVMEx vm,DocumentVM parent)
        {
            
            var section = document.Sections[0];
            if (vm.OnNewPage && section.Body.Count > 0)
                section.AddParagraph().AppendBreak(BreakType.PageBreak);
            var (table, row) = TableSetup(section);
            row.Cells[0].Width = vm.FirstSectionWidth;
            row.Cells[2].Width = vm.LastSectionWidth;
            // The middle column takes what is left: with 468 usable, 100 for the first column and
            // 100 for the last, it gets 268. Later rows come from AddRow(true), which copies the
            // previous row's format.
            row.Cells[1].Width = GetPageWidth(section) - row.Cells[0].Width - row.Cells[2].Width;
            foreach (ThreeColumnMasterRow masterRow in vm.Parts)
            {
                for (int p = 0; p < masterRow.Paragraphs.Count; p++)
                {
                    row = table.AddRow(true);
                    // Only the last master row closes the table with a bottom border; a top border
                    // marks the start of a new group.
                    row.RowFormat.Borders.Bottom.BorderType = masterRow != vm.Parts.Last() ? BorderStyle.Cleared : BorderStyle.Single;
                    row.RowFormat.Borders.Top.BorderType = masterRow.StartNewGroup ? BorderStyle.Single : BorderStyle.Cleared;
                    ThreeColumnCell threeColumnCell = masterRow.Paragraphs[p];

                    var part = new[] { threeColumnCell.Reference, threeColumnCell.Content, threeColumnCell.Output };
                    for (int i = 0; i < part.Length; i++)
                    {
                        // With a single paragraph, p is 0, so that row takes this branch: it gets
                        // the group's top border and no bottom border.
                        if (p == 0)
                        {
                            row.Cells[i].CellFormat.Borders.Top.BorderType = row.RowFormat.Borders.Top.BorderType;
                            row.Cells[i].CellFormat.Borders.Bottom.BorderType = BorderStyle.None;
                        }
                        else if (p == masterRow.Paragraphs.Count - 1)
                        {
                            row.Cells[i].CellFormat.Borders.Top.BorderType =BorderStyle.None;
                            row.Cells[i].CellFormat.Borders.Bottom.BorderType =row.RowFormat.Borders.Bottom.BorderType;
                        }
                        else
                        {
                            row.Cells[i].CellFormat.Borders.Top.BorderType = BorderStyle.None;
                            row.Cells[i].CellFormat.Borders.Bottom.BorderType = BorderStyle.None;

                        }
                        // Padding comes from the paragraph entry, so each sub-row can be spaced
                        // differently.
                        row.Cells[i].CellFormat.Paddings.Left = masterRow.Paragraphs[p].Padding.Left;
                        row.Cells[i].CellFormat.Paddings.Right = masterRow.Paragraphs[p].Padding.Right;
                        row.Cells[i].CellFormat.Paddings.Top = masterRow.Paragraphs[p].Padding.Top;
                        row.Cells[i].CellFormat.Paddings.Bottom = masterRow.Paragraphs[p].Padding.Bottom;
                        // A null part leaves the cell empty. The cell width becomes the budget for
                        // any nested table.
                        if (part[i] != null)
                            AddContent(part[i].Yield(), new TextBodyContainer(row.Cells[i]), row.Cells[i].Width);
                    }
                }

            }
            table.Rows[0].RowFormat.HorizontalAlignment = RowAlignment.Center;


        }
        /// <summary>
        /// Same layout as the overload above, except each part fills exactly one row, so every cell
        /// takes both the row's top and bottom border directly.
        /// </summary>
        private void AddSection(ThreeColumnSectionVM vm,DocumentVM parent)
        {
            var section =document.Sections[0];
            if(vm.OnNewPage && section.Body.Count > 0)
                section.AddParagraph().AppendBreak(BreakType.PageBreak);
            var (table, row) =TableSetup(section);
            row.Cells[0].Width = vm.FirstSectionWidth;
            row.Cells[2].Width = vm.LastSectionWidth;
            row.Cells[1].Width =GetPageWidth(section) - row.Cells[0].Width - row.Cells[2].Width;
             foreach (Part part in vm.Parts)
            {
                row = table.AddRow(true);
                row.RowFormat.Borders.Bottom.BorderType = part != vm.Parts.Last() ? BorderStyle.Cleared : BorderStyle.Single;
                row.RowFormat.Borders.Top.BorderType = part.StartNewGroup ? BorderStyle.Single : BorderStyle.Cleared;
                
                var parts = new[] { part.Reference, part.Content, part.Output };
                for (int i = 0; i < parts.Length; i++)
                {
                    row.Cells[i].CellFormat.Borders.Top.BorderType = row.RowFormat.Borders.Top.BorderType;
                    row.Cells[i].CellFormat.Borders.Bottom.BorderType = row.RowFormat.Borders.Bottom.BorderType;
                    if (parts[i] != null)
                        AddContent(parts[i], new TextBodyContainer(row.Cells[i]), row.Cells[i].Width);
                }
            }
             table.Rows[0].RowFormat.HorizontalAlignment = RowAlignment.Center;
          

        }
        /// <summary>
        /// Builds a table sized against parentWidth. Absolute widths are used as given, percentage
        /// widths are fractions of parentWidth, and columns with neither split what is left
        /// equally. Example: parentWidth 500 with columns of absolute 100, percent 0.2, auto and
        /// auto gives 100, 100, 150 and 150.
        /// </summary>
        private void AddTable(IContentContainer parent, Table vm,double parentWidth)
        {
            var table = parent.AddTable();
            table.TableFormat.HorizontalAlignment = RowAlignment.Left;
            table.TableFormat.IsAutoResized = true;
            table.TableFormat.Borders.BorderType = vm.HasBorder? BorderStyle.Single:BorderStyle.Cleared;
            
                table.TableFormat.WrapTextAround = vm.WrapText;
           
            RowFormat rowFormat = new RowFormat();
            WTableRow row = table.AddRow();
            var autoCells = new List<WTableCell>();
            double totalManualWidth = 0;
            // Only the first row gets cells here, and vm.Widths needs an entry for each of them.
            // The other RowCount-1 rows are copied from this row below, so every row shares these
            // widths.
            for (int i = 0; i < vm.ColumnCount; i++)
            {
                WTableCell cell = row.AddCell();
                double twidth = -1;
                if (vm.Widths[i].IsAbsolute)
                    twidth = vm.Widths[i].Value;
                else if (vm.Widths[i].IsPercent)
                    twidth = parentWidth * vm.Widths[i].Value;
                
               

                if (twidth >= 0)
                {
                    totalManualWidth += twidth;
                    cell.Width = (float) twidth;
                  
                }
                else
                    autoCells.Add(cell);

            }
            // If no column is auto, this quotient is never used, because the loop below has no
            // cells.
            var autoWidth = (parentWidth- totalManualWidth )/ autoCells.Count;
            foreach (var cell in autoCells)
            {
                cell.Width =(float) autoWidth ;
            }
            for (int i = 1; i < vm.RowCount; i++) 
            table.AddRow(true);
            // Merges are applied before any content is written, and Contents entries are addressed
            // by row and column within the merged grid.
            foreach (var merge in vm.VerticalMerges)
                table.ApplyVerticalMerge(merge.Item1, merge.Item2, merge.Item3);
            foreach (var merge in vm.HorizontalMerges)
                table.ApplyHorizontalMerge(merge.Item1, merge.Item2, merge.Item3);

            foreach (var cell in vm.Contents)
            {
                // Content goes in first. Then the table's alignment is set on every paragraph in
                // the cell, over whatever alignment its style gave.
                var tablecell = table.Rows[cell.Row].Cells[cell.Column];
                AddContent(cell.Content, new TextBodyContainer(tablecell), tablecell.Width);
                tablecell.CellFormat.BackColor = cell.Background;
                tablecell.CellFormat.VerticalAlignment = TextualReports.Converters.Convert(vm.VerticalAlignment);
                foreach (WParagraph paragraph in tablecell.Paragraphs)
                {
                    paragraph.ParagraphFormat.HorizontalAlignment = TextualReports.Converters.Convert(vm.HorizontalAlignment);
                }
                tablecell.CellFormat.Paddings.Left = cell.Padding.Left;
                tablecell.CellFormat.Paddings.Right = cell.Padding.Right;
                tablecell.CellFormat.Paddings.Top = cell.Padding.Top;
                tablecell.CellFormat.Paddings.Bottom = cell.Padding.Bottom;
            }
        }
        /// <summary>
        /// Dispatches each item by type and skips any that is not a Table, Paragraph or Image.
        /// Paragraphs without their own style, and all images, use the document style.
        /// </summary>
        private void AddContent(IEnumerable<Content> c, IContentContainer parent,double parentWidth)
        {


            foreach (Content content in c)
            {
                switch (content)
                {
                    case Table table:
                        AddTable(parent, table,parentWidth);
                        break;
                    case Paragraph paragraph:
                        AddText(paragraph.Texts, AddParagraph(parent, paragraph.Style ?? _vm.Style));
                        break;
                    case Image image:
                        AddImage(image.Path,image.MaxWidth,image.MaxHeight, AddParagraph(parent, _vm.Style));
                        break;
                }
            }

        }
        /// <summary>
        /// Text runs get their own character formatting on top of the paragraph style. Subscript
        /// and superscript runs get only the lowered or raised position, and any other TextString
        /// kind adds nothing.
        /// </summary>
        private void AddText(IEnumerable<TextString> texts, IWParagraph para)
        {
            foreach (var text in texts)
            {
                if (text is Text t)
                {

                    var txtRange= para.AppendText(t.TextString);
                    ApplyStyle(txtRange,t.Style);

                    
                }
                
                else if (text is DALSARIO.MiTS.Common.VM.TextualReport.Subscript)
                    para.AppendText(((DALSARIO.MiTS.Common.VM.TextualReport.Subscript) text).Text).CharacterFormat.SubSuperScript =
                        SubSuperScript.SubScript;
                else if (text is DALSARIO.MiTS.Common.VM.TextualReport.Superscript)
                    para.AppendText(((DALSARIO.MiTS.Common.VM.TextualReport.Superscript) text).Text).CharacterFormat.SubSuperScript =
                        SubSuperScript.SuperScript;
                
            }

        }

        /// <summary>
        /// Puts the header table into the header that matches the DifferentFirstPage choice made in
        /// Generate: every page, or the first page only.
        /// </summary>
        private void AddHeader(DocumentVM parent,HeaderVM vm, IWSection section)
        {
            var docwidth = GetPageWidth(section);
            if (parent.TitleBlockAllPages)
            {
                AddTable(new TextBodyContainer(section.HeadersFooters.Header), vm.HeaderTable,docwidth);
                // Unlike the first-page branch, an empty paragraph follows the table here.
                section.HeadersFooters.Header.AddParagraph(); 
            }
            else
            {
                AddTable(new TextBodyContainer(section.HeadersFooters.FirstPageHeader), vm.HeaderTable,docwidth);
            }
        }
        /// <summary>
        /// Loads the image from a path or URI, re-encodes it as BMP in memory, appends it, and
        /// scales it to fit while keeping its aspect ratio; a limit of -1 means no limit. Height is
        /// clamped first, then width: a 400x200 picture with max height 100 and max width 150
        /// becomes 200x100, then 150x75.
        /// </summary>
        private void AddImage(string path,double maxWidth,double maxHeight, IWParagraph paragraph)
        {
            // With no path, the paragraph the caller already added stays empty.
            if (path == null) return;
            // Any failure while loading or inserting the image is caught and ignored, so the
            // report is still produced.
            try
            {
                BitmapImage bitmapImage = new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
                IWPicture picture;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    BitmapEncoder bitmapEncoder = new BmpBitmapEncoder();
                    bitmapEncoder.Frames.Add(BitmapFrame.Create(bitmapImage));
                    bitmapEncoder.Save(memoryStream);
                    picture = paragraph.AppendPicture(memoryStream.GetBuffer());
                }

                var h = picture.Height;
                var w = picture.Width;
                var ratio = w / h;
                if (maxHeight > -1 && picture.Height > maxHeight)
                {
                    picture.Height = (float)maxHeight;
                    picture.Width = (float)(picture.Height * ratio);
                }
                if (maxWidth > -1 && picture.Width > maxWidth)
                {
                    picture.Width = (float)maxWidth;
                    picture.Height = (float)(picture.Width / ratio);
                
                }

            }
            catch
            {

            }
        }
        /// <summary>
        /// Writes the file path, with its extension changed to .doc, into both the first-page
        /// footer and the regular footer, then adds page numbers to the regular footer only.
        /// </summary>
        private void AddFooter(DocumentVM parent,IWSection section)
        {

            var filepath = Path.ChangeExtension(parent.FilePath, ".doc");
            IWParagraph paragraph = AddParagraph(new TextBodyContainer(section.HeadersFooters.FirstPageFooter), parent.FooterStyle);
            AppendFilePath(paragraph, filepath);
            paragraph.AppendText("\n");
            paragraph = AddParagraph(new TextBodyContainer(section.HeadersFooters.Footer), parent.FooterStyle);
            AppendFilePath(paragraph, filepath);

            AddPageNumber(section);




        }
        /// <summary>
        /// Restarts numbering at 1 in Arabic numerals for this section. The right-aligned tab
        /// pushes "Page n" toward the right, and the PAGE field shows each page's own number.
        /// </summary>
        private void AddPageNumber(IWSection section)
        {
            section.PageSetup.PageStartingNumber = 1;
            section.PageSetup.RestartPageNumbering = true;
            section.PageSetup.PageNumberStyle = PageNumberStyle.Arabic;

 IWParagraph footerParagraph = section.HeadersFooters.Footer.AddParagraph();
            footerParagraph.ParagraphFormat.Tabs.AddTab(523, TabJustification.Right, TabLeader.NoLeader);
            footerParagraph.AppendText("\tPage ");
            footerParagraph.AppendField("Page", FieldType.FieldPage);


         
        }

        /// <summary>
        /// Writes nothing for a null or blank path; otherwise it writes a label and then the path,
        /// one text range per character.
        /// </summary>
        private void AppendFilePath(IWParagraph para, string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return;
            para.AppendText("File Path : ");
            foreach (var c in path)
            {
                para.AppendText(c.ToString());
            }
        }
        /// <summary>
        /// A null style leaves the paragraph with default formatting.
        /// </summary>
        private IWParagraph AddParagraph(IContentContainer container, DALSARIO.MiTS.Common.Data.Parameters.TextStyle vm)
        {
            IWParagraph _paragraph = container.AddParagraph();
            if (vm != null)
                ApplyStyle(_paragraph, vm);
            return _paragraph;

        }
        
        /// <summary>
        /// Paragraph styles are keyed by name. The first TextStyle with a given name defines the
        /// style, and later ones with the same name reuse that definition even if their font or
        /// colour differs.
        /// </summary>
        private void ApplyStyle(IWParagraph para, DALSARIO.MiTS.Common.Data.Parameters.TextStyle vm)
        {
            if (document.Styles.FindByName(vm.Name) == null)
            {
                var style = document.AddParagraphStyle(vm.Name);
                style.CharacterFormat.FontName = vm.FontName;
                style.CharacterFormat.FontSize = vm.FontSize;
                style.CharacterFormat.TextColor = System.Drawing.Color.FromArgb(vm.Color.A,vm.Color.R, vm.Color.G, vm.Color.B);
                style.CharacterFormat.Bold = vm.Bold;
                style.CharacterFormat.Italic = vm.Italic;
                style.CharacterFormat.UnderlineStyle = vm.Underline ? UnderlineStyle.Single : UnderlineStyle.None;
                style.CharacterFormat.AllCaps = vm.AllCaps;
               

                style.ParagraphFormat.HorizontalAlignment = HorizontalAlignmentMap(vm.HorizontalAlignment);

         
            }
            para.ApplyStyle(vm.Name);
        }
        /// <summary>
        /// Values other than Left, Right and Center fall back to Left.
        /// </summary>
        private static HorizontalAlignment  HorizontalAlignmentMap(DALSARIO.Parameters.TextJustifyEnum horizontalAlignment)
        {

            switch (horizontalAlignment)
            {
                case DALSARIO.Parameters.TextJustifyEnum.Left:
                return HorizontalAlignment.Left;
                case DALSARIO.Parameters.TextJustifyEnum.Right:
                    return HorizontalAlignment.Right;
                case DALSARIO.Parameters.TextJustifyEnum.Center:
                    return HorizontalAlignment.Center;
                default:
                    return HorizontalAlignment.Left;
                
            }
        }
        /// <summary>
        /// Sets character formatting directly on one run, so it overrides the paragraph style; a
        /// null style leaves the run inheriting from its paragraph.
        /// </summary>
        private void ApplyStyle(IWTextRange text,DALSARIO.MiTS.Common.Data.Parameters.TextStyle style)
        {
            if (style != null)
            {
                text.CharacterFormat.FontName = style.FontName;
                text.CharacterFormat.FontSize = style.FontSize;
                text.CharacterFormat.Italic = style.Italic;
                text.CharacterFormat.Bold = style.Bold;
                text.CharacterFormat.AllCaps = style.AllCaps;
                text.CharacterFormat.TextColor = System.Drawing.Color.FromArgb( style.Color.A,style.Color.R, style.Color.G, style.Color.B);
                text.CharacterFormat.UnderlineStyle = style.Underline ? UnderlineStyle.Single : UnderlineStyle.None;
            }








        }
    }
}
