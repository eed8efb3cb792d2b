/*
 * Uses reflection to count how many base-type steps separate a type from an ancestor, and to read
 * a type's Description attribute.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace DALSARIO.Utilities.Reflection
{
    public static class GetClassDescription // https://stackoverflow.com/questions/2053665/how-can-i-get-the-description-of-a-constant-from-a-c-sharp-class
    {
        /// <summary>
        /// Walks the BaseType chain recursively, adding one per step. If B derives from A, then (A,
        /// B) recurses to (A, A), which returns (true, 0), so the result is (true, 1). Interfaces
        /// are never found, and a miss gives (false, -1).
        /// </summary>
        public static (bool isDerived, int levelOfInheritance) GetLevelOfInheritance(Type baseType, Type derivedType)
        {
            if (baseType == derivedType)
            {
                return (true, 0);
            }
            if (derivedType == typeof(object))
            {
                return (false, -1);
            }
            if (derivedType == null)
            {
                return (false, -1);
            }
            var res = GetLevelOfInheritance(baseType, derivedType.BaseType);
            if (!res.isDerived)
            {
                return (false, -1);
            }
            return (true, 1 + res.levelOfInheritance);
        }

        public static string GetDescription(Type type)
        {
            // With inherit set to false, only an attribute on the type itself counts. An empty
            // string is returned when there is none.
            var attributes = (DescriptionAttribute[])type.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length == 0)
            {
                return string.Empty;
            }
            return attributes[0].Description;
        }
    }

}
