/*
 * Builds a window title from three bound values, in this order: a Version, a document name and a
 * dirty flag.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF
{
    public class WindowTitleConverter : IMultiValueConverter
    {
        public string AppName { get; set; }
        public object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {

            // Until every binding has a value, the title is just AppName.
            if (values.Any(v => Equals(v, DependencyProperty.UnsetValue))) return AppName;

            var version = (Version) values[0];
            
            var name = (string) values[1];
            var IsDirty = (bool) values[2];
            var title = $"{AppName} {version}";
            // With AppName "Editor", version 1.2, name "Plan" and dirty true, this gives "* Plan -
            // Editor 1.2"; an empty name gives "Editor 1.2".
            if (!string.IsNullOrEmpty(name))
            {
                title = $"{(IsDirty ? "* " : "")}{name} - {title}";
            }

     

            return title;
        }

        /// <summary>
        /// The binding is one-way, so converting back always throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
