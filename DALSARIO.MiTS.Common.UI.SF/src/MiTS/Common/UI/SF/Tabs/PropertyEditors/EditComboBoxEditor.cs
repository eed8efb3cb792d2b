/*
 * Combines a wrapped combo box editor with a "..." button in a split view, with the button docked
 * right and the combo box filling the rest. The button's command is bound to the Edit member of
 * the value's Properties. The button is enabled only when Properties is not null. Create builds
 * the controls that the later calls use, so it must come before Attach. Toggle steps through the
 * combo box items.
 */
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors;
using Syncfusion.Windows.PropertyGrid;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
    public abstract class EditComboBoxEditor<DD, T> : ITypeEditor, IToggleEditor where DD : DropDownListEdit<T>
    {
        private readonly TypeEditor _comboBoxEditor;

        private SplitView _content;
        private Button _button;
        private ComboBox _comboBox;

        protected EditComboBoxEditor(TypeEditor comboEditor )
        {
            _comboBoxEditor = comboEditor;
        }

        public void Attach(PropertyViewItem property, PropertyItem info)
        {
            _comboBoxEditor.Attach(property, info);
            
            var editbinding = new Binding("Value.Properties.Edit") { Source = info };
            
            BindingOperations.SetBinding(_button, Button.CommandProperty, editbinding );
            
            _button.IsEnabled = ((DD)info.Value)?.Properties != null;
        }

        public object Create(PropertyInfo PropertyInfo)
        {
            _button = new Button() { Content = "...", Width = 30 };
            _comboBox = (ComboBox)_comboBoxEditor.Create(PropertyInfo);
            _content = new SplitView() { FixedView = _button, FillView = _comboBox, FixLocation = Location.Right};

            return _content;
        }

        public void Detach(PropertyViewItem property)
        {
            if (property == null || _comboBoxEditor == null) return;

            _comboBoxEditor.Detach(property);
        }

        /// <summary>
        /// Callers that check this before calling Toggle avoid a modulo by zero on an empty item
        /// list.
        /// </summary>
        public bool CanToggle { get => _comboBox.Items.Count > 1; }

        public void Toggle()
        {
            // Wraps around: with 3 items, index 2 becomes (2+1)%3 = 0, and no selection (-1)
            // becomes 0.
            _comboBox.SelectedIndex = (_comboBox.SelectedIndex + 1) % _comboBox.Items.Count;
        }

        /// <summary>
        /// Lets a subclass supply both the drop-down constructor and the converter, replacing the
        /// base's fixed drop-down list converter.
        /// </summary>
        protected abstract class TypeEditor : ComboBoxEditorEx<DD, T>
        {
            protected TypeEditor(Func<T, System.Collections.Generic.IEnumerable<T>, DD> dropdownConstructor, IValueConverter converter) : base(dropdownConstructor)
            {
                Converter = converter;
            }

            protected override IValueConverter Converter { get; }
        }
    }
}
