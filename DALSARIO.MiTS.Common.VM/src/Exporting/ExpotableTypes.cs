using DALSARIO.MiTS.Common.VM.Tabs;

namespace DALSARIO.MiTS.Common.VM.Exporting
{
    /// <summary>
    /// Official Generic Interface to Handle Plan View drawings for Export
    /// </summary>
    public interface SimpleDrawingExportable
    {
        /// <summary>
        /// Each interface in this file exposes a view model typed for one export route, so callers
        /// pick the route by the interface.
        /// </summary>
        SimpleOutputDrawingVM ViewModel { get; }
    }

    /// <summary>
    /// Interface to Handle ViewModels which spreadsheets must be able to interact with.
    /// </summary>
    public interface SpreadSheetExportable
    {
        /// <summary>
        /// Typed as ILoggerElement, so any view model with logger properties fits here.
        /// </summary>
        ILoggerElement ViewModel { get; }
    }

    /// <summary>
    /// Interface to Handle Grid formatted Exports
    /// </summary>
    public interface DataGridExportable
    {
        IExportable ViewModel { get; }
    }

    /// <summary>
    /// Interface to Handle IViewModels which contain Word Report
    /// </summary>
    public interface WordReportExportable
    {
        ITextualReportVM ViewModel { get; }
    }
}
