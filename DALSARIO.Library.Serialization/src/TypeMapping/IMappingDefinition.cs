using DALSARIO.Library.Serialization.Core.Types;

namespace DALSARIO.Library.Serialization.TypeMapping
{
    /// <summary>
    /// One rename rule: whether it applies to a stored type, and the type it gives.
    /// </summary>
    public interface IMappingDefinition
    {
        bool IsApplicable(PureTypeDefinition type);

        PureTypeDefinition Apply(PureTypeDefinition type);
    }
}
