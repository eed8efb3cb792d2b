using System;

namespace DALSARIO.Utilities
{
    /// <summary>
    /// Attribute that causes the property descriptor to look up global resource strings
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GlobalizedPropertyAttribute : Attribute
    {
        /// <summary>
        /// Finds resource strings for a BaseName.  The BaseName must already be on the Type.
        /// </summary>
        public string BaseName { get; set; }
        /// <summary>
        /// Key string to the appropriate DisplayName value
        /// </summary>
        public string DisplayNameId { get; set; }
        /// <summary>
        /// Key string to the appropriate Description value
        /// </summary>
        public string DescriptionId { get; set; }
        /// <summary>
        /// Key string to the appropriate Category value
        /// </summary>
        public string CategoryId { get; set; }
    }
}
