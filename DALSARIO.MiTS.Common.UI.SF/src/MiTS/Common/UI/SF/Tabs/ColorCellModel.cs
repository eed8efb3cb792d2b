/*
 * Grid cell model whose cells are drawn by ColorCellRenderer.
 */
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    public class ColorCellModel : GridCellModel<ColorCellRenderer>
    {
    }
}
