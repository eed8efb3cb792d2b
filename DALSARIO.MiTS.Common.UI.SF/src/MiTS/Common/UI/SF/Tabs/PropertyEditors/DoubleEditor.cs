/*
 * Provides property grid editors for doubles, built on a numeric text box with a fixed number of
 * decimals. A shared helper binds the text box and pushes edits back when focus is lost. The base
 * editor uses an invariant converter. The wrapper variant instead unwraps a DoubleWrapper to its
 * double for display. On write-back, it creates a new instance of the original wrapper's runtime
 * type from the entered double. Create must run before Attach, so that the helper finds the text
 * box through UIElement.
 */
using DALSARIO.MiTS.Common.UI.SF.Converters;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Syncfusion.Windows.PropertyGrid;
using Syncfusion.Windows.Shared;
using WpfUtilities = DALSARIO.MiTS.Common.UI.SF.WpfUtilities;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
    public class WrapperDoubleEditorEx : DoubleEditorEx
    {
        public WrapperDoubleEditorEx(int numberDecimals) : base(numberDecimals)
        {
        }

        /// <summary>
        /// The converter is chosen from the value present when Attach runs, so the wrapper captured
        /// here fixes the type that ConvertBack recreates.
        /// </summary>
        protected override IValueConverter GetConvertor(Object vm) => new WrapperConverter(vm as DoubleWrapper);

        private class WrapperConverter : IValueConverter
        {
            private readonly DoubleWrapper _vm;

            public WrapperConverter(DoubleWrapper vm)
            {
                _vm = vm;
            }

            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                var vm = value as DoubleWrapper;

                // Values that aren't wrappers pass through unchanged.
                return vm != null ? vm.Value : value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // The wrapper type needs a constructor that takes a single double, and the text
                // box value is cast straight to double.
                return Activator.CreateInstance(_vm.GetType(), (double)value);
            }
        }
    }

    //Numeric doubles, with special invariant convertion from 153.23 to 153,23
    public class DoubleEditorEx : ITypeEditorEx
    {
        public int NumberDecimals { get; set; }
        private DoubleTextBox dtb;

        public DoubleEditorEx(int numberDecimals)
        {
            NumberDecimals = numberDecimals;
        }

        protected virtual IValueConverter GetConvertor(Object vm) => new InvariantConverter();

        public void Attach(PropertyViewItem property, PropertyItem info)
        {
            // With LostFocus, the source is updated only when the text box loses focus, not on
            // each keystroke.
            TypeEditorHelper.Attach(this, property, info, UpdateSourceTrigger.LostFocus, GetConvertor(info.Value));
        }

        public object Create(PropertyInfo propertyInfo)
        {
            dtb = new DoubleTextBox() {
                NumberDecimalDigits = NumberDecimals,
                BorderThickness = new Thickness(0)
            };

            return dtb;
        }

        public void Detach(PropertyViewItem property)
        {
            TypeEditorHelper.Detach(this);
        }


        #region ITypeEditorEx

        public Control UIElement { 
            get => dtb;
        }

        public DependencyProperty ValueProperty => DoubleTextBox.ValueProperty;

        public KeyEventHandler PreviewKeyDownHandler { get; set; }

        #endregion
    }
}
