/*
 * Places the export button and the batch export button, in that order, in a ribbon group headed
 * 'Export'.
 */
using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Menu.Buttons;

namespace DALSARIO.MiTS.Common.VM.Menu.Groups
{
    public class ExportGroup : Group
    {
        public ExportGroup(ExportButton export, BatchExportButton batch)
        {
            Header = "Export";
            Buttons = new ObservableCollection<IRibbonItem>
            {
               export,
               batch
            };
        }
    }
}
