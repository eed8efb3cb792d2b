using System;

namespace DALSARIO.Utilities.Converter
{
    /// <summary>
    /// The text shown for an enum member in place of its name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EnumMemberDisplayNameAttribute : Attribute
    {
        public EnumMemberDisplayNameAttribute(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; }
    }
}
