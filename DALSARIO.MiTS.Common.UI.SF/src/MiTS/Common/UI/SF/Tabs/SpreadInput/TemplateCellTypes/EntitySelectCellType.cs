/*
 * Combo-box cell type over a sequence of marked entities. It passes them to ComboBoxCellType
 * together with the string "Mark", and uses an exclusive drop-down unless another style is given.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions;
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.TemplateCellTypes
{
    public class EntitySelectCellType<T> : ComboBoxCellType where T : IMarkedEntity
    {
        public EntitySelectCellType(IEnumerable<T> source, GridDropDownStyle dropdownStyle = GridDropDownStyle.Exclusive) 
            : base(source.Select(s => s), dropdownStyle, "Mark") {}
    }
}
