/*
 * Editable combo box with text search turned off. On release of Enter and on every selection
 * change, it pushes its Text binding to the source and then raises the bubbling OnUpdated routed
 * event. The explicit push matters for bindings that update on lost focus, such as the one
 * EditableComboBoxCellType sets, which would otherwise wait until focus leaves.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.TemplateCellTypes {
    public class PmsEditableComboBox : ComboBox {
        public static readonly RoutedEvent OnUpdatedEvent = EventManager.RegisterRoutedEvent(
            "OnUpdated", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PmsEditableComboBox));
        public event RoutedEventHandler OnUpdated {
            add => AddHandler(OnUpdatedEvent, value);
            remove => RemoveHandler(OnUpdatedEvent, value);
        }

        #region Constructor

        public PmsEditableComboBox() {
            this.IsTextSearchEnabled = false;

            IsEditable = true;
        }

        #endregion

        #region Override Methods

        protected override void OnKeyUp(KeyEventArgs e) {
            base.OnKeyUp(e);

            // 키보드 Enter
            if(e.Key == Key.Return || e.Key == Key.Return) {
                UpdateDataSource();
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e) {
            base.OnSelectionChanged(e);

            // 마우스 클릭 등 SelectionItem이 변했을 때
            UpdateDataSource();
        }

        #endregion

        #region Helper Methods

        void UpdateDataSource() {
            // Update Data Source
            var expression = GetBindingExpression(TextProperty);
            // A combo box with no Text binding skips the push but still raises OnUpdated.
            if(expression != null)
                expression.UpdateSource();

            // Fire OnUpdated Event
            RaiseEvent(new RoutedEventArgs(OnUpdatedEvent, this));
        }

        #endregion
    }
}
