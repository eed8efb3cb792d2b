using System;

namespace DALSARIO.Utilities
{
    /// <summary>
    /// Attribute that sets the base name for resource strings
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class GlobalizedTypeAttribute : Attribute
    {
        /// <summary>
        /// Root name for global resource strings
        /// </summary>
        public string BaseName { get; set; }
    }
}
