using DALSARIO.Library.Serialization.TypeMapping;

namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// A module's list of renamed or moved types, so that files saved under the old names still load.
/// </summary>
public interface ITypeMappingsProvider
{
    IEnumerable<IMappingDefinition> Definitions { get; }
}
