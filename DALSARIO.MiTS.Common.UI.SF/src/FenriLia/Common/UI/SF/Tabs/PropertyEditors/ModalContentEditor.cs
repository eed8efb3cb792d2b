/*
 * Base for grid editors made of a text box with a "..." button beside it. The box shows the
 * property's display text, and the button runs a command read from the property value. Subclasses
 * supply the text box and the dependency property it binds. Create builds the grid and must come
 * before Attach; Detach drops the controls, so each Attach needs a fresh Create.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors;
using Syncfusion.Windows.PropertyGrid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors;

public abstract class ModalContentEditor<T> : DependencyObject, ITypeEditorEx where T : TextBox
{
    private Grid myGrid;

    private T textBox;

    private Button button;

    /// <summary>
    /// The command path is fixed at Value.Edit; only the display path can be overridden.
    /// </summary>
    protected string BindingValueCommandPath(PropertyItem info)
    {
        return "Value.Edit";
    }

    protected virtual string BindingValuePath(PropertyItem info)
    {
        return "Value.DisplayValue";
    }

    public void Attach(PropertyViewItem property, PropertyItem info)
    {
        // A read-only property disables both parts but is still bound, so its value is still
        // shown.
        if (!info.CanWrite)
        {
            textBox.IsEnabled = false;
            button.IsEnabled = false;
        }

        var b = new Binding(BindingValuePath(info)) {Mode = BindingMode.TwoWay, Source = info};

        // ValueProperty decides which property of the box receives the display text, for example
        // Text for a plain TextBox.
        BindingOperations.SetBinding(textBox, ValueProperty, b);

        // The same binding is also handed to TypeEditorHelper together with this editor.
        TypeEditorHelper.Attach(this, property, info, b);

        var bind = new Binding(BindingValueCommandPath(info)) {Mode = BindingMode.OneWay, Source = info};
        BindingOperations.SetBinding(button, ButtonBase.CommandProperty, bind);
    }

    protected virtual object ButtonContent { get => "..."; }
    protected virtual double ButtonWidth { get => 30; }
    protected virtual object ButtonToolTip { get => null; }

    public object Create(PropertyInfo propertyInfo)
    {
        myGrid = new Grid();

        myGrid.ColumnDefinitions.Add(new ColumnDefinition());
        // The text box takes the remaining width; the button column fits the button's fixed width,
        // 30 by default.
        myGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)});

        textBox = CreateTextBox();
        textBox.SetValue(Grid.ColumnProperty, 0);

        button = new Button {Content = ButtonContent, Width = ButtonWidth, ToolTip = ButtonToolTip};
        button.SetValue(Grid.ColumnProperty, 1);

        myGrid.Children.Add(textBox);
        myGrid.Children.Add(button);

        return myGrid;
    }

    public void Detach(PropertyViewItem property)
    {
        TypeEditorHelper.Detach(this);
        if (button != null) BindingOperations.ClearBinding(button, ButtonBase.CommandProperty);
        textBox = null;
        button = null;
        myGrid = null;
    }

    protected abstract T CreateTextBox();



    public abstract DependencyProperty ValueProperty { get; }

    public Control UIElement => textBox;
    public KeyEventHandler PreviewKeyDownHandler { get; set; }
}
