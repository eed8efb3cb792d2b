/*
 * Marks a grid cell to use the grid's built-in integer editor, with no further styling.
 */
using System.Windows;
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions
{
    public class IntegerCellType : ICellTypeDefinition
    {
        public void Apply(GridStyleInfo target, GridCellModelCollection cellModels)
        {
            target.CellType = "IntegerEdit";
        }
    }
}
