using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions;
using DALSARIO.MiTS.Common.VM.SpreadInput;
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput
{
    /// <summary>
    /// What the spread input view asks of its controller: the grid's shape, headers, cell values
    /// and types, sorting, selected rows and batch updates. Rows and columns are those of the data,
    /// without the header rows and the row-number column.
    /// </summary>
    public interface ISpreadInputController : INotifyPropertyChanged, IDisposable
    {
        int Columns { get; }
        int Rows { get; }
        int HeaderRows { get; }
        int FrozenColumns { get; }
        IEnumerable<CellSpan> CellSpans { get; }
        bool SaveColWidthState { get; }
        IEnumerable<int> SelectedRows { get; set; }
        int SortColumn { get; set; }
        bool SortAscending { get; set; }
        UpdateHelper? BatchUpdater { get; }

        object? this[int row, int col] { get; set; }

        string GetHeader(int row, int col);
        bool IsReadOnly(int row, int col);
        bool IsHidden(int colIndex);
        double GetColumnWidth(int col);
        object? GetToolTip(int col);
        string GetPropertyName(int col);
        object? GetPropertyValue(int row, int col);
        ISpreadInputItemVM GetPropertySource(int row, int col);
        ICellTypeDefinition? GetCellType(int row, int col);
        Color? GetBackground(int row, int col);
        object? Parse(int row, int col, string val);
        bool CanSort(int col);
        bool CanBatchUpdate(int col);
        void OnDoubleClick(int row, int col);

        event EventHandler? RowOrderChanged;
        event EventHandler? RefreshRequested;
    }

    /// <summary>The value by which a row sorts.</summary>
    public interface IComparableValueProvider<in T>
    {
        IComparable GetValue(T item);
    }
}

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions
{
    /// <summary>Sets a grid cell's type and its settings, adding the cell model it needs.</summary>
    public interface ICellTypeDefinition
    {
        void Apply(GridStyleInfo target, GridCellModelCollection cellModels);
    }
}

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.TemplateCellTypes
{
    /// <summary>The templates of a template cell and the edits it reports.</summary>
    public interface ITemplateDefinition
    {
        System.Windows.DataTemplate GetTemplate();
        System.Windows.DataTemplate GetEditTemplate();
        event Action<object> ValueChanged;
    }
}
