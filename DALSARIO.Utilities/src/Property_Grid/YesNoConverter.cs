/*
 * Lets a property grid accept the strings No and Yes for a boolean by extending BooleanConverter.
 */
using System.ComponentModel;
using System.Globalization;

namespace DALSARIO.Utilities.Property_Grid
{
    public class YesNoConverter : BooleanConverter
    {
        private string[] values = { "No", "Yes" };
        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            string s = value as string;
            // The comparison is exact and case-sensitive; any other value, such as "True", goes on
            // to BooleanConverter.
            if (values[0] == s)
                return false;
            if (values[1] == s)
                return true;

            return base.ConvertFrom(context, culture, value);
        }
    }
}
