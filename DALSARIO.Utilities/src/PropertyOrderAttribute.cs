using System;

namespace DALSARIO.Utilities
{
    /// <summary>
    /// Property ordering attribute for use with PropertiesDeluxe type converter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        /// <summary>
        /// Lower values come first. Properties without this attribute count as 0 and are ordered by
        /// display name within that group.
        /// </summary>
        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order
        {
            get;
        }
    }
}
