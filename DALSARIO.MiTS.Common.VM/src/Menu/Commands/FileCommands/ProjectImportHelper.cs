/*
 * Loads a project through the supplied loader. When saving is requested, it points the project at
 * the same path with a new extension and saves it there, returning null if that save fails.
 */
using System;
using System.ComponentModel.Design;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands
{
    public class ProjectImportHelper
    {
        private readonly string _newExtension;
        private readonly SaveAs _save;
        private readonly Func<string, IProjectInstance> _load;

        public ProjectImportHelper(Func<string, IProjectInstance> load, string extension, SaveAs save)
        {
            _load = load;
            _newExtension = extension;
            _save = save;
        }

        public IProjectInstance Import(string file, bool saveFile)
        {
            IProjectInstance proj = _load.Invoke(file);

            // When no save is requested, the loader's result is returned as it is.
            if (!saveFile) return proj;

            // For example, the file "data/site.old" with the extension "prj" gives
            // "data/site.prj".
            proj.Data.File = System.IO.Path.ChangeExtension(file, _newExtension);
            if (_save.DoSave(proj, null))
            {
                return proj;
            }

            return null;
        }
    }
}
