using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Tabs.Print;
using System;
using System.Collections.ObjectModel;

namespace DALSARIO.MiTS.Common.VM.Exporting
{
    /// <summary>
    ///     interface defines a batchExportable to recieve a batch export call
    /// </summary>
    public interface IBatchExportable
    {
        /// <summary>
        /// return if the interface is available for export
        /// </summary>
        bool IsAvailable { get; }

        /// <summary>
        /// check if the interface is desired to be exported
        /// </summary>
        bool? DoExport { get; set; }

        /// <summary>
        /// number of ExportableEntity that will be exported
        /// </summary>
        int NumberToExport { get; }

        /// <summary>
        /// prepare the batch exportable for exporting as setting the ExportableEntities
        /// </summary>
        void Initialize(ExportFormats formats);

        /// <summary>
        /// name of the interface that describes it
        /// </summary>
        string Name { get; }

        /// <summary>
        /// sub items contained in the batchexportable that indicate a hierarchy
        /// </summary>
        ObservableCollection<IBatchExportable> SubItems { get; }

        /// <summary>
        /// called when exporting is begin called within a view model
        /// Each ExportableEntity's process logic will be called through this method
        /// </summary>
        /// <param name="outputFolder"></param>
        void Process(string outputFolder);

        /// <summary>
        /// event that will be raised when a viewmodel process is requesting exporting
        /// </summary>
        event EventHandler<ExportEventArgs> RequestExport;

        /// <summary>
        /// event that will be raised when a viewmodel process is starting
        /// </summary>
        event EventHandler<ExportArgs> ExportStarted;

        /// <summary>
        /// event that will be raised when a viewmodel process failed
        /// </summary>
        event EventHandler<ExportFailedArgs> ExportFailed;
    }
}
