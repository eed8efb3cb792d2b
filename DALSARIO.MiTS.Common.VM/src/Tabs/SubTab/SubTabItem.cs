/*
 * Base for a sub-tab page that can be printed or exported. It holds a header fixed at
 * construction, an enabled flag, and settable exporter and printer. The export hooks do nothing
 * unless overridden, and the tooltip stays null unless a deriving class overrides it.
 */
using System.Windows.Controls;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.Tabs.ExcelReports;
using DALSARIO.MiTS.Common.VM.Tabs.Print;

namespace DALSARIO.MiTS.Common.VM.Tabs.SubTab
{
    public abstract class SubTabItem
        : ObservableObject, IPrintableExportable
        , ITabItemVM, ILoggerElement
    {
        protected SubTabItem(string header, LoggerHelpers logHelpers)
        {
            LoggerProps = logHelpers;
            Header = header;
            // Every tab starts enabled.
            IsEnabled = true;
            ToolTip = null;
        }

        public LoggerHelpers LoggerProps { get; }
        public virtual void AfterExporting(object args)
        {            
        }

        public virtual void BeforeExporting(object args)
        {
        }

        public bool IsEnabled { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// The private setter means the header can only change from inside this class.
        /// </summary>
        public string Header { get => Get<string>(); private set => Set(value); }

        /// <summary>
        /// A get-only auto-property, so the base can assign it only in the constructor.
        /// </summary>
        public virtual string ToolTip { get; }

        public virtual IExporter Exporter { get => Get<IExporter>();set => Set(value); }
        public virtual IPrinter Printer { get => Get<IPrinter>();set => Set(value);}

        public virtual bool SetExportUnitFromExportFormat => true;
    }
}
