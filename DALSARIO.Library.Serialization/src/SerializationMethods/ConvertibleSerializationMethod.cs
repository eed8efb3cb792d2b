/*
 * Adapts a delegate taking an IConvertible to ISerializationMethod; Serialize casts the object, so
 * a non-null object lacking IConvertible throws InvalidCastException.
 */
using System;

namespace DALSARIO.Library.Serialization.SerializationMethods
{
    public class ConvertibleSerializationMethod : ISerializationMethod
    {
        private readonly Action<IMESSerializer, IConvertible> _method;

        public ConvertibleSerializationMethod(Action<IMESSerializer, IConvertible> method)
        {
            _method = method;
        }

        public void Serialize(IMESSerializer writer, object obj)
        {
            _method(writer, (IConvertible)obj);
        }
    }
}
