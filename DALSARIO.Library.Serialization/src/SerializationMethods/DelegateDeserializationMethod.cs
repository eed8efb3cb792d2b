/*
 * Wraps a typed reader delegate as IDeserializationMethod; Deserialize returns the delegate's T
 * result as object, boxing value types.
 */
using System;

namespace DALSARIO.Library.Serialization.SerializationMethods
{
    public class DelegateDeserializationMethod<T> : IDeserializationMethod
    {
        private readonly Func<IMESDeserializer, T> _method;

        public DelegateDeserializationMethod(Func<IMESDeserializer, T> method)
        {
            _method = method;
        }

        public object Deserialize(IMESDeserializer reader)
        {
            return _method(reader);
        }
    }
}
