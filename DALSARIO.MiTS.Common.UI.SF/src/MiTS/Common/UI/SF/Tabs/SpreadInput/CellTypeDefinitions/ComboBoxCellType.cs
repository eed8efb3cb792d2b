/*
 * Turns a grid cell into a drop-down over a fixed source, with an optional display member and a
 * chosen drop-down style. An empty source makes the cell read-only instead.
 */
using System.Collections;
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions
{
    public class ComboBoxCellType : ICellTypeDefinition
    {
        private readonly IEnumerable _source;
        private readonly string _displayMember;
        private readonly GridDropDownStyle _dropdownStyle;

        public ComboBoxCellType(IEnumerable source, GridDropDownStyle dropdownStyle, string displayMember = null)
        {
            _source = source;
            _displayMember = displayMember;
            _dropdownStyle = dropdownStyle;
        }

        public void Apply(GridStyleInfo target, GridCellModelCollection cellModels)
        {
            // Takes a fresh enumerator only to test for at least one item; the grid enumerates the
            // source again when it reads ItemsSource.
            if (!_source.GetEnumerator().MoveNext())
            {
                // With no items the cell type is left as it was and only editing is blocked.
                target.ReadOnly = true;
            }
            else
            {
                target.CellType = "ComboBox";
                target.ItemsSource = _source;
                // A null display member leaves the style's display member unchanged.
                if (_displayMember != null) target.DisplayMember = _displayMember;
                target.DropDownStyle = _dropdownStyle;
            }
        }
    }
}
