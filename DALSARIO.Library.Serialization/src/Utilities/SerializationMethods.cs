/*
 * Picks each method by name suffix, which also matches explicit implementations. Single throws
 * unless exactly one method matches, and the case-sensitive comparison keeps Deserialize from
 * matching Serialize.
 */
using System.Linq;
using System.Reflection;

namespace DALSARIO.Library.Serialization.Utilities
{
    public class SerializationMethods
    {
        public MethodInfo Serialize { get; }
        public MethodInfo Deserialize { get; }
        public MethodInfo Version { get; }

        public SerializationMethods(MethodInfo[] source)
        {
            Deserialize = source.Single(m => m.Name.EndsWith("Deserialize"));
            Serialize = source.Single(m => m.Name.EndsWith("Serialize"));
            Version = source.Single(m => m.Name.EndsWith("get_Version"));
        }
    }
}
