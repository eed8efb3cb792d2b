/*
 * Wraps a static MethodInfo taking writer and object; Serialize invokes it with no target, passing
 * both, and discards any return value.
 */
using System.Reflection;

namespace DALSARIO.Library.Serialization.SerializationMethods
{
    public class GenericSerializationMethod : ISerializationMethod
    {
        private readonly MethodInfo _method;

        public GenericSerializationMethod(MethodInfo method)
        {
            _method = method;
        }

        public void Serialize(IMESSerializer writer, object obj)
        {
            _method.Invoke(null, new[] {writer, obj});
        }
    }
}
