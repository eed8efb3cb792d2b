/*
 * Helpers for enums. Flags are tested, set and cleared on values widened to ulong. Values are
 * parsed or looked up by name or by Description or OverrideName attribute, stepped to the next
 * value, and found by full type name across loaded assemblies. Attribute lookups go through
 * BaseString, which finds the member whose name matches the value's ToString and returns its first
 * attribute of the requested kind. Enum types resolved by name are cached in a static dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

/* https://stackoverflow.com/questions/8447/what-does-the-flags-enum-attribute-mean-in-c  */

namespace DALSARIO.Utilities.Utils
{
    public static class EnumUtils
    {
        /// <summary>
        /// Checks to see if a flags enumeration has a specific flag set.
        /// </summary>
        public static bool IsSet<T>(this Enum type, T value)
        {
            try
            {
                // Widening a negative value throws OverflowException, which is caught and reported
                // as false. For example, with type Read|Write = 3 and value Write = 2, 3 & 2 == 2
                // gives true. A value of 0 always passes.
                ulong num = Convert.ToUInt64(value);
                return (Convert.ToUInt64(type) & num) == num;
            }
            catch 
            {
                return false;
            }
        }


        /// <summary>
        /// Adds a flag to a flags enumeration.
        /// </summary>
        public static T Set<T>(this Enum type, T value)
        {
            try
            {
                ulong num = Convert.ToUInt64(value);
                ulong resultInt = Convert.ToUInt64(type) | num; 
                // The result is rebuilt as the runtime type of the input enum. T must be that same
                // enum type, or the cast fails and is rethrown as ArgumentException.
                return (T)Enum.ToObject(type.GetType(), resultInt);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Unable to set flag, " + ex);
            }
        }


        /// <summary>
        /// Removes a flag from a flags enumeration.
        /// </summary>

        public static T Unset<T>(this Enum type, T value)
        {
            try
            {
                ulong num = Convert.ToUInt64(value);
                // Clears only the bits of value: 3 & ~2 = 1.
                ulong resultInt = Convert.ToUInt64(type) & ~num; 
                return (T)Enum.ToObject(type.GetType(), resultInt);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Unable to unset flag, " + ex);
            }
        }

        public static EnumType Parse<EnumType>(string enumString) where EnumType : Enum
        {
            return (EnumType)Enum.Parse(typeof(EnumType), enumString);
        }

        public static EnumType GetNext<EnumType>(EnumType currentEnum) where EnumType : Enum
        {
            // An unknown value has IndexOf -1, so it maps to index 0 and returns the first value.
            // The last value wraps to the first, in the order Enum.GetValues returns.
            EnumType[] enumArray = GetValues<EnumType>().ToArray();
            //It’s a circular enum that wraps around to the start when it reaches the end
            int index = (Array.IndexOf(enumArray, currentEnum) + 1) % enumArray.Length;

            return enumArray[index];
        }

        /// <summary>
        /// Only members carrying a Description attribute appear, in the order Enum.GetNames
        /// returns. Passing false reverses that order.
        /// </summary>
        public static List<KeyValuePair<TEnumType, string>> GetDescriptions<TEnumType>(bool sortValueAscending = true)
        where TEnumType : Enum
        {
            var list = new List<KeyValuePair<TEnumType, string>>();
            foreach (var item in Enum.GetNames(typeof(TEnumType)))
            {
                foreach (DescriptionAttribute attribute in typeof(TEnumType).GetField(item).GetCustomAttributes(typeof(DescriptionAttribute), true))
                {
                    list.Add(new KeyValuePair<TEnumType, string>((TEnumType)Enum.Parse(typeof(TEnumType), item.ToString()), attribute.Description));
                }
            }
            if (!sortValueAscending)
            {
                list.Reverse();
            }
            return list;
        }

        public static T GetValueFromDescription<T>(string description) where T : Enum
        {
            FieldInfo[] fields = typeof(T).GetFields();
            foreach (var fi in fields)
            {
                var attribute = Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute)) as DescriptionAttribute;
                // A member with a Description matches only by that text. A member without one
                // matches by its field name.
                if (attribute != null)
                { 
                    if (attribute.Description == description)
                    {
                        return (T)fi.GetValue(null);
                    } 
                }
                else
                {
                    if (fi.Name == description)
                    {
                        return (T)fi.GetValue(null);
                    }
                }
            }

