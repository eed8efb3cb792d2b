/*
 * Grid cell model that holds a value-property path and a converter and assigns both to each
 * ModalTextEditCellRenderer it creates, so that renderer uses these binding settings.
 */
using System.Windows.Data;
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CustomCellTypes {
    public class ModalTextEditCellModel : GridCellModel<ModalTextEditCellRenderer>
    {
        private readonly string _valueProperty;
        private readonly IValueConverter _converter;

        public ModalTextEditCellModel(string valueProperty, IValueConverter converter) {
            _valueProperty = valueProperty;
            _converter = converter;
        }

        public override IGridCellRenderer CreateRenderer() {
            var result = (ModalTextEditCellRenderer) base.CreateRenderer();
            result.ValueProperty = _valueProperty;
            result.Converter = _converter;
            return result;
        }
    }
}
