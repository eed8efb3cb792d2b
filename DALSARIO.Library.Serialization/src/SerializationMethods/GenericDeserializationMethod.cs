/*
 * Wraps a static MethodInfo taking the reader as its one argument; Deserialize invokes it with no
 * target and returns whatever it produces.
 */
using System.Reflection;

namespace DALSARIO.Library.Serialization.SerializationMethods
{
    public class GenericDeserializationMethod : IDeserializationMethod
    {
        private readonly MethodInfo _method;

        public GenericDeserializationMethod(MethodInfo method)
        {
            _method = method;
        }

        public object Deserialize(IMESDeserializer reader)
        {
            return _method.Invoke(null, new object[] {reader});
        }
    }
}
