/*
 * Makes a cell a drop-down over every value of its current value's enum type and allows only those
 * values.
 */
using System;
using System.Windows;
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions
{
    public class EnumCellType : ICellTypeDefinition
    {
        public void Apply(GridStyleInfo target, GridCellModelCollection cellModels)
        {
            target.CellType = "ComboBox";
            // CellValue must already hold an enum value: null throws NullReferenceException, and a
            // non-enum type makes Enum.GetValues throw ArgumentException.
            target.ItemsSource = Enum.GetValues(target.CellValue.GetType());
            target.DropDownStyle = GridDropDownStyle.Exclusive;
        }
    }
}
