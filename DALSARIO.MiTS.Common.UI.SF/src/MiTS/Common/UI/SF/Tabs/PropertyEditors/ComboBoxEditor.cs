/*
 * Base for property-grid editors that pick a value from a list in a ComboBox. Subclasses supply
 * the items, an optional display converter and whether free text is allowed. Create builds and
 * stores the combo, which is editable only when custom values are allowed, so Create must run
 * before Attach. Attach fills the items and refreshes them whenever the item's Value changes to
 * non-null. It displays each item through Converter and binds either Text, committed on lost
 * focus, Enter or a finished selection, or SelectedValue, committed at once. Toggle and
 * double-click step to the next item and wrap at the end.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Syncfusion.Windows.PropertyGrid;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using IValueConverter = System.Windows.Data.IValueConverter;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
    public abstract class ComboBoxEditor : ITypeEditor, IToggleEditor
    {
        private ComboBox enumCombo;
        /// <summary>
        /// Watches the PropertyItem's Value so the item list can be rebuilt.
        /// </summary>
        private DependencyPropertyListener _valuesListener;
        /// <summary>
        /// Short-lived watcher on the combo's Text, recreated for each selection in custom-value
        /// mode.
        /// </summary>
        private DependencyPropertyListener _listener;

        protected abstract IEnumerable GetItemSource(PropertyItem info);
        protected virtual IValueConverter Converter => null;
        protected virtual bool AllowCustomValues { get { return false; } }

        public void Attach(PropertyViewItem property, PropertyItem info)
        {
            enumCombo.ItemsSource = GetItemSource(info);
            _valuesListener = new DependencyPropertyListener(info, PropertyItem.ValueProperty);
            // A null Value is skipped, so the list keeps its previous source.
            _valuesListener.Changed += (o, e) => { if (info.Value != null) enumCombo.ItemsSource = GetItemSource(info); };

            if (!info.CanWrite)
            {
                // Read-only properties block mouse input rather than disabling the combo.
                enumCombo.IsHitTestVisible = false;
            }

            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            // "." binds each item itself, so the TextBlock shows the item as-is when Converter is
            // null.
            Binding binding = new Binding(".");
            binding.Mode = BindingMode.OneWay;
            binding.Converter = this.Converter;
            text.SetBinding(TextBlock.TextProperty, binding);
            DataTemplate template = new DataTemplate { VisualTree = text };
            enumCombo.ItemTemplate = template;

            if (AllowCustomValues)
            {
                // In custom-value mode Text carries the value, and Converter is applied both to
                // display and when writing back.
                var customValueBinding = new Binding("Value")
                {
                    Mode = info.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                    Source = info,
                    ValidatesOnExceptions = true,
                    ValidatesOnDataErrors = true,
                    Converter = Converter,
                    UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                };
                
                BindingOperations.SetBinding(enumCombo, ComboBox.TextProperty, customValueBinding);
                // Enter commits typed text early; picks from the list are committed through
                // OnSelectionChanged.
                enumCombo.KeyDown += OnKeyDown;
                enumCombo.SelectionChanged += OnSelectionChanged;
            }
            else
            {
                var valueBinding = new Binding("Value")
                {
                    Mode = info.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                    Source = info,
                    ValidatesOnExceptions = true,
                    ValidatesOnDataErrors = true,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                };
                BindingOperations.SetBinding(enumCombo, Selector.SelectedValueProperty, valueBinding);
                enumCombo.MouseDoubleClick += OnDoubleClick;
            }
        }

        private void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (enumCombo.Items.Count == 0) return;
            // Example: with 3 items at index 2, (2 + 1) % 3 = 0 wraps to the first item; from -1
            // (nothing selected) it moves to index 0.
            enumCombo.SelectedIndex = (enumCombo.SelectedIndex + 1) % enumCombo.Items.Count;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // In WPF Key.Return and Key.Enter share one value, so either check matches the same
            // key.
            if (e.Key == Key.Return || e.Key == Key.Enter)
                BindingOperations.GetBindingExpression(enumCombo, ComboBox.TextProperty).UpdateSource();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 means the selection was cleared, so there is nothing to commit.
            if (enumCombo.SelectedIndex == -1) return;
            _listener?.Dispose();
            // The commit is deferred to the next change of Text rather than made here; any earlier
            // pending watcher is disposed first.
            _listener = new DependencyPropertyListener(enumCombo, ComboBox.TextProperty);
            _listener.Changed += OnAfterSelectionChanged;
        }

        private void OnAfterSelectionChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // While the combo has focus the watcher stays, and the next Text change tries again.
            if (enumCombo.IsFocused) return;
            _listener.Changed -= OnAfterSelectionChanged;
            _listener.Dispose();
            _listener = null;
            // Replaces Text with the converted form of the selected item before pushing it to the
            // source; Converter must be non-null in custom-value mode, or this line throws.
            enumCombo.Text = Converter.Convert(enumCombo.SelectedItem, typeof(string), null, CultureInfo.CurrentCulture).ToString();
            BindingOperations.GetBindingExpression(enumCombo, ComboBox.TextProperty).UpdateSource();
        }

        public object Create(PropertyInfo propertyInfo)
        {
            enumCombo = new ComboBox
            {
                IsEditable = AllowCustomValues,
                BorderThickness = new Thickness(0),
                IsTextSearchEnabled = false
            };
            return enumCombo;
        }

        public void Detach(PropertyViewItem property)
        {
            if (enumCombo != null)
            {
                BindingOperations.ClearBinding(enumCombo, ComboBox.TextProperty);
                enumCombo.SelectionChanged -= OnSelectionChanged;
                enumCombo.KeyDown -= OnKeyDown;
            }
            // Disposes both listeners so they stop watching the item and the combo.
            _valuesListener?.Dispose();
            _listener?.Dispose();
            enumCombo = null;
        }

        /// <summary>
        /// Needs at least two items; with one, a toggle would only reselect the same item.
        /// </summary>
        public bool CanToggle => enumCombo != null && enumCombo.Items.Count > 1;

        public void Toggle()
        {
            // Call only when CanToggle is true: with zero items the modulo throws
            // DivideByZeroException.
            enumCombo.SelectedIndex = (enumCombo.SelectedIndex + 1) % enumCombo.Items.Count;
        }
    }
}
