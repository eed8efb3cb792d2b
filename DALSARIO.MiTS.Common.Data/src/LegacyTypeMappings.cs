using DALSARIO.Library.Serialization.TypeMapping;

namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// The common data's renamed or moved types: none so far, so files of every version load as
/// they are.
/// </summary>
public class LegacyTypeMappings : ITypeMappingsProvider
{
    public IEnumerable<IMappingDefinition> Definitions { get; } = new List<IMappingDefinition>();
}
