/*
 * Saves a report to a file the user picks, either as PDF or as one of the Syncfusion DocIO
 * word-processing formats. The save dialog filter is built once from every DocumentFormats value,
 * and Initialize gives the dialog options the configured format. When the export runs,
 * ExportingFunc asks GetDocumentStream for the content. A .pdf extension goes to the PDF getter;
 * anything else is turned from the selected filter index into a FormatType and passed to the
 * document getter. The returned stream is rewound and copied into a newly created file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Exporting;
using DALSARIO.MiTS.Common.VM.Various;
using Syncfusion.DocIO;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public class WordReportExporter : ExporterBase
    {
        /// <summary>
        /// Each enum value adds a description and pattern pair, and the pairs are joined with bars,
        /// so two values give the shape Name1|*.ext1|Name2|*.ext2. Aggregate without a seed throws
        /// if the enum has no values.
        /// </summary>
        public override FileDialogOptions SaveDialogOptions { get; } =
            new FileDialogOptions
            {
                Title = "Save report",
                DefaultExt = ".doc",
                Filter = Enum.GetValues(typeof(DocumentFormats))
                    .OfType<DocumentFormats>()
                    .Select(f => $"{f.GetString()}|*.{f.GetExtension()}")
                    .Aggregate((a, b) => $"{a}|{b}")
            };

        /// <summary>
        /// Produces the rendered report in the requested DocIO format; it is called only for
        /// exports that are not PDF.
        /// </summary>
        private readonly Func<FormatType, Stream> _documentGetter;
        private readonly Func<Stream> _pdfGetter;

        public WordReportExporter(Func<FormatType, Stream> documentGetter, Func<Stream> pdfGetter)
        {
            _documentGetter = documentGetter;
            _pdfGetter = pdfGetter;
        }

        protected override void ExportingFunc(string file)
        {
            var documentStream = GetDocumentStream(file);

            using (var fileStream = File.Create(file))
            {
                // The getter may return a stream left at its end after writing. CopyTo copies only
                // from the current position, so without the rewind the file could come out empty.
                documentStream.Seek(0, SeekOrigin.Begin);
                documentStream.CopyTo(fileStream);
            }
        }

        public override void Initialize(ExportFormats formats)
        {
            // Hands the configured document format to the dialog options to set their initial
            // filter index.
            SaveDialogOptions.InitFilterIndex(formats.DocumentFormat);
        }

        private Stream GetDocumentStream(string file)
        {
            var ext = Path.GetExtension(file).ToLower();

            // The extension is lower-cased first, so report.PDF also goes to the PDF getter,
            // whatever filter is selected.
            if (ext == ".pdf")
                return _pdfGetter.Invoke();


            // The selected filter index picks the format, for example index 2 gives Docx and index
            // 19 gives Rtf. Indices outside 0 to 25 keep this Doc default.
            var type = FormatType.Doc;
            switch (SaveDialogOptions.FilterIndex)
            {
                case 0:
                    type = FormatType.Doc;
                    break;
                case 1:
                    type = FormatType.Dot;
                    break;
                case 2:
                    type = FormatType.Docx;
                    break;
                case 3:
                    type = FormatType.StrictDocx;
                    break;
                case 4:
                    type = FormatType.Word2007;
                    break;
                case 5:
                    type = FormatType.Word2010;
                    break;
                case 6:
                    type = FormatType.Word2013;
                    break;
                case 7:
                    type = FormatType.Word2007Dotx;
                    break;
                case 8:
                    type = FormatType.Word2010Dotx;
                    break;
                case 9:
                    type = FormatType.Word2013Dotx;
                    break;
                case 10:
                    type = FormatType.Dotx;
                    break;
                case 11:
                    type = FormatType.Word2007Docm;
                    break;
                case 12:
                    type = FormatType.Word2010Docm;
                    break;
                case 13:
                    type = FormatType.Word2013Docm;
                    break;
                case 14:
                    type = FormatType.Docm;
                    break;
                case 15:
                    type = FormatType.Word2007Dotm;
                    break;
                case 16:
                    type = FormatType.Word2010Dotm;
                    break;
                case 17:
                    type = FormatType.Word2013Dotm;
                    break;
                case 18:
                    type = FormatType.Dotm;
                    break;
                case 19:
                    type = FormatType.Rtf;
                    break;
                case 20:
                    type = FormatType.Txt;
                    break;
                case 21:
                    type = FormatType.EPub;
                    break;
                case 22:
                    type = FormatType.Html;
                    break;
                case 23:
                    type = FormatType.Xml;
                    break;
                case 24:
                    type = FormatType.Odt;
                    break;
                case 25:
                    type = FormatType.Markdown;
                    break;
            }

            return _documentGetter.Invoke(type);
        }
    }
}
