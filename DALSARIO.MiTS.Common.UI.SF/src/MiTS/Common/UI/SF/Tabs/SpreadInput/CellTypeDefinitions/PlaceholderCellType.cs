/*
 * Registers one shared placeholder text cell model if needed and sets the cell to use it.
 */
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions
{
    public class PlaceholderCellType : ICellTypeDefinition
    {
        public const string Key = "Placeholder";
        private readonly string _placeHolder;

        public PlaceholderCellType(string placeholder)
        {
            _placeHolder = placeholder;
        }

        public void Apply(GridStyleInfo target, GridCellModelCollection cellModels)
        {
            if (!cellModels.ContainsKey(Key)) cellModels.Add(Key, new PlaceholderTextCellModel());
            target.CellType = Key;
            // The placeholder goes into CellValue2, so CellValue keeps the cell's actual value.
            target.CellValue2 = _placeHolder;
        }
    }
}
