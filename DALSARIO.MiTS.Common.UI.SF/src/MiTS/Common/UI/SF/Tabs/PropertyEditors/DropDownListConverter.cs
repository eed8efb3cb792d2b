/*
 * A one-way binding converter that shows a drop-down list entry as the text of the value it holds.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
    /// <summary>Shows a drop-down list entry as the text of the value it holds.</summary>
    public class DropDownListConverter<DD, T> : IValueConverter where DD : DropDownList<T>
    {
        /// <summary>
        /// An entry whose Value is null shows as empty text; a value that is not an entry shows its
        /// own text, and null stays null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is DD entry ? entry.Value?.ToString() ?? string.Empty : value?.ToString();

        /// <summary>
        /// Writing back through this converter always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
