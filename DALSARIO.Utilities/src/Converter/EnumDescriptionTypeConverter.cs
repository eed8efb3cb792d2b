using System;
using System.ComponentModel;
using System.Globalization;

namespace DALSARIO.Utilities.Converter
{
    /// <summary>
    /// Shows each enum value by the text of its DescriptionAttribute (its member name when it has
    /// none) and maps such a text back to the value.
    /// </summary>
    public class EnumDescriptionTypeConverter : EnumConverter
    {
        public EnumDescriptionTypeConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Enum item && Enum.IsDefined(EnumType, item))
            {
                return Utils.EnumUtils.Description(item);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                foreach (Enum item in Enum.GetValues(EnumType))
                {
                    if (Utils.EnumUtils.Description(item) == text)
                    {
                        return item;
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
