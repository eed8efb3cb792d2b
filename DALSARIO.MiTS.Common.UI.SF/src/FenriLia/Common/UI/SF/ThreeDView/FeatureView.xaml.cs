/*
 * Configures a Syncfusion grid of features on demand. Below the two header rows, column 0 becomes
 * a centered checkbox, enabled only when that row's feature is available, and column 2 becomes a
 * color cell.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DALSARIO.MiTS.Common.VM.ThreeDView;
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    public partial class FeatureView : UserControl
    {
        public FeatureView()
        {
            InitializeComponent();
            
            FeaturesGridControl.Model.QueryCellInfo += OnQueryFeatures;
        }

        private void OnQueryFeatures(object sender, GridQueryCellInfoEventArgs e)
        {
            OnQueryCellInfo(sender, e);
            
            if (e.Cell.RowIndex > 1 && e.Cell.ColumnIndex == 0)
            {
                // Grid rows 0 and 1 are headers, so row 2 maps to the first FeatureVM in
                // ItemsSource.
                e.Style.Enabled = ((IEnumerable<FeatureVM>)FeaturesGridControl.ItemsSource).ElementAt(e.Cell.RowIndex - 2).IsAvailable;
            }
        }

        private void OnQueryCellInfo(object sender, GridQueryCellInfoEventArgs e)
        {
            if (e.Cell.RowIndex > 1 && e.Cell.ColumnIndex == 0)
            {
                e.Style.CellType = "CheckBox";
                e.Style.HorizontalAlignment = HorizontalAlignment.Center;
            }

            if (e.Cell.RowIndex > 1 && e.Cell.ColumnIndex == 2)
            {
                e.Style.CellType = "Color";
            }
        }
    }
}
