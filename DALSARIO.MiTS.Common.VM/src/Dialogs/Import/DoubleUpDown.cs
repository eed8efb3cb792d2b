using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    /// <summary>
    /// A box for a number: Value follows the number typed into it, and the box shows Value.
    /// </summary>
    public class DoubleUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double), typeof(DoubleUpDown),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DoubleUpDown)d).ShowValue()));

        public DoubleUpDown()
        {
            ShowValue();
        }

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Text that already reads as Value, such as "1." while typing 1.5, is left alone.
        /// </summary>
        private void ShowValue()
        {
            if (!double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var shown) || shown != Value)
                Text = Value.ToString(CultureInfo.CurrentCulture);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var typed) && typed != Value)
                Value = typed;
        }
    }
}
