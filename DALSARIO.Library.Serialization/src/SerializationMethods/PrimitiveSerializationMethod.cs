/*
 * Serializes by invoking the wrapped method as an instance method on the writer itself, with the
 * object as its one argument.
 */
using System.Reflection;

namespace DALSARIO.Library.Serialization.SerializationMethods
{
    public class PrimitiveSerializationMethod : ISerializationMethod
    {
        private readonly MethodInfo _method;

        public PrimitiveSerializationMethod(MethodInfo method)
        {
            _method = method;
        }

        public void Serialize(IMESSerializer writer, object obj)
        {
            _method.Invoke(writer, new[] { obj });
        }
    }
}
