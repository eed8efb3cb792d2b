/*
 * Styles a grid cell as a two-state check box centered in the cell, so values switch only between
 * checked and unchecked.
 */
using System.Windows;
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions
{
    public class BooleanCellType : ICellTypeDefinition
    {
        public void Apply(GridStyleInfo target, GridCellModelCollection cellModels)
        {
            target.CellType = "CheckBox";
            target.IsThreeState = false;
            target.HorizontalAlignment = HorizontalAlignment.Center;
        }
    }
}
