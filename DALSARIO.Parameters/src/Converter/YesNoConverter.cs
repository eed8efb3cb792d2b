/*
 * Maps the exact strings "No" and "Yes" to false and true, and passes any other input, including
 * null or a non-string, to the base boolean converter.
 */
namespace DALSARIO.Parameters.Converter
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    public class YesNoConverter : BooleanConverter
    {
        private string[] values = new[] { "No", "Yes" };

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var str = value as string;
            // The comparison is case-sensitive, so "yes" falls through to the base converter.
            if (this.values[0] == str)
            {
                return false;
            }
            else if (this.values[1] == str)
            {
                return true;
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }
    }
}
