using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DALSARIO.Library.Mvvm
{
    /// <summary>
    /// Reflection lookups of the library: the instance properties of a type, public or not,
    /// including those that its base types declare.
    /// </summary>
    internal static class Utilities
    {
        private const BindingFlags DeclaredInstance =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// The most derived type's properties come first.
        /// </summary>
        public static IEnumerable<PropertyInfo> AllProperties(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var property in t.GetProperties(DeclaredInstance))
                    yield return property;
            }
        }

        /// <summary>
        /// Returns null when no property of that name exists.
        /// </summary>
        public static PropertyInfo GetProperty(Type type, string name)
        {
            return AllProperties(type).FirstOrDefault(p => p.Name == name);
        }
    }
}
