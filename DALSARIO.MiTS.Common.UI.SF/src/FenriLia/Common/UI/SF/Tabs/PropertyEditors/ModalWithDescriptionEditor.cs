/*
 * Modal editor whose text box is read-only, so the value is only shown there and is changed only
 * through the dialog that EditorConverter supplies.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors;

public class ModalWithDescriptionEditor : ModalWithContentEditor<TextBox>
{
    public ModalWithDescriptionEditor()
    {
    }

    /// <summary>
    /// Passing only the editor converter leaves StringConverter null.
    /// </summary>
    public ModalWithDescriptionEditor(IValueConverter editorConverter) : this(editorConverter, null)
    {
    }

    public ModalWithDescriptionEditor(IValueConverter editorConverter, IValueConverter stringConverter) : base(
        editorConverter, stringConverter)
    {
    }

    protected override TextBox TextBoxCreator()
    {
        return new TextBox {IsReadOnly = true, BorderThickness = new Thickness(0)};
    }

    public override DependencyProperty ValueProperty => TextBox.TextProperty;
}
