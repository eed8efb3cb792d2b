/*
 * Points a cell at a custom modal text-editing cell model, keyed by value property name and
 * converter type.
 */
using System.Windows.Data;
using Syncfusion.Windows.Controls.Grid;
using DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CustomCellTypes;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions
{
    public class ModalTextEditCellType : ICellTypeDefinition
    {
        private readonly IValueConverter _converter;
        private readonly string _valueProperty;

        public ModalTextEditCellType(string valueProperty, IValueConverter converter = null)
        {
            _valueProperty = valueProperty;
            _converter = converter;
        }

        public void Apply(GridStyleInfo target, GridCellModelCollection cellModels)
        {
            // Cells with the same property and converter type share one model, and the model keeps
            // the converter instance registered first. Without a converter the key ends in "_",
            // for example "ModalTextEdit_Name_".
            var key = "ModalTextEdit_" + _valueProperty + "_" + _converter?.GetType();
            if (!cellModels.ContainsKey(key)) cellModels.Add(key, new ModalTextEditCellModel(_valueProperty, _converter));
            target.CellType = key;
        }
    }
}
