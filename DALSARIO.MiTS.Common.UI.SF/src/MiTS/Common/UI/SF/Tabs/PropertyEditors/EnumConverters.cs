/*
 * Maps a Type to the value converter used to display values of that type, for example in the item
 * template of an enum combo box. Each EnumConverters subclass registers converters per type in a
 * dictionary. The composite asks each set in order and returns the first result that differs from
 * the input. If no set handles it, an enum type gets a default enum converter. Only the forward
 * direction works; ConvertBack throws.
 */
using DALSARIO.MiTS.Common.UI.SF.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
    //Aggregation of style converters for various types
    public class CompositeEnumConverters : List<EnumConverters>, IEnumConverters, IValueConverter
    {
        /// <summary>
        /// Distinct applies within each set only, so a type registered in two sets appears twice.
        /// </summary>
        public IEnumerable<Type> KnownTypes => this.SelectMany(i => i.KnownTypes.Distinct());

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (var converter in this)
            {
                // DontApply stops a set from answering an enum with its own default converter, so
                // a later set can still supply a registered one. The default is applied once,
                // after the loop.
                var converted = converter.Convert(value, targetType, DefaultEnumConverterOption.DontApply, culture);

                // A set that doesn't know the type returns the same object, so "not handled" is
                // detected by reference equality.
                if (converted == value) continue;

                return converted;
            }

            // No set handled it: an enum Type gets a default enum converter, and anything else is
            // returned as is.
            if (value is Type && ((Type)value).IsEnum) return new DefaultEnumConverter();

            return value;
            }
        

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public enum DefaultEnumConverterOption { Apply,DontApply};

    //Style converters for a particular type
    public abstract class EnumConverters : IEnumConverters, IValueConverter
    {
        private readonly Dictionary<Type, IValueConverter> _registry = new Dictionary<Type, IValueConverter>();

        public IEnumerable<Type> KnownTypes => _registry.Keys;

        private Boolean ApplyDefaultEnumConverter(Type type, Object parameter)
        {
            // Any parameter that isn't this option, including null, counts as DontApply.
            var option = parameter is DefaultEnumConverterOption ? (DefaultEnumConverterOption)parameter : DefaultEnumConverterOption.DontApply;

            // Even with Apply, a null key (a value that wasn't a Type) gives false.
            return option == DefaultEnumConverterOption.DontApply ? false : type?.IsEnum??false;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = value as Type;

            if (key == null || !_registry.ContainsKey(key))
            {
                if(ApplyDefaultEnumConverter(key,parameter))
                {
                    return new DefaultEnumConverter();
                }else
                {
                    return value;
                }
            }else return _registry[key];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        protected void Register<VM>(IValueConverter value)
        {
            // Dictionary.Add throws if the same type is registered twice in one set.
            _registry.Add(typeof(VM), value);
        }
    }
}
