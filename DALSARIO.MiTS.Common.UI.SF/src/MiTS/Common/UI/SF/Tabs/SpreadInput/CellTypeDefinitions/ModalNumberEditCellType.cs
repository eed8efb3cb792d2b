/*
 * Points a cell at a custom number-editing cell model tied to a named value property, with an
 * optional number format.
 */
using System.Globalization;
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions
{
    public class ModalNumberEditCellType : ICellTypeDefinition
    {
        private readonly NumberFormatInfo _format;
        private readonly string _valueProperty;

        public ModalNumberEditCellType(string valueProperty, NumberFormatInfo format = null)
        {
            _valueProperty = valueProperty;
            _format = format;
        }

        public void Apply(GridStyleInfo target, GridCellModelCollection cellModels)
        {
            // One model per value property name, shared by every cell that uses that name; for
            // example "Value" gives the key "ModalNumberEdit_Value".
            var key = "ModalNumberEdit_" + _valueProperty;
            if (!cellModels.ContainsKey(key)) cellModels.Add(key, new CustomCellTypes.ModalNumberEditCellModel(_valueProperty));
            target.CellType = key;
            // A null format is assigned as well, replacing any format set earlier on the style.
            target.NumberFormat = _format;
        }
    }
}
