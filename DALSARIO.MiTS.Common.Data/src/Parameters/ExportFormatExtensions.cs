using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Utilities.Utils;

// ReSharper disable once CheckNamespace
namespace DALSARIO.MiTS.Common.Data.Parameters
{
    /// <summary>
    ///     Contains extension methods for the <see cref="DrawingFormats" /> enum.
    /// </summary>
    public static class ExportFormatExtensions
    {
        /// <summary>
        ///     Converts the <see cref="DrawingFormats" /> object to a string.
        /// </summary>
        /// <param name="format">The instance of the <see cref="DrawingFormats" /> enum to be converted.</param>
        /// <returns>A string representing the DrawingFormat in a user-friendly way.</returns>
        public static string GetString(this DrawingFormats format)
        {
            // Named cases get a spaced, readable label. Any other value falls back to the enum
            // member name, so new members still get some label.
            switch (format)
            {
                case DrawingFormats.VDCL:
                    return "vdcl";
                case DrawingFormats.DXF12:
                    return "DXF 12";
                case DrawingFormats.DXF2000:
                    return "DXF 2000";
                case DrawingFormats.DXF2004:
                    return "DXF 2004";
                case DrawingFormats.DXF2010:
                    return "DXF 2010";
                case DrawingFormats.DXF2013:
                    return "DXF 2013";
                case DrawingFormats.DWG12:
                    return "DWG 12";
                case DrawingFormats.DWG2000:
                    return "DWG 2000";
                case DrawingFormats.DWG2004:
                    return "DWG 2004";
                case DrawingFormats.DWG2007:
                    return "DWG 2007";
                case DrawingFormats.DWG2010:
                    return "DWG 2010";
                case DrawingFormats.DWG2013:
                    return "DWG 2013";
                case DrawingFormats.DWG2018:
                    return "DWG 2018";
                case DrawingFormats.DGN8:
                    return "DGN 8";
                // The label for this format uses a hyphen and does not follow the enum name.
                case DrawingFormats.HPGL:
                    return "HP-GL";
                default:
                    return format.ToString();
            }
        }

        /// <summary>
        ///     Returns the default extension for each <see cref="DrawingFormats" /> enum.
        /// </summary>
        /// <param name="format">The instance of the <see cref="DrawingFormats" /> enum to be converted.</param>
        /// <returns>The wildcard extension for the given <see cref="DrawingFormats" />.</returns>
        public static string GetExtension(this DrawingFormats format)
        {
            // All versions of one family share one extension, so the extension alone cannot tell
            // which version a file was written in.
            switch (format)
            {
                case DrawingFormats.DXF2013:
                case DrawingFormats.DXF2010:
                case DrawingFormats.DXF2004:
                case DrawingFormats.DXF2000:
                case DrawingFormats.DXF12:
                    return "dxf";
                case DrawingFormats.DWG2013:
                case DrawingFormats.DWG2018:
                case DrawingFormats.DWG2010:
                case DrawingFormats.DWG2007:
                case DrawingFormats.DWG2004:
                case DrawingFormats.DWG2000:
                case DrawingFormats.DWG12:
                    return "dwg";
                case DrawingFormats.DGN8:
                    return "dgn";
                // SketchUp has no label case above, but it needs this case here because its
                // extension is not its lowercased member name.
                case DrawingFormats.SketchUp:
                    return "skp";
                // Unlike the default branch, this value is not lowercased and is returned exactly
                // as written.
                case DrawingFormats.HPGL:
                    return "HPG";
                // The fallback lowercases the member name. A new member whose extension differs
                // from its name needs its own case.
                default:
                    return format.ToString().ToLower();
            }
        }

