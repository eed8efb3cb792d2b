/*
 * Base for grid editors pairing a PasswordBox with a "..." button. PasswordBox.Password is not a
 * dependency property, so Attach turns on PasswordBoxAssistant and binds its BoundPassword to a
 * path chosen by the subclass. The button's command comes from a second path the subclass
 * supplies. Create builds the controls and must come before Attach; Detach clears both bindings
 * and drops the controls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using Syncfusion.Windows.PropertyGrid;
using PasswordBoxAssistant = DALSARIO.MiTS.Common.UI.SF.WpfUtilities.RegisteredProperties.PasswordBoxAssistant;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors;

public abstract class ModalPasswordEditor : DependencyObject, ITypeEditor
{
    private Grid myGrid;

    private PasswordBox textBox;

    private Button button;

    /// <summary>
    /// Both paths are resolved against the grid's PropertyItem, which is the source of each
    /// binding.
    /// </summary>
    protected abstract string BindingValuePath(PropertyItem info);

    protected abstract string BindingValueCommandPath(PropertyItem info);

    public void Attach(PropertyViewItem property, PropertyItem info)
    {
        // A read-only property disables both controls but keeps its bindings.
        if (!info.CanWrite)
        {
            textBox.IsEnabled = false;
            button.IsEnabled = false;
        }

        PasswordBoxAssistant.SetBindPassword(textBox, true);

        var b = new Binding(BindingValuePath(info)) { Mode = BindingMode.TwoWay, Source = info };
        textBox.SetBinding(PasswordBoxAssistant.BoundPasswordProperty, b);

        var bind = new Binding(BindingValueCommandPath(info)) { Mode = BindingMode.OneWay, Source = info };
        BindingOperations.SetBinding(button, ButtonBase.CommandProperty, bind);
    }

    protected virtual object ButtonContent { get => "..."; }
    /// <summary>
    /// This button is narrower than the one in the other modal editors, 20 instead of 30.
    /// </summary>
    protected virtual double ButtonWidth { get => 20; }
    protected virtual object ButtonToolTip { get => null; }

    public object Create(System.Reflection.PropertyInfo PropertyInfo)
    {
        myGrid = new Grid();

        myGrid.ColumnDefinitions.Add(new ColumnDefinition());
        myGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

        textBox = new PasswordBox();
        textBox.SetValue(Grid.ColumnProperty, 0);

        button = new Button { Content = ButtonContent, Width = ButtonWidth, ToolTip = ButtonToolTip };
        button.SetValue(Grid.ColumnProperty, 1);

        myGrid.Children.Add(textBox);
        myGrid.Children.Add(button);

        return myGrid;
    }

    /// <summary>
    /// Leaves nothing to reuse, so the next Attach needs a fresh Create.
    /// </summary>
    public void Detach(PropertyViewItem property)
    {
        if (textBox != null)
        {
            BindingOperations.ClearBinding(textBox, PasswordBoxAssistant.BoundPasswordProperty);
        }
        if (button != null)
        {
            BindingOperations.ClearBinding(button, ButtonBase.CommandProperty);
        }
        textBox = null;
        button = null;
        myGrid = null;
    }
}
