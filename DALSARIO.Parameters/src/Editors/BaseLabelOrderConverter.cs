using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace DALSARIO.Parameters.Editors
{
    /// <summary>
    /// Shows an ordered label list in the property grid as one line of label names, in list order,
    /// separated by commas. The list itself is edited through the label editor dialog.
    /// </summary>
    public abstract class BaseLabelOrderConverter<T> : TypeConverter
    {
        protected abstract string GetName(T item);

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is IEnumerable<T> labels)
            {
                return string.Join(", ", labels.Select(GetName));
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
