/*
 * Exports the first SfChart found under ssrControl once the window's content has rendered, so the
 * chart is laid out and has a size when it is saved. The window then closes itself with
 * DialogResult true, and FileName must be set before it is shown.
 */
using System;
using System.Windows;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using Syncfusion.UI.Xaml.Charts;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    /// <summary>
    /// Interaction logic for SfChartExportingDialog.xaml
    /// </summary>
    public partial class SfChartExportingDialog
    {
        public string FileName { get; set; }
        public SfChartExportingDialog()
        {
            InitializeComponent();
            ContentRendered += FinishedRendered;
        }

        private void FinishedRendered(object sender, EventArgs e)
        {
            SfChart sfChart = ssrControl.FindFirstChildElement<SfChart>();
            SfChartExportHelper.Export(sfChart, FileName);

            DialogResult = true;

            Close();
        }
    }
}
