/*
 * Marks graph formats xls and xlsx as Excel output, and pairs one document format with one graph
 * format as a single export choice.
 */
namespace DALSARIO.BaseFramework.PondCAD.Engine
{
    public static class ExportFormatsExtension
    {
        public static bool IsExcelExtension(this GraphFormats graphFormats)
        {
            return graphFormats == GraphFormats.xls || graphFormats == GraphFormats.xlsx;
        }
    }

    public class ExportFormats
    {
        public DocumentFormats DocumentFormats { get; set; }
        public GraphFormats GraphFormats { get; set; }
    }
}
