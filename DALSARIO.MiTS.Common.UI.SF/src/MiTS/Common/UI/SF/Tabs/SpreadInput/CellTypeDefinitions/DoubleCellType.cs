/*
 * Styles a cell as a floating-point editor with a fixed number of decimal places, three unless the
 * constructor is given another count.
 */
using System.Globalization;
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions
{
    public class DoubleCellType : ICellTypeDefinition
    {
        private readonly int _nDecimals;

        public DoubleCellType(int nDecimals = 3)
        {
            _nDecimals = nDecimals;
        }

        public void Apply(GridStyleInfo target, GridCellModelCollection cellModels)
        {
            target.CellType = "DoubleEdit";
            // The other fields of a new NumberFormatInfo keep their culture-independent defaults,
            // such as "." as the decimal separator.
            target.NumberFormat = new NumberFormatInfo { NumberDecimalDigits = _nDecimals };
        }
    }
}
