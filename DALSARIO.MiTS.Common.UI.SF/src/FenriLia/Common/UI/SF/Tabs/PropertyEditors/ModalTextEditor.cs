/*
 * Modal content editor with an editable, borderless TextBox whose Text receives the bound display
 * text.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors;

public class ModalTextEditor : ModalContentEditor<TextBox>
{
    protected override TextBox CreateTextBox() =>
        new TextBox {IsReadOnly = false, BorderThickness = new Thickness(0)};

    public override DependencyProperty ValueProperty => TextBox.TextProperty;
}
