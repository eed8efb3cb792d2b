/*
 * Base for report view models whose columns can be hidden. HiddenColumns combines the headers
 * whose check box is cleared with the group columns, while HideGroupColumns is true; by default it
 * is true and GroupColumns is empty. A column chooser dialog works on the header entries. On
 * confirmation a change of ShowHideMonitor is raised; that property always returns null and serves
 * only as a change signal. Export hooks are empty virtual methods for deriving classes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.Controls;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Tabs.Print;
using DALSARIO.Library.Mvvm.Commands;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.VM.Tabs.ExcelReports
{
    public abstract class ExcelBasedVM : ObservableObject,IPrintableExportable,IShowHideHeaderColumnReport,IGroupedDataReport, ILoggerElement
    {
        /// <summary>
        /// Any deriving classes need to setup a proper header VM
        /// </summary>
        public IHeaderVM ColumnHeaders { get; }

        public ICommand ShowHideColumnCommand
        {
            // Each read creates a new command object.
            get => new SimpleCommand(ShowHideDialog);
        }

        public virtual IEnumerable<string> GroupColumns
        {
            get
            {
                yield break;
            }
        }

        public IEnumerable<string> HiddenColumns
        {
            get
            {
                // Yields the key of every header whose entry is not checked.
                foreach (var item in ColumnHeaders.Headers)
                    if (!item.Value.IsChecked)
                        yield return item.Key;

                // Group columns are appended after the unchecked headers, so a name can appear
                // twice if it is both.
                if (HideGroupColumns)
                    foreach(var item in GroupColumns)
                        yield return item;
            }
        }

        public virtual bool HideGroupColumns
        {
            get => true;
        }

        private void ShowHideDialog()
        {
            // The chooser gets the header entries themselves, not copies of their names.
            var vm = new ColumnChooserVM(from head in ColumnHeaders.Headers select head.Value);
            var ans = DiagSrv.ShowDialog(vm);
            // A cancelled or closed dialog (false or null) raises nothing.
            if (ans != true) return;

            RaisePropertyChanged(nameof(ShowHideMonitor));
        }

        public virtual void BeforeExporting(object args) { }
        public virtual void AfterExporting(object args) { }

        public object ShowHideMonitor
        {
            get => null;
        }


        public IDialogService DiagSrv { get; }

        public LoggerHelpers LoggerProps { get; }

        public IPrinter Printer { get => Get<IPrinter>(); set => Set(value); }

        public IExporter Exporter { get => Get<IExporter>(); set => Set(value); }

        public virtual bool SetExportUnitFromExportFormat => true;

        public ExcelBasedVM(IDialogService diagSrv, IHeaderVM columnHeaders,LoggerHelpers axProp)
        {
            LoggerProps = axProp;
            DiagSrv = diagSrv;
            ColumnHeaders = columnHeaders;
        }
    }
}
