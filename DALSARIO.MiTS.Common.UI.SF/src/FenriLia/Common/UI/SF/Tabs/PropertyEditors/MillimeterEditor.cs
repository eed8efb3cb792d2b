/*
 * Edits a MillimeterValue in the property grid with a borderless DoubleTextBox that shows three
 * decimals. Create builds the box and must run before Attach. Attach binds the box's Value two-way
 * to the grid item through a converter that unwraps MillimeterValue on the way in and rewraps it
 * on the way out.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors;
using Syncfusion.Windows.PropertyGrid;
using Syncfusion.Windows.Shared;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors;

/// <summary>
/// This editor is designed for editing millimeter values, because passing values to ViewObjects with a VM.MM form is faster simpler (no need to do conversions).
/// </summary>
public class MillimeterEditor : ITypeEditor
{
    private DoubleTextBox dtb;

    public void Attach(PropertyViewItem property, PropertyItem info)
    {
        // With the LostFocus trigger, the grid item changes only once the box loses focus, not on
        // each keystroke.
        var b = new Binding("Value")
        {
            Mode = BindingMode.TwoWay,
            Source = info,
            UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
            Converter = new Converter(),
            ValidatesOnExceptions = true,
            ValidatesOnDataErrors = true
        };

        BindingExpressionBase expBase = BindingOperations.SetBinding(dtb, DoubleTextBox.ValueProperty, b);
    }

    public object Create(PropertyInfo propertyInfo)
    {
        dtb = new DoubleTextBox {NumberDecimalDigits = 3, BorderThickness = new System.Windows.Thickness(0)};

        return dtb;
    }

    public void Detach(PropertyViewItem property)
    {
        // Detach before Create leaves nothing to clear.
        if (dtb == null) return;
        BindingOperations.ClearBinding(dtb, DoubleTextBox.ValueProperty);
    }

    private class Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a MillimeterValue passes through unchanged; a MillimeterValue
            // has its Value run through MillimeterToMeterConverter.
            if (!(value is MillimeterValue mv))
                return value;
            return new MillimeterToMeterConverter().Convert(mv.Value, targetType, parameter, culture);
        }

        /// <summary>
        /// Wraps the double returned by MillimeterToMeterConverter.ConvertBack in a new
        /// MillimeterValue.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //conversion only operates on the backend value converter into the millimeterValue
            return new MillimeterValue((double) new MillimeterToMeterConverter().ConvertBack(value, targetType, parameter, culture));
        }
    }
}
