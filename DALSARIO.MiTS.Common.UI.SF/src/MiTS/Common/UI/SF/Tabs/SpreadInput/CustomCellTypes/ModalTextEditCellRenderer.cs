/*
 * Renders and edits grid cells with a ModalTextEditor bound to a view-model object held as the
 * cell's value. SetTemplate binds the editor's read-only state to the inverse of that object's
 * CanEdit, its text to the property named by ValueProperty through Converter, and its Edit command
 * to the object's Edit. Typing into a current cell that is not editing starts editing and seeds
 * the TextBox with the typed text. Each later text change is passed to SetControlValue, and
 * rejecting changes reloads the TextBox from its binding.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Syncfusion.Windows.Controls.Grid;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CustomCellTypes
{
    public class ModalTextEditCellRenderer : ModalRendererBase<ModalTextEditor>
    {
        public string ValueProperty { get; set; }
        public IValueConverter Converter { get; set; }

        protected override TextBox TextBox => CurrentCellUIElement.TextBox;

        public ModalTextEditCellRenderer() 
        {
            IsFocusable = true;
            AllowRecycle = true;
        }

        public override void OnInitializeContent(ModalTextEditor uiElement, GridRenderStyleInfo style)
        {
            base.OnInitializeContent(uiElement, style);
            SetTemplate(uiElement, style);
            // Editing is enabled only while the current cell is in edit mode; the caret is then
            // placed at the end of the text.
            uiElement.IsEditingEnabled = CurrentCell.IsEditing;

            if (CurrentCell.IsEditing)
            {
                var tb = uiElement.TextBox;
                tb.Focus();
                // Example: for the text "abc" the caret index becomes 3, after the last character.
                tb.CaretIndex = tb.Text.Length;
            }
        }

        public override void CreateRendererElement(ModalTextEditor uiElement, GridRenderStyleInfo style)
        {
            SetTemplate(uiElement, style);

            uiElement.IsEditingEnabled = false;
            // Stretch makes the editor fill the cell; these are set before the base call, so the
            // base renderer receives a style that already has them.
            style.VerticalAlignment = VerticalAlignment.Stretch;
            style.HorizontalAlignment = HorizontalAlignment.Stretch;

            base.CreateRendererElement(uiElement, style);
        }

        private void SetTemplate(ModalTextEditor uiElement, GridRenderStyleInfo style)
        {
            // CellValue must be an object exposing CanEdit, Edit and the property named by
            // ValueProperty; when CanEdit is false the editor is read-only.
            var readOnlyBinding = new Binding("CanEdit") { Source = style.CellValue, Converter = new InverseBooleanConverter() };
            BindingOperations.SetBinding(uiElement, ModalTextEditor.IsReadonlyProperty, readOnlyBinding);

            var valueBinding = new Binding(ValueProperty)
            {
                Source = style.CellValue,
                Converter = Converter,
                Mode = style.CellValue.GetType().GetProperty(ValueProperty).CanWrite ? BindingMode.TwoWay : BindingMode.OneWay
            };
            BindingOperations.SetBinding(uiElement, ModalTextEditor.ValueProperty, valueBinding);

            var editBinding = new Binding("Edit") { Source = style.CellValue };
            BindingOperations.SetBinding(uiElement, ModalTextEditor.EditProperty, editBinding);

            uiElement.HorizontalAlignment = HorizontalAlignment.Stretch;
            uiElement.VerticalAlignment = VerticalAlignment.Stretch;
        }

        protected override string GetControlTextFromEditorCore(ModalTextEditor uiElement)
        {
            return uiElement.TextBox.Text;
        }

        protected override void OnGridPreviewTextInput(TextCompositionEventArgs e)
        {
            // Only a current cell that is not editing and has an editor with a TextBox starts
            // editing from typed text.
            if (CurrentCell.IsEditing ||
                CurrentCellUIElement == null ||
                CurrentCellUIElement.TextBox == null)
            {
                return;
            }

            CurrentCell.ScrollInView();
            // After BeginEdit the typed text replaces the old text; for example, typing "7" leaves
            // the text "7" with the caret at 1.
            CurrentCell.BeginEdit(true);

            var editor = CurrentCellUIElement;
            if (editor != null && editor.IsEditingEnabled)
            {
                var tb = editor.TextBox;
                tb.Focus();
                tb.Text = e.Text;
                tb.CaretIndex = e.Text.Length;
            }

            // Marks the input handled so the grid does not process the keystroke further.
            e.Handled = true;
        }

        protected override void OnWireUIElement(ModalTextEditor uiElement)
        {
            base.OnWireUIElement(uiElement);
            // The handler is removed again in OnUnwireUIElement, so a recycled editor does not
            // carry two handlers.
            uiElement.TextBox.TextChanged += OnChanged;
        }

        protected override void OnUnwireUIElement(ModalTextEditor uiElement)
        {
            base.OnUnwireUIElement(uiElement);
            uiElement.TextBox.TextChanged -= OnChanged;
        }

        private void OnChanged(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // Changes made during arrange or in a cell other than the current one are ignored; if
            // SetControlValue returns false, the cell content is refreshed.
            if (!IsInArrange && IsCurrentCell(tb))
            {
                if (!SetControlValue(tb.Text))
                    RefreshContent();
            }
        }

        protected override void OnRejectChanges()
        {
            base.OnRejectChanges();
            BindingExpression bindingExpression = BindingOperations.GetBindingExpression(CurrentCellUIElement.TextBox, TextBox.TextProperty);
            // Reloads the TextBox from its bound source, discarding typed text; TextBox.Text must
            // be data-bound, since GetBindingExpression returns null otherwise.
            bindingExpression.UpdateTarget();
        }
    }
}
