/*
 * Walks an Exportable tree depth-first, exporting each selected node to baseDirectory under its
 * FileName before its children.
 */
using DALSARIO.OutputBase.Export;

namespace DALSARIO.EW3D.EWReport.Command
{
    public class ReportBatchExporter
    {
        public static void Export(string baseDirectory, Exportable exportable)
        {
            // Returning here skips the node's whole subtree, so a child is never exported under an
            // unselected parent.
            if (!exportable.IsSelected) return;

            if (exportable.GetExporter != null)
            {
                // The using block disposes each exporter right after its export, even if Export
                // throws.
                using (var exporter = exportable.GetExporter(exportable))
                {
                    exporter.Export(baseDirectory, exportable.FileName);
                }
            }

            if (exportable.Exportables == null) return;
            foreach (var child in exportable.Exportables)
                Export(baseDirectory, child);
        }
    }
    
}
