/*
 * Base for editor value wrappers with a settable Value, with equality and hash based on that
 * value. A static check allows only nullable value types or reference types as T.
 */
using System;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors
{
    public abstract class WrapperImpl<T>
        : IWrapper<T>
    {
        public T Value { get; set; }

        protected WrapperImpl(T value)
        {
            Value = value;
        }

        static WrapperImpl()
        {
            var type = typeof(T);
            if (Nullable.GetUnderlyingType(type) != null) return; //This handles value types
            if (type.IsClass || type.IsInterface) return; //This handles reference types
            throw new InvalidOperationException("Type is not nullable or reference type.");
        }

        public override bool Equals(object obj)
        {
            // Static Equals treats two null values as equal.
            return obj is WrapperImpl<T> other && Equals(other.Value, Value);
        }

        public override int GetHashCode()
        {
            return Value?.GetHashCode() ?? 0;
        }
    }
}
