/*
 * Base for grid editors that show a text box next to a "..." button opening a modal dialog. Attach
 * hands the display binding to TypeEditorHelper with the subclass's update trigger and
 * StringConverter. It then uses EditorConverter to turn the property value into an IEditDialogVM.
 * The button works only when that conversion gives a dialog view model, and accepting the dialog
 * writes its Result back to the property. Create must run before Attach, and Detach drops the
 * controls.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DALSARIO.MiTS.Common.VM.PropertyGrid;
using DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors;
using Syncfusion.Windows.PropertyGrid;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors;

public abstract class ModalWithContentEditor<T> : DependencyObject, ITypeEditorEx where T : TextBox
{
    private Grid myGrid;

    private T textBox;

    private Button button;

    protected abstract T TextBoxCreator();

    /// <summary>
    /// Leaves both converters null unless they are set later, which disables the button on Attach.
    /// </summary>
    protected ModalWithContentEditor()
    {
    }

    protected ModalWithContentEditor(IValueConverter editorConverter, IValueConverter stringConverter)
    {
        EditorConverter = editorConverter;
        StringConverter = stringConverter;
    }

    public static readonly DependencyProperty StringConverterProperty =
        DependencyProperty.Register("StringConverter", typeof(IValueConverter), typeof(ModalWithContentEditor<T>));

    public IValueConverter StringConverter
    {
        get => (IValueConverter) GetValue(StringConverterProperty);
        set => SetValue(StringConverterProperty, value);
    }

    public static readonly DependencyProperty EditorConverterProperty =
        DependencyProperty.Register("EditorConverter", typeof(IValueConverter), typeof(ModalWithContentEditor<T>));

    public IValueConverter EditorConverter
    {
        get => (IValueConverter) GetValue(EditorConverterProperty);
        set => SetValue(EditorConverterProperty, value);
    }


    /// <summary>
    /// The Default trigger lets the bound target property's own default update behavior apply.
    /// </summary>
    protected virtual UpdateSourceTrigger UpdateSourceTrigger { get => UpdateSourceTrigger.Default; }
    protected virtual BindingMode BindingMode { get => BindingMode.OneWay; }

    public void Attach(PropertyViewItem property, PropertyItem info)
    {
        TypeEditorHelper.Attach(this, property, info, UpdateSourceTrigger, StringConverter);

        // Conversion runs once per Attach; a null converter, or a result that is not an
        // IEditDialogVM, gives null.
        var editDialogVM = EditorConverter?.Convert(info.Value, typeof(IEditDialogVM), null, CultureInfo.CurrentCulture) as IEditDialogVM;

        if (editDialogVM == null)
        {
            button.IsEnabled = false;
        }
        else
        {
            // The same dialog view model is reused on every click until the next Attach.
            button.Command = new SimpleCommand(() =>
            {
                var ds = new WpfDialogService(null);

                // If no window hosts the text box, the click does nothing.
                var owner = System.Windows.Window.GetWindow(textBox);
                if (owner == null) return;
                ds.Init(owner);
                var res = ds.ShowDialog(editDialogVM);

                // Only an explicit true from the dialog commits; false or null leave the property
                // unchanged.
                if (res == true)
                {
                    info.Value = editDialogVM.Result;
                }
            });
        }
    }

    public object Create(System.Reflection.PropertyInfo propertyInfo)
    {
        myGrid = new Grid();

        myGrid.ColumnDefinitions.Add(new ColumnDefinition());
        myGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)});

        textBox = TextBoxCreator();
        textBox.SetValue(Grid.ColumnProperty, 0);

        button = new Button {Content = "...", Width = 30};
        button.SetValue(Grid.ColumnProperty, 1);

        myGrid.Children.Add(textBox);
        myGrid.Children.Add(button);

        return myGrid;
    }

    public void Detach(PropertyViewItem property)
    {
        TypeEditorHelper.Detach(this);
        // Drops the dialog command so the button no longer holds the captured item and view model.
        if (button != null) button.Command = null;
        textBox = null;
        button = null;
        myGrid = null;
    }



    public abstract DependencyProperty ValueProperty { get; }

    public Control UIElement => textBox;
    public KeyEventHandler PreviewKeyDownHandler { get; set; }
}
