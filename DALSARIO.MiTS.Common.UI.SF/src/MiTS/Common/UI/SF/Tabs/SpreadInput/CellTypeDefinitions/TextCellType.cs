/*
 * Sets a cell's displayed text by converting its value to a string with the converter, using the
 * current culture.
 */
using System.Globalization;
using System.Windows.Data;
using Syncfusion.Windows.Controls.Grid;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions
{
    public class TextCellType : ICellTypeDefinition
    {
        private readonly IValueConverter _converter;

        public TextCellType(IValueConverter converter)
        {
            _converter = converter;
        }

        public void Apply(GridStyleInfo target, GridCellModelCollection cellModels)
        {
            // The cast requires the converter to return a string or null; any other result throws
            // InvalidCastException.
            target.Text = (string)_converter.Convert(target.CellValue, typeof(string), null, CultureInfo.CurrentCulture);
        }
    }
}
