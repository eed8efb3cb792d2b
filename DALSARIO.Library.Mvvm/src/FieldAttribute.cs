using System;

namespace DALSARIO.Library.Mvvm
{
    /// <summary>
    /// Marks a property that only holds a value, kept through Get and Set, and is worked out from
    /// no other property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FieldAttribute : Attribute
    {
    }
}
