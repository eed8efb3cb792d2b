/*
 * Pairs a document format with a graph format, and tells whether a graph format is one of the two
 * Excel kinds, xls or xlsx.
 */
namespace DALSARIO.PondCAD.Engine
{
    public class ExportFormats
    {
        public DocumentFormats DocumentFormats { get; set; }
        public GraphFormats GraphFormats { get; set; }
    }

    public static class ExportFormatsExtension
    {
        public static bool IsExcelExtension(this GraphFormats graphFormats)
        {
            return graphFormats == GraphFormats.xls || graphFormats == GraphFormats.xlsx;
        }
    }
}
