using DALSARIO.Geometry;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace DALSARIO.OutputBase.TypeConverter
{
    /// <summary>
    /// Converts object to new object and vise versa for TypeConverter Attribute
    /// PointD2Converter
    /// </summary>
    public class PointD2Converter : ExpandableObjectConverter
    {
        /// <summary>
        /// Returning true makes the property grid rebuild the point through CreateInstance whenever
        /// X or Y is edited, rather than setting them on the existing value.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Creates instance
        /// </summary>
        /// <param name="context"></param>
        /// <param name="propertyValues"></param>
        /// <returns></returns>
        public override object CreateInstance(ITypeDescriptorContext context,
            IDictionary propertyValues)
        {
            var X = Convert.ToDouble(propertyValues["X"]);
            var Y = Convert.ToDouble(propertyValues["Y"]);
            return new PointD(X, Y);
        }

        /// <summary>
        /// Determines whether object can be converted to other object or not
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        /// <summary>
        /// Converts object to other object
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            if (value is string strValue)
            {
                // Only the outer braces are stripped, so "{1.5,2}" becomes "1.5,2"; inner spaces
                // are left to double.TryParse.
                strValue = strValue.Trim(new char[] { '{', '}' });
                var index = strValue.IndexOf(",");
                if (index != -1)
                {
                    double x;
                    double y;
                    // Parsing uses the invariant culture, so the comma always separates X from Y
                    // and the decimal separator is always a period.
                    if (double.TryParse(strValue.Substring(0, index), NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
                        double.TryParse(strValue.Substring(index + 1, strValue.Length - index - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                    {
                        return new PointD(x, y);
                    }
                }

            }


            // Text with no comma or an unparsable half falls through to the base converter, which
            // throws for a string.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
