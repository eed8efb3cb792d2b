/*
 * Renders and edits a numeric grid cell with a ModalNumberEditor whose read-only flag, value and
 * edit command bind to properties of the cell value. Bindings are reapplied both when an element
 * is created and when a recycled one is initialized. Editing is enabled only for the current cell
 * while the grid is in edit mode. Text changes in the editor's DoubleTextBox are pushed to the
 * grid through SetControlValue.
 */
using System;
using Syncfusion.Windows.Controls.Grid;
using System.Windows.Input;
using System.Windows.Controls;
using Syncfusion.Windows.Shared;
using System.Windows;
using System.Windows.Data;
using System.Runtime.InteropServices;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using Key = System.Windows.Input.Key;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CustomCellTypes {
    public class ModalNumberEditCellRenderer : ModalRendererBase<ModalNumberEditor> {
        [DllImport("user32.dll")]
        private static extern Int16 VkKeyScan(char ch);
        public string ValueProperty { get; set; }

        protected override TextBox TextBox => CurrentCellUIElement.TextBox;

        public ModalNumberEditCellRenderer() {
            IsFocusable = true;
            // Recycled editors are rebound through SetTemplate in OnInitializeContent.
            AllowRecycle = true;
        }

        public override void OnInitializeContent(ModalNumberEditor uiElement, GridRenderStyleInfo style) {
            base.OnInitializeContent(uiElement, style);
            SetTemplate(uiElement, style);

            // Every other cell, including a recycled editor that was live before, drops back to
            // display mode.
            var isEditingCurrent = CurrentCell.IsEditing && IsCurrentCell(uiElement);
            uiElement.IsEditingEnabled = isEditingCurrent;

            if (isEditingCurrent) {
                var textBox = uiElement.TextBox;
                textBox.Focus();
                // The caret goes after the existing text, so "12.5" puts it at index 4 and new
                // input follows the digits.
                textBox.CaretIndex = textBox.Text.Length;
            }
        }

        public override void CreateRendererElement(ModalNumberEditor uiElement, GridRenderStyleInfo style) {
            SetTemplate(uiElement, style);
            uiElement.IsEditingEnabled = false;
            style.VerticalAlignment = VerticalAlignment.Stretch;
            style.HorizontalAlignment = HorizontalAlignment.Stretch;;

            base.CreateRendererElement(uiElement, style);
        }

        private void SetTemplate(ModalNumberEditor uiElement, GridRenderStyleInfo style)
        {
            // CanEdit is inverted into IsReadonly, so a cell value with CanEdit false shows a
            // read-only editor.
            var binding = new Binding("CanEdit")
            {
                Source = style.CellValue,
                Converter = new InverseBooleanConverter()
            };
            BindingOperations.SetBinding(uiElement, ModalNumberEditor.IsReadonlyProperty, binding);

            // The path comes from the cell model. Value binds two-way by default, so the edited
            // number flows back to the cell value.
            binding = new Binding(ValueProperty)
            {
                Source = style.CellValue,
            };
            BindingOperations.SetBinding(uiElement, ModalNumberEditor.ValueProperty, binding);
            binding = new Binding("Edit")
            {
                Source = style.CellValue,
            };
            BindingOperations.SetBinding(uiElement, ModalNumberEditor.EditProperty, binding);

            if (style.NumberFormat != null)
                uiElement.DecimalDigits = style.NumberFormat.NumberDecimalDigits;
            
            uiElement.HorizontalAlignment = HorizontalAlignment.Stretch;
            uiElement.VerticalAlignment = VerticalAlignment.Stretch;
        }

        protected override string GetControlTextFromEditorCore(ModalNumberEditor uiElement) {
            return uiElement.TextBox.Text;
        }

        /// <summary>
        /// Handles a character typed into a cell that is not yet editing: it scrolls the cell into
        /// view and starts an edit. If the text parses as a double, it becomes the box's value with
        /// the caret after it, so "7" gives Value 7 and caret 1. The event is marked handled
        /// whether or not the text parsed, so a non-numeric first character is dropped.
        /// </summary>
        protected override void OnGridPreviewTextInput(TextCompositionEventArgs e) {
            if (!CurrentCell.IsEditing && CurrentCellUIElement != null) {
                if (CurrentCellUIElement.TextBox == null)
                    return;
                CurrentCell.ScrollInView();
                CurrentCell.BeginEdit(true);

                var editor = CurrentCellUIElement;
                if (editor != null && editor.IsEditingEnabled)
                {
                    var textBox = editor.TextBox;
                    textBox.Focus();
                    if (double.TryParse(e.Text, out var result)) {
                        textBox.Value = result;
                        textBox.CaretIndex = e.Text.Length;
                    }
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// The mask keeps the virtual-key code and drops the shift state, so the upper- and
        /// lower-case forms of a letter map to the same Key.
        /// </summary>
        public static Key ResolveKey(char charToResolve)
        {
            // the low byte holds the virtual-key code, the high byte the shift state
            return KeyInterop.KeyFromVirtualKey(VkKeyScan(charToResolve) & 0xFF);
        }

        protected override void OnWireUIElement(ModalNumberEditor uiElement)
        {
            base.OnWireUIElement(uiElement);
            uiElement.TextBox.TextChanged += OnChanged;
        }

        protected override void OnUnwireUIElement(ModalNumberEditor uiElement)
        {
            base.OnUnwireUIElement(uiElement);
            uiElement.TextBox.TextChanged -= OnChanged;
        }

        private void OnChanged(object sender, EventArgs e)
        {
            DoubleTextBox textBox = (DoubleTextBox) sender;
            
            // Changes raised during arrange, or from a box that is not the current cell's, are
            // ignored. If SetControlValue rejects the value, the cell refreshes its content.
            if (IsInArrange || !IsCurrentCell(textBox))
                return;
            if (!SetControlValue(textBox.Value))
                RefreshContent();
        }

        /// <summary>
        /// After the base discards the edit, the inner box's Value binding reloads from its source,
        /// so the shown number reverts.
        /// </summary>
        protected override void OnRejectChanges() {
            base.OnRejectChanges();
            var expression = BindingOperations.GetBindingExpression(CurrentCellUIElement.TextBox, DoubleTextBox.ValueProperty);
            expression.UpdateTarget();
        }
    }
}
