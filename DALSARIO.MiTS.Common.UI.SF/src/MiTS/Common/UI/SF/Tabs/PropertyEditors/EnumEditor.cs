/*
 * Edits enum properties with a combo box listing the values of the property's type. Each item is
 * shown as text produced by the supplied converter, which defaults to a DefaultEnumConverter. The
 * selected item is bound to the grid item's Value, two-way only when the property is writable.
 * Create builds the combo box that Attach, Toggle and Detach rely on, so it must run first.
 */
using DALSARIO.MiTS.Common.UI.SF.Converters;
using Syncfusion.Windows.PropertyGrid;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
    //A combobox cosntrol for enums
    public class EnumEditor : ITypeEditor, IToggleEditor
    {
        ComboBox enumCombo;
        private readonly IValueConverter _converter;

        public EnumEditor() : this(new DefaultEnumConverter())
        {
        }

        public EnumEditor(IValueConverter converter)
        {
            _converter = converter;
        }

        public void Attach(PropertyViewItem property, PropertyItem info)
        {
            // A read-only property turns off hit testing, so clicks can't open or change the combo
            // box while it still shows the value.
            enumCombo.IsHitTestVisible = info.CanWrite;

            var binding = new Binding("Value")
            {
                Mode = info.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                Source = info,
                ValidatesOnExceptions = true,
                ValidatesOnDataErrors = true
            };

            var bindingExpression = BindingOperations.SetBinding(enumCombo, ComboBox.SelectedItemProperty, binding);
        }

        public bool CanToggle { get => enumCombo.Items.Count > 1; }

        public void Toggle()
        {
            // Wraps around like the split-view editor: from the last item it returns to the first,
            // and from no selection it goes to the first.
            enumCombo.SelectedIndex = (enumCombo.SelectedIndex + 1) % enumCombo.Items.Count;
        }

        public object Create(PropertyInfo propertyInfo)
        {
            var textfactory = new FrameworkElementFactory(typeof(TextBlock));

            // A binding with no path passes each item itself to the converter, so the converter
            // receives the enum value.
            textfactory.SetBinding(TextBlock.TextProperty, new Binding() { Converter = _converter });
            // Long names are cut with an ellipsis instead of widening the combo box.
            textfactory.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);

            DataTemplate template = new DataTemplate() { VisualTree = textfactory };

            enumCombo = new ComboBox()
            {
                ItemsSource = EnumHelper.GetValues(propertyInfo.PropertyType),
                BorderThickness = new Thickness(0),
                ItemTemplate = template
            };
            return enumCombo;
        }

        public void Detach(PropertyViewItem property)
        {
            if (enumCombo != null)
            {
                BindingOperations.ClearBinding(enumCombo, ComboBox.SelectedItemProperty);
            }
            enumCombo = null;
        }
    }
}
