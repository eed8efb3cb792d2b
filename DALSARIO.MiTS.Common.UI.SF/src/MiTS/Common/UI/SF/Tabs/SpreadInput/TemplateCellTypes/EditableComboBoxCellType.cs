/*
 * Builds a cell template around an editable combo box whose Text binds two-way to the data item,
 * with an optional converter, updating on lost focus. Lost focus, context-menu opening and the
 * combo's OnUpdated event all reach one handler. That handler parses the text as an integer and
 * raises ValueChanged with it, and non-integer text is ignored. The first such event is skipped,
 * and because the flag belongs to this cell type rather than to each combo box, only one event
 * across every cell built from the template is dropped.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.TemplateCellTypes {
    public class EditableComboBoxCellType : ITemplateDefinition {
        public event Action<object> ValueChanged;
        private readonly DataTemplate _cellTemplate;
        private bool _firstCall = true;
        public EditableComboBoxCellType(IEnumerable items, IValueConverter converter = null) {
            FrameworkElementFactory textBoxFactory = new FrameworkElementFactory(typeof(PmsEditableComboBox));

            textBoxFactory.SetValue(ComboBox.ItemsSourceProperty, items);
            textBoxFactory.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(OnLostFocus));
            textBoxFactory.AddHandler(FrameworkElement.ContextMenuOpeningEvent, new ContextMenuEventHandler(OnLostFocus));
            textBoxFactory.AddHandler(PmsEditableComboBox.OnUpdatedEvent, new RoutedEventHandler(OnLostFocus));
            // The path "." binds Text to the data item itself, so the converter sees the whole
            // item.
            Binding binding = new Binding(".") { Converter = converter, UpdateSourceTrigger = UpdateSourceTrigger.LostFocus, Mode = BindingMode.TwoWay };
            textBoxFactory.SetBinding(ComboBox.TextProperty, binding);

            _cellTemplate = new DataTemplate { VisualTree = textBoxFactory };
        }
        
        private void OnLostFocus(object sender, EventArgs e)
        {
            if (_firstCall)
            {
                _firstCall = false;
            }
            else
            {
                var textBox = (ComboBox) sender;
                int result;
                if (!int.TryParse(textBox.Text,out result))
                    return;
                ValueChanged?.Invoke(result);
            }
        }

        public DataTemplate GetTemplate() {
            return _cellTemplate;
        }
        public DataTemplate GetEditTemplate() {
            return null;
        }
    }
}
