/*
 * Contract for creating an object of the type a TypeDefinition describes.
 */
using DALSARIO.Library.Serialization.Core.Types;

namespace DALSARIO.Library.Serialization.Core
{
    public interface IClassInstantiator
    {
        T Create<T>(TypeDefinition typeName);
    }
}
