/*
 * Grid cell model that holds a value-property path and copies it onto each
 * ModalNumberEditCellRenderer it creates, so that renderer binds the editor's value to that path
 * on the cell value.
 */
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CustomCellTypes {
    public class ModalNumberEditCellModel : GridCellModel<ModalNumberEditCellRenderer> {
        private readonly string _valueProperty;
        public ModalNumberEditCellModel(string valueProperty) {
            _valueProperty = valueProperty;
        }
        public override IGridCellRenderer CreateRenderer() {
            var result = (ModalNumberEditCellRenderer)base.CreateRenderer();
            result.ValueProperty = _valueProperty;
            return result;
        }
    }
}
