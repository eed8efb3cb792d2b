using System.Windows;
using Syncfusion.Windows.PropertyGrid;
using Syncfusion.Windows.Shared;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors;

public class ModalDoubleTextEditor : ModalContentEditor<DoubleTextBox>
{
    public static readonly DependencyProperty DecimalDigitsProperty =
        DependencyProperty.Register("DecimalDigits", typeof(int),
            typeof(ModalDoubleTextEditor));


    /// <summary>
    /// Three decimals by default, the same precision as the millimetre editor.
    /// </summary>
    public ModalDoubleTextEditor() : this(3)
    {
    }

    public ModalDoubleTextEditor(int decimalDigits)
    {
        DecimalDigits = decimalDigits;
    }

    public override DependencyProperty ValueProperty => DoubleTextBox.ValueProperty;

    public int DecimalDigits
    {
        get => (int) GetValue(DecimalDigitsProperty);
        set => SetValue(DecimalDigitsProperty, value);
    }

    /// <summary>
    /// DecimalDigits is read when the box is created, so changes after Create do not affect an
    /// existing box.
    /// </summary>
    protected override DoubleTextBox CreateTextBox()
    {
        return new DoubleTextBox
        {
            IsReadOnly = false,
            BorderThickness = new Thickness(0),
            NumberDecimalDigits = DecimalDigits
        };
    }

    /// <summary>
    /// The number box needs a raw double, so it binds to the inner value, not the display string.
    /// </summary>
    protected override string BindingValuePath(PropertyItem info)
    {
        // Numeric values are classes that contain the value and the precision:
        // This is done to better control the displayed precision.
        // Yet, the modal still needs to edit the double value; so we need to reference the .Value property:
        return "Value.Value";
    }
}
