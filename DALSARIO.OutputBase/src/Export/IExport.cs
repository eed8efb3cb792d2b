/*
 * Exporter contract with settable filter, default extension, directory and file name, two Export
 * overloads (one taking directory and file name), and disposal.
 */
using System;

namespace DALSARIO.OutputBase.Export
{
    public interface IExport : IDisposable
    {
        string FilterExt { get; set; }

        string DefaultExt { get; set; }

        string DefaultDirectory { get; set; }
        string DefaultFileName { get; set; }

        void Export();

        void Export(string dir, string fileName);
    }
}
