/*
 * A generic grid control that binds a layers container, shows symbol, description and a visibility
 * checkbox, and lets the user reorder rows with up and down buttons. LoadLayer must run before the
 * buttons are used, because moving reads and writes the stored container by index. Each move swaps
 * two entries, then rebinds the grid through LoadLayer.
 */
using DALSARIO.Parameters;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion.WinForms.DataGrid.Enums;
using Syncfusion.WinForms.DataGrid.Styles;

namespace DALSARIO.OutputBase.Control
{
    public partial class TableControl<T> : UserControl
    {
        #region Hardcoding
        private static class Hdr
        {
            public const string Symbol = "Symbol";
            public const string Description = "Description";
            public const string IsVisible = "IsVisible";
            public const string Visible = "Visible";
        }
        #endregion

        private bool loaded;
        private ITableLayersContainer<T> _layers;

        public TableControl()
        {
            InitializeComponent();
            GridSetting();
        }

        /// <summary>
        /// Binds the grid to layers.OrderedList() rather than to the container itself. The
        /// container is kept so MoveRow can swap its entries.
        /// </summary>
        public void LoadLayer(ITableLayersContainer<T> layers)
        {
            sfLayer.DataSource = layers.OrderedList();
            _layers = layers;
        }

        public void SaveLayer(ITableLayersContainer<T> layers)
        {
            if (!loaded)
                return;

            layers = _layers;
        }

        private void tbnMoveUp_Click(object sender, EventArgs e)
        {
            int idx = sfLayer.SelectedIndex;
            // Index 0 cannot move up, and -1 means no row is selected.
            if (idx <= 0)
                return;
            MoveRow(idx, idx - 1);
            sfLayer.SelectedIndex = idx - 1;
        }

        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            int idx = sfLayer.SelectedIndex;
            // The guard treats index RowCount - 2 as the last row: with RowCount 4, index 2 cannot
            // move down.
            if (idx < 0 || idx == sfLayer.RowCount - 2)
                return;
            MoveRow(idx, idx + 1);
            sfLayer.SelectedIndex = idx + 1;
        }

        /// <summary>
        /// Swaps the two entries through the container's indexer and rebinds the grid. The caller
        /// then sets SelectedIndex so the selection follows the moved row.
        /// </summary>
        private void MoveRow(int currRow, int newRow)
        {
            T tmp = _layers[currRow];

            _layers[currRow] = _layers[newRow];
            _layers[newRow] = tmp;

            LoadLayer(_layers);
        }
        private void GridSetting()
        {
            sfLayer.Columns.Clear();
            sfLayer.Columns.Add(new Syncfusion.WinForms.DataGrid.GridTextColumn { MappingName = Hdr.Symbol });
            sfLayer.Columns.Add(new Syncfusion.WinForms.DataGrid.GridTextColumn { MappingName = Hdr.Description });
            sfLayer.Columns.Add(new Syncfusion.WinForms.DataGrid.GridCheckBoxColumn { MappingName = Hdr.IsVisible, HeaderText = Hdr.Visible });
        }

    }
}
