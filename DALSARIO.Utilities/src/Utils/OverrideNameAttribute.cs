/*
 * A field-only attribute, at most one per field and not inherited, that stores a replacement name
 * given when it is constructed.
 */
using System;

namespace DALSARIO.Utilities.Utils
{

    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class OverrideNameAttribute : Attribute
    {
        public OverrideNameAttribute(string nameText)
        {
            Name = nameText;
        }

        public string Name { get; }
    }
}
