/*
 * Contract for a spreadsheet report view with a summary grid, a detail grid and a tab splitter,
 * whose header is updated from a parameter.
 */
namespace DALSARIO.EW3D.EWReport.Interface
{
    using DALSARIO.Parameters;

    using Syncfusion.Windows.Forms;
    using Syncfusion.WinForms.DataGrid;

    public interface ISpreadSheetReportView
    {
        SfDataGrid SpreadSheet_sum { get; }

        SfDataGrid SpreadSheet_det { get; }

        TabBarSplitterControl tabBarSplitterControl { get; }

        void UpdateHeader(Parameter parameter);
    }
}
