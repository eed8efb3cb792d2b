/*
 * Runs several IExport instances as one batch. Export asks for a folder, creates a subfolder named
 * after the project, has each exporter write into it, and reports the folder. Dispose disposes
 * every held exporter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace DALSARIO.OutputBase.Export
{
    public class BatchExporter:IBatchExport
    {
        public List<IExport> Instances { get; private set; }
        public BatchExporter(params IExport[] export):this(export.ToList()) { }
        public BatchExporter(List<IExport> exports)
        {
            Instances = exports;
        }
        public void Export(string projName)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                var dir = Path.Combine(folderBrowserDialog.SelectedPath, projName);
                Directory.CreateDirectory(dir);
                for (int i = 0; i < Instances.Count; i++)
                {
                    // The index keeps file names apart. With projName "P", exporters get "P 0", "P
                    // 1" and so on, and each one adds its own extension.
                    Instances[i].Export(dir, projName + " " + i);
                }
                MessageBox.Show(string.Format("All results were saved in {0}", dir));
            }
        }

        public void Dispose()
        {
            Instances.ForEach(i=>i.Dispose());
        }
    }
}
