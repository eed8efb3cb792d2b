/*
 * Styles a grid cell as a centered button whose caption is the text given to the constructor.
 */
using System.Windows;
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions
{
    public class ButtonCellType : ICellTypeDefinition
    {
        private readonly string _content;
        public ButtonCellType(string content)
        {
            _content = content;
        }

        public void Apply(GridStyleInfo target, GridCellModelCollection cellModels)
        {
            target.CellType = "Button";
            target.HorizontalAlignment = HorizontalAlignment.Center;
            // Writing the caption into CellValue replaces whatever value the cell held before.
            target.CellValue = _content;
        }
    }
}
