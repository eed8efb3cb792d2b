/*
 * Holds a list of IExport instances and an export call that takes a project name.
 */
using System.Collections.Generic;

namespace DALSARIO.OutputBase.Export
{
    public interface IBatchExport
    {
        List<IExport> Instances { get; }
        void Export(string projName);
    }
}