        /// <summary>
        ///     Converts the <see cref="DocumentFormats" /> object to a string.
        /// </summary>
        /// <param name="format">The instance of the <see cref="DocumentFormats" /> enum to be converted.</param>
        /// <returns>A string representing the DocumentFormat in a user-friendly way.</returns>
        public static string GetString(this DocumentFormats format)
        {
            // Version-specific members keep the year in the label, while their extension below is
            // shared with the generic member.
            switch (format)
            {
                case DocumentFormats.Docx:
                    return "Word Document";
                case DocumentFormats.Doc:
                    return "Word Document (97-2003)";
                case DocumentFormats.Dot:
                    return "Word Template (97-2003)";
                // The Strict variant gets its own label but shares the "docx" extension below.
                case DocumentFormats.StrictDocx:
                    return "Strict Word Document";
                case DocumentFormats.Word2007:
                    return "Word Document (2007)";
                case DocumentFormats.Word2010:
                    return "Word Document (2010)";
                case DocumentFormats.Word2013:
                    return "Word Document (2013)";
                case DocumentFormats.Word2007Dotx:
                    return "Word Template (2007)";
                case DocumentFormats.Word2010Dotx:
                    return "Word Template (2010)";
                case DocumentFormats.Word2013Dotx:
                    return "Word Template (2013)";
                case DocumentFormats.Dotx:
                    return "Word Template";
                case DocumentFormats.Word2007Docm:
                    return "Word Macro Enabled Document (2007)";
                case DocumentFormats.Word2010Docm:
                    return "Word Macro Enabled Document (2010)";
                case DocumentFormats.Word2013Docm:
                    return "Word Macro Enabled Document (2013)";
                case DocumentFormats.Docm:
                    return "Word Macro Enabled Document ";
                case DocumentFormats.Word2007Dotm:
                    return "Word Macro Enabled Template (2007)";
                case DocumentFormats.Word2010Dotm:
                    return "Word Macro Enabled Template (2010)";
                case DocumentFormats.Word2013Dotm:
                    return "Word Macro Enabled Template (2013)";
                case DocumentFormats.Dotm:
                    return "Word Macro Enabled Template ";
                // Several labels here end with a trailing space. Callers that compare or join
                // labels see that space.
                case DocumentFormats.WordML:
                    return "WordProcessingML Document ";
                case DocumentFormats.Rtf:
                    return "Rich Text Format ";
                case DocumentFormats.Txt:
                    return "Text Document ";
                case DocumentFormats.Markdown:
                    return "Markdown";
                case DocumentFormats.Xml:
                    return "DLS Based XML Document ";
                case DocumentFormats.Html:
                    return "HTML Document";
                case DocumentFormats.Odt:
                    return "OpenDocument Text ";
                case DocumentFormats.Pdf:
                    return "PDF Document ";
                default:
                    return format.ToString();
            }
        }

        /// <summary>
        ///     Returns the default extension for each <see cref="DocumentFormats" /> enum.
        /// </summary>
        /// <param name="format">The instance of the <see cref="DocumentFormats" /> enum to be converted.</param>
        /// <returns>The wildcard extension for the given <see cref="DocumentFormats" />.</returns>
        public static string GetExtension(this DocumentFormats format)
        {
            // Each family groups its year-specific members with the generic member, so those
            // members all give the same extension.
            switch (format)
            {
                case DocumentFormats.Doc:
                    return "doc";
                case DocumentFormats.Dot:
                    return "dot";
                case DocumentFormats.Word2007:
                case DocumentFormats.Word2010:
                case DocumentFormats.Word2013:
                case DocumentFormats.Docx:
                case DocumentFormats.StrictDocx:
                    return "docx";
                case DocumentFormats.Word2007Dotx:
                case DocumentFormats.Word2010Dotx:
                case DocumentFormats.Word2013Dotx:
                case DocumentFormats.Dotx:
                    return "dotx";
                case DocumentFormats.Docm:
                case DocumentFormats.Word2007Docm:
                case DocumentFormats.Word2010Docm:
                case DocumentFormats.Word2013Docm:
                    return "docm";
                case DocumentFormats.Dotm:
                case DocumentFormats.Word2007Dotm:
                case DocumentFormats.Word2010Dotm:
                case DocumentFormats.Word2013Dotm:
                    return "dotm";
                // WordML and Xml both map to "xml". A file's extension alone cannot say which of
                // the two produced it.
                case DocumentFormats.WordML:
                    return "xml";
                case DocumentFormats.Rtf:
                    return "rtf";
                case DocumentFormats.Txt:
                    return "txt";
                case DocumentFormats.Markdown:
                    return "md";
                case DocumentFormats.Xml:
                    return "xml";
                case DocumentFormats.Html:
                    return "html";
                case DocumentFormats.Odt:
                    return "odt";
                // Pdf has no case and falls through to its lowercased member name.
                default:
                    return format.ToString().ToLower();
            }
        }

        /// <summary>
        ///     Converts the <see cref="ExcelFormats" /> object to a string.
        /// </summary>
        /// <param name="format">The instance of the <see cref="ExcelFormats" /> enum to be converted.</param>
        /// <returns>A string representing the ExcelFormat in a user-friendly way.</returns>
        public static string GetString(this ExcelFormats format)
        {
            // The label comes from the enum member's description through EnumUtils rather than
            // from a switch.
            return EnumUtils.Description(format);
        }

        /// <summary>
        ///     Returns the default extension for each <see cref="ExcelFormats" /> enum.
        /// </summary>
        /// <param name="format">The instance of the <see cref="ExcelFormats" /> enum to be converted.</param>
        /// <returns>The wildcard extension for the given <see cref="ExcelFormats" />.</returns>
        public static string GetExtension(this ExcelFormats format)
        {
            // Only Xls gives the legacy extension. Every other member, including any added later,
            // gives "xlsx".
            if (format == ExcelFormats.Xls)
                return "xls";
            return "xlsx";
        }
    }
}
