/*
 * Deserializes by invoking the wrapped parameterless method as an instance method on the reader
 * and returning its result as object.
 */
using System.Reflection;

namespace DALSARIO.Library.Serialization.SerializationMethods
{
    public class PrimitveDeserializationMethod : IDeserializationMethod
    {
        private readonly MethodInfo _method;

        public PrimitveDeserializationMethod(MethodInfo method)
        {
            _method = method;
        }

        public object Deserialize(IMESDeserializer reader)
        {
            return _method.Invoke(reader, new object[0]);
        }
    }
}
