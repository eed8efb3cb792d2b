/*
 * Builds a zip backup of the current drawing session. The user first picks a zip path, and
 * cancelling stops before anything is written. Into a temporary folder it then gathers the current
 * session package, a Wblock copy of the active drawing, the template file that sits beside the
 * DWG, the project file and the 3D DWG, and zips that folder to the chosen path. Companion files
 * that do not exist are skipped and do not abort the backup.
 */
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Gibraltar.Agent;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Utilities;
using DALSARIO.Utilities.FileOp;
using Ookii.Dialogs.Wpf;


namespace DALSARIO.Civil3DIntegrator
{
    public class Backup
    {
        private readonly ParamSettings _template;
        private readonly string _dwgFile;

        public Backup(ParamSettings template, string dwgFile)
        {
            _template = template;
            _dwgFile = dwgFile;
        }

        private string GetBackupZipName()
        {
            var dialog = new VistaSaveFileDialog
            {
                Filter = "zip (*.zip)|*.zip"
            };

            // ShowDialog returns a nullable bool, so only an explicit true yields a path. Cancel
            // or close gives null, which Execute treats as an abort.
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        private void SaveACADFile(string acadtmpFile)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;

            var fileName = doc.Name;

            doc.Database.SaveAs(acadtmpFile, true, DwgVersion.Newest, doc.Database.SecurityParameters);
        }

        public void Execute()
        {
            var fileName = GetBackupZipName();

            if (fileName == null)
                return;

            // All files are gathered and zipped inside this block, before the TmpFolder is
            // disposed.
            using (TmpFolder dir = new TmpFolder())
            {
                using (Packager packager = new Packager())
                {
                    packager.SendToFile(SessionCriteria.ForCurrentSession, true, Path.Combine(dir.Path, "MCIntegrator"));
                }

                // The saved copy keeps the original DWG file name. The template path is made by
                // swapping the extension, so "site.dwg" becomes "site" plus
                // DefaultSettings.TemplateExtension.
                SaveDwgFile(dir.Path, Path.GetFileName(_dwgFile));
                CopyToTempFolder(Path.ChangeExtension(_dwgFile, DefaultSettings.TemplateExtension), dir);
                CopyToTempFolder(_template.MiTSProjectPath, dir);
                CopyToTempFolder(_template.CADSettings.ThreeDDWGPath, dir);

                // ChangeExtension forces the ".zip" suffix whatever the user typed, so "backup"
                // and "backup.bak" both become "backup.zip".
                MSZipUtil.CreateFromDirectory(dir.Path, Path.ChangeExtension(fileName, ".zip"));
            }
        }


        private void SaveDwgFile(string dir, string dwgFileName)
        {
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                string tmpAcadFile = Path.Combine(dir, dwgFileName);
                // Wblock makes a separate in-memory Database holding the whole drawing. Saving
                // that copy leaves the open document's own file path untouched, and the copy is
                // disposed right after it is saved.
                using (Database copy = Application.DocumentManager.MdiActiveDocument.Database.Wblock())
                {
                    copy.SaveAs(tmpAcadFile, DwgVersion.Newest);
                }
            }
        }

        private static void CopyToTempFolder(string templateFile, TmpFolder tmpDir)
        {
            // File.Exists is false for null or empty paths, so an unset project or 3D DWG path is
            // simply skipped.
            if (File.Exists(templateFile))
            {
                File.Copy(templateFile, Path.Combine(tmpDir.Path, Path.GetFileName(templateFile)));
            }
        }
    }
}
