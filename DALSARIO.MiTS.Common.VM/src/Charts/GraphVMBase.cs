/*
 * Common base for graph view models. It keeps a header that only subclasses can set, a logger
 * helper fixed at construction, and observable Printer and Exporter slots. BeforeExporting and
 * AfterExporting are empty hooks that subclasses may override around an export, and
 * SetExportUnitFromExportFormat defaults to true.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Tabs.Print;
using DALSARIO.Utilities.Measurements;

namespace DALSARIO.MiTS.Common.VM.Charts
{
    public abstract class GraphVMBase : ObservableObject, IGraphVM
    {
        public GraphVMBase(LoggerHelpers logHelpers)
        {
            LoggerHelpers = logHelpers;
        }

        public string Header { get; protected set; }

        public IPrinter Printer
        {
            get { return Get<IPrinter>(); }
            set { Set(value); }
        }

        public LoggerHelpers LoggerHelpers { get; }

        public virtual void AfterExporting(object args)
        {
        }

        public virtual void BeforeExporting(object args)
        {
        }

        public IExporter Exporter
        {
            get { return Get<IExporter>(); }
            set { Set(value); }
        }

        public virtual bool SetExportUnitFromExportFormat
        {
            get { return true; }
        }
    }
}
