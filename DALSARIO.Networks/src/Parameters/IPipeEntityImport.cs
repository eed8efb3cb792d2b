/*
 * Supplies the pipe entity import settings and the unit settings for import.
 */
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.Networks.Parameters
{
    public interface IPipeEntityImport
    {
        PipeEntityImportParameters PipeImportSettings { get; }

        ImportUnitSettings Units { get; }
    }
}
