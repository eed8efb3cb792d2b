// Stand-in for more of Syncfusion's WPF data grid (Syncfusion.SfGrid.WPF) used by the Civil 3D
// plug-in: the items-source-changed event, the check box, combo box and template columns, column
// editing and header tool tip settings, and the record context menu info. Plain objects that keep
// what the code sets; nothing is drawn.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Data;

namespace Syncfusion.UI.Xaml.Grid
{
    public class GridItemsSourceChangedEventArgs : EventArgs
    {
        public GridItemsSourceChangedEventArgs(object oldItemsSource, object newItemsSource)
        {
            OldItemsSource = oldItemsSource;
            NewItemsSource = newItemsSource;
        }

        public object OldItemsSource { get; }
        public object NewItemsSource { get; }
    }

    public partial class SfDataGrid
    {
        public event EventHandler<GridItemsSourceChangedEventArgs> ItemsSourceChanged;

        private void OnItemsSourceChanged(DependencyPropertyChangedEventArgs e)
        {
            View = e.NewValue == null ? null : new CollectionViewAdv(e.NewValue);
            ItemsSourceChanged?.Invoke(this, new GridItemsSourceChangedEventArgs(e.OldValue, e.NewValue));
        }
    }

    public partial class GridColumn
    {
        public bool ShowHeaderToolTip { get; set; }
        public DataTemplate HeaderToolTipTemplate { get; set; }
        public bool IsReadOnly { get; set; }
        public bool AllowEditing { get; set; } = true;
    }

    public class GridCheckBoxColumn : GridColumn
    {
        public override string CellType => "CheckBox";
    }

    public class GridTemplateColumn : GridColumn
    {
        public override string CellType => "Template";
        public DataTemplate CellTemplate { get; set; }
    }

    public class GridComboBoxColumn : GridColumn
    {
        public override string CellType => "ComboBox";
        public bool UseBindingValue { get; set; }
        public bool IsEditable { get; set; }
        public IEnumerable ItemsSource { get; set; }
        public IItemsSourceSelector ItemsSourceSelector { get; set; }
        public string SelectedValuePath { get; set; }
        public string DisplayMemberPath { get; set; }
        public DataTemplate ItemTemplate { get; set; }
    }

    /// <summary>Gives a combo box column the items for one record.</summary>
    public interface IItemsSourceSelector
    {
        IEnumerable GetItemsSource(object record, object dataContext);
    }

    public class GridRecordContextMenuInfo
    {
        public SfDataGrid DataGrid { get; set; }
        public object Record { get; set; }
    }
}
