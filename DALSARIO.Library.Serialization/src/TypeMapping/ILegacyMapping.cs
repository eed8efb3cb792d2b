using DALSARIO.Library.Serialization.Core.Types;

namespace DALSARIO.Library.Serialization.TypeMapping
{
    /// <summary>
    /// Turns a type recorded in older data into the type that now stands for it.
    /// </summary>
    public interface ILegacyMapping
    {
        TypeDefinition GetCurrentType(TypeDefinition legacyType);
    }
}
