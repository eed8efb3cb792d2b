/*
 * Renders a cell through data templates taken from a template definition, built from a resource
 * key or passed in directly. Every such cell uses one shared DataTemplateCellModel registered
 * under "DataTemplate". Apply sets the display and edit templates and subscribes to the
 * definition's ValueChanged so that new values are written back into the grid cell.
 */
using System.Windows;
using Syncfusion.Windows.Controls.Grid;
using DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.TemplateCellTypes;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions
{
    public class TemplateCellType : ICellTypeDefinition
    {
        private readonly ITemplateDefinition _template;

        public TemplateCellType(string key) : this(new DataTemplateCellType(key)) { }
        public TemplateCellType(DataTemplateKey key) : this(new DataTemplateCellType(key)) { }
        public TemplateCellType(ITemplateDefinition template) { _template = template; }

        public void Apply(GridStyleInfo target, GridCellModelCollection cellModels)
        {
            var key = "DataTemplate";
            if (!cellModels.ContainsKey(key)) cellModels.Add(key, new DataTemplateCellModel());
            var model = (DataTemplateCellModel)cellModels[key];

            target.CellType = key;
            target.CellItemTemplate = _template.GetTemplate();
            target.CellEditTemplate = _template.GetEditTemplate();
            // Example: a definition returning a null edit template leaves the cell not editable.
            target.IsEditable = target.CellEditTemplate != null;

            _template.ValueChanged += i =>
            {
                int row = target.CellRowColumnIndex.RowIndex;
                int col = target.CellRowColumnIndex.ColumnIndex;
                // Writes only when the cell's row and column still lie within the grid model's
                // counts at the time the event fires.
                if (row >= 0 && row < model.GridModel.RowCount &&
                    col >= 0 && col < model.GridModel.ColumnCount)
                {
                    model.GridModel[row, col].CellValue = i;
                }
            };
        }
    }
}
