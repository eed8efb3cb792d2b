/*
 * Yields the project's .param file, looking first beside the project file and then in the parent
 * of its folder. For example, a\b\p.prj gives a\b\p.param, then a\p.param. Nothing is yielded if
 * neither file exists.
 */
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.MiTS.Common.Data.Compatibility
{
    public abstract class ProjectConverterBase
    {
        protected IEnumerable<string> GetParameterFilePath(string projectFilePath)
        {
            var path = Path.ChangeExtension(projectFilePath, "param");
            if (File.Exists(path))
            {
                yield return path;
                yield break;
            }

            var fileName = Path.GetFileName(path);
            path = Path.Combine(Directory.GetParent(Directory.GetParent(path).FullName).FullName, fileName);

            if (File.Exists(path))
            {
                yield return path;
            }
        }
    }
}
