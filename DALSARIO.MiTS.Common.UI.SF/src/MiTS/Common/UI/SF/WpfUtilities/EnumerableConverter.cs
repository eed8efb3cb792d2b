using System;
using System.Collections;
using Microsoft.Xaml.Behaviors;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities
{
    /// <summary>
    /// Converts the items of an enumerable source value, one by one with <see cref="Converter"/>, into the
    /// enumerable type of the binding target.
    /// </summary>
    public class EnumerableConverter : DependencyObject, IValueConverter
    {
        /// <summary>
        /// The converter to apply to convert the individual items to the correct value
        /// </summary>
		public IValueConverter Converter
		{
			get { return (IValueConverter)GetValue(ConverterProperty); }
			set { SetValue(ConverterProperty, value); }
		}

        public static readonly DependencyProperty ConverterProperty =
            DependencyProperty.Register(nameof(Converter), typeof(IValueConverter), typeof(EnumerableConverter));

		public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
		{
			// Non-enumerable values, including null, are passed through unchanged.
			if (!(value is IEnumerable values)) return value;
			// The target type must be generic, and its first type argument is the item type. For a
			// target such as List<string>, each item is converted to string. Converter must be
			// set, or the loop throws.
			var innerType = targetType.GetGenericArguments()[0];
			var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(innerType));
			foreach (var v in values) list.Add(this.Converter.Convert(v, innerType, parameter, culture));
            if (targetType.IsAssignableFrom(list.GetType())) return list;
            // Other targets need a constructor that takes List<T>, for example
            // ObservableCollection<T>.
            return targetType.GetConstructor(new Type[] { list.GetType() }).Invoke(new object[] { list });
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
	}
}
