/*
 * Exports the docking container's active document to a file picked in a save dialog. The command
 * is enabled through the Internal observable's CanExport, which holds only while an active
 * document exposes an exporter. Running it initialises the exporter with the project's export
 * formats and names the file after the document header. It then opens the dialog in the project
 * folder and wraps the export in the document's before and after hooks.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using IFileDialog = DALSARIO.MiTS.Common.VM.Various.IFileDialogProvider;
using DALSARIO.MiTS.Common.Data.UserSettings;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class ExportCommand : ObservingConditionalCommand
    {
        /// <summary>
        /// The base gets the Internal instance and the name of its CanExport property as the
        /// command's condition, plus DoExport as the action.
        /// </summary>
        public ExportCommand(DockingVMContainer container, ProjectState state, IFileDialog fileDialog, UserSettingsManager settings)
            : base(
                new Internal(container), nameof(Internal.CanExport), () => DoExport(container,state,fileDialog,settings))
        {
        }

        public static void DoExport(DockingVMContainer container, ProjectState state, IFileDialogProvider fileDialog, UserSettingsManager settings)
        {
            IExportable exportable = container.ViewModel.ActiveDocument;
            IExporter exporter = exportable.Exporter;
            exporter.Initialize(state.CurrentProject.Data.Parameters.ExportFormats);
            exporter.SaveDialogOptions.FileName = container.ViewModel.ActiveDocument.Header;
            // Headers longer than 100 characters are cut to their first 100 and get "...", so a
            // 130-character header becomes a 103-character file name.
            int limit = 100;
            if (exporter.SaveDialogOptions.FileName.Length > limit)
            {
                var sub = exporter.SaveDialogOptions.FileName.Substring(0, Math.Min(exporter.SaveDialogOptions.FileName.Length, limit)) + "...";
                exporter.SaveDialogOptions.FileName = sub;
            }
            FileDialogOptions options = exporter.SaveDialogOptions ?? new FileDialogOptions();
            options.InitialDirectory = state.CurrentProject.Data.ProjectFolder();
            string filePath = fileDialog.ShowSaveFileDialog(options);

            // A null path means the dialog was cancelled, so nothing is exported and neither hook
            // runs.
            if (filePath != null)
            {
                // The hooks run in this order around Export, each given the same chosen path.
                exportable.BeforeExporting(filePath);
                exporter.Export(filePath);
                exportable.AfterExporting(filePath);
            }
        }

        private class Internal : ObservableObject
        {
            protected DockingVMContainer Container { get; }

            [Delegator(nameof(Container), nameof(DockingVMContainer.ViewModel), "ActiveDocument")]
            private IExportable Exportable => Container?.ViewModel?.ActiveDocument;

            /// <summary>
            /// False when there is no view model, no active document, or the document has no
            /// exporter.
            /// </summary>
            [Delegator(nameof(Exportable), nameof(VM.Tabs.IExportable.Exporter))]
            public bool CanExport => Exportable != null && Exportable.Exporter != null;

            public Internal(DockingVMContainer container)
            {
                Container = container;
                RaisePropertyChanged(nameof(Container));
            }
        }
    }
}