            throw new ArgumentException("Not found.", nameof(description));
        }

        private static int EnumToInt<TValue>(TValue value) where TValue : Enum
        {
            // Unboxing to int succeeds only for enums whose underlying type is int. Others throw
            // InvalidCastException.
            return (int)(object)value;
        }
        private static TValue IntToEnum<TValue>(int value) where TValue : Enum
        {
            return (TValue)(object)value;
        }
        /// <summary>
        /// https://stackoverflow.com/questions/17010332/get-the-next-enum-value-in-c-sharp
        /// 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumObj"></param>
        /// <returns></returns>
        public static T GetNextValue<T>(this T enumObj) where T : Enum
        {
            // Unlike GetNext, this steps by numeric value and wraps from the largest to the
            // smallest. With members 1, 2 and 4, the value after 2 is 3.
            var enumValues = GetValues<T>().Select(EnumToInt<T>).ToList();
            var maxVal = enumValues.Max();

            if (EnumToInt(enumObj) == maxVal)
                return IntToEnum<T>(enumValues.Min());
            else
                return IntToEnum<T>(EnumToInt(enumObj) + 1);
        }

        public static string Description(this System.Enum enumValue)
        {
            var attribute = enumValue.BaseString(typeof(DescriptionAttribute)) as DescriptionAttribute;
            return attribute != null ? attribute.Description : enumValue.ToString();
        }

        /// <summary>
        /// Maps full type names to resolved enum types. A failed lookup is not stored, so it is
        /// searched again on the next call.
        /// </summary>
        private static Dictionary<string,Type> _cache = new Dictionary<string,Type>();

        public static IEnumerable<Enum> GetValues(string enumFullName)
        {
            Type type;
            if (!_cache.ContainsKey(enumFullName))
            {
                type = GetEnumType(enumFullName);
                if (type == null)
                {
                    throw new Exception(string.Format("The type {0} is not found in the current assemblies", enumFullName));
                }
                _cache.Add(enumFullName, type);
            }
            else
            {
                type = _cache[enumFullName];
            }
            return Enum.GetValues(type).Cast<Enum>();
        }

        private static Type GetEnumType(string enumName)
        {
            // The first loaded assembly defining an enum with this full name wins. Non-enum types
            // with that name are skipped.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(enumName);
                if (type == null) 
                    continue;
                if (type.IsEnum)
                    return type;
            }
            return null;
        }

        public static T GetEnumFromEnumName<T>(string enumName) where T : struct, Enum
        {
            // Enum.TryParse also accepts numeric strings, so "5" parses even when no member has
            // that value.
            if (Enum.TryParse(enumName, out T value))
            {
                return value;
            }
            else
            {
                throw new Exception("not parseable");
            }
        }

        public static string Name(this Enum enumValue)
        {
            var attribute = enumValue.BaseString(typeof(OverrideNameAttribute)) as OverrideNameAttribute;
            return attribute != null ? attribute.Name : enumValue.ToString();
        }

        public static string[] GetNames<T>() where T : Enum
            => Enum.GetNames(typeof(T));

        public static string GetName<T>(T enumValue) where T : Enum
            => Enum.GetName(typeof(T), enumValue);

        [Obsolete("Use only when you are at .net framework; > .Net 8.0 has Enum.GetValues")]
        public static IEnumerable<T> GetValues<T>() where T : Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }


        public static string GetAllEnumValues<T>(string separator) where T : Enum
        {
            // Each value goes through Convert.ToInt32, so values outside int range throw
            // OverflowException. Values 0, 1, 2 with "," give "0,1,2".
            IEnumerable<string> stringValues = Enum.GetValues(typeof(T)).Cast<Enum>().Select(e => Convert.ToInt32(e).ToString());
            return string.Join(separator, stringValues);
        }


        public static T GetValue<T>(this string enumString) where T : Enum
        {
            return (T)Enum.Parse(typeof(T), enumString);
        }

        /// <summary>
        /// Returns null instead of throwing when the text does not parse.
        /// </summary>
        public static T? GetValueEx<T>(string enumString) where T : struct, Enum
        {
            return Enum.TryParse(enumString, out T value) ? value : null;
        }

        /// <summary>
        /// Only OverrideName attributes are matched, never plain member names. T must be an enum,
        /// or Enum.GetValues throws.
        /// </summary>
        public static T FromName<T>(string enumStringValue)
        {
            foreach (var customValue in Enum.GetValues(typeof(T)).Cast<T>())
            {
                var attribute = customValue.BaseString(typeof(OverrideNameAttribute)) as OverrideNameAttribute;
                if (attribute != null && attribute.Name == enumStringValue)
                    return customValue;
            }
            throw new ArgumentOutOfRangeException(enumStringValue, "Argument does not map to any enum value");
        }

        private static object BaseString(this object enumValue, Type attribute)
        {
            var type = enumValue.GetType();
            if (!type.IsEnum)
                throw new ArgumentException("Value must be of Enum type");

            // A combined flags value prints as "Read, Write", which names no single member, so the
            // lookup finds nothing and null is returned. An undefined numeric value also gives
            // null, and callers then fall back to ToString.
            var memberInfo = type.GetMember(enumValue.ToString());
            if (memberInfo.Length > 0)
            {
                object[] attributes = memberInfo[0].GetCustomAttributes(attribute, false);
                if (attributes.Length > 0)
                    return attributes[0];
            }
            return null;
        }
    }
}
