/*
 * Describes a parameter set as tree items; the generic form adds its file extensions and default
 * file name, plus loading from and saving to data of type T.
 */
using DALSARIO.MiTS.Common.Data;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public interface IParametersDefinition
    {
        IEnumerable<TreeItem> Items { get; }
    }

    public interface IParametersDefinition<T> : IParametersDefinition
    {
        FileExtension Extension { get; }
        IEnumerable<FileExtension> AdditionalExtensions { get; }

        string DefaultFileName { get; }

        void LoadFrom(T data);

        void SaveTo(T data, string projectDir);
    }
}
