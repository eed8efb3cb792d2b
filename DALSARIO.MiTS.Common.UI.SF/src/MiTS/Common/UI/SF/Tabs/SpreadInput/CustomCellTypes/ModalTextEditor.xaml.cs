/*
 * Code-behind for a user control that exposes four bindable dependency properties: a read-only
 * flag, an editing-enabled flag, a string value and an edit command. ModalTextEditCellRenderer
 * binds Value, IsReadonly and Edit to the cell's view-model and sets IsEditingEnabled from the
 * grid's edit state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CustomCellTypes
{
    public partial class ModalTextEditor : UserControl
    {
        /// <summary>
        /// Registered without metadata, so this flag and IsEditingEnabled both default to false.
        /// </summary>
        public static readonly DependencyProperty IsReadonlyProperty = DependencyProperty.Register(
            nameof(IsReadonly), typeof(bool), typeof(ModalTextEditor));

        public static readonly DependencyProperty IsEditingEnabledProperty = DependencyProperty.Register(
            nameof(IsEditingEnabled), typeof(bool), typeof(ModalTextEditor));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(string), typeof(ModalTextEditor), 
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Holds the command bound from the cell view-model's Edit property; it has no default.
        /// </summary>
        public static readonly DependencyProperty EditProperty = DependencyProperty.Register(
            nameof(Edit), typeof(ICommand), typeof(ModalTextEditor));

        public bool IsReadonly
        {
            get { return (bool)GetValue(IsReadonlyProperty); }
            set { SetValue(IsReadonlyProperty, value); }
        }

        public bool IsEditingEnabled
        {
            get { return (bool)GetValue(IsEditingEnabledProperty); }
            set { SetValue(IsEditingEnabledProperty, value); }
        }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public ICommand Edit
        {
            get { return (ICommand)GetValue(EditProperty); }
            set { SetValue(EditProperty, value); }
        }

        public ModalTextEditor()
        {
            InitializeComponent();
        }
    }
}
