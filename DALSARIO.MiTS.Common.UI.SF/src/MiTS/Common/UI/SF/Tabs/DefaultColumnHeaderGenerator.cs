using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Tabs.ExcelReports;
using DALSARIO.MiTS.Common.VM.Tabs.Print;
using Syncfusion.UI.Xaml.Grid;
using System.Windows;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
  public class DefaultColumnHeaderGenerator : IColumnGenerationHandler
  {
    public void OnGeneratingColumn ( object sender, AutoGeneratingColumnArgs e )
    {
      // Needs sender to be a FrameworkElement whose DataContext implements
      // IShowHideHeaderColumnReport; otherwise the casts throw InvalidCastException.
      IHeaderVM columnHeaders = ( (IShowHideHeaderColumnReport)( (FrameworkElement)sender ).DataContext ).ColumnHeaders;
      // A column whose MappingName has no header entry gets an empty header instead of the
      // property name.
      e.Column.HeaderText = columnHeaders.Headers.ContainsKey( e.Column.MappingName )
        ? columnHeaders.Headers[e.Column.MappingName].Name
        : string.Empty;
    }
  }
}
