/*
 * Defines an exception that carries a project version and an application version, and a command
 * that exports model entities to a BIM file. BIMSave first opens a dialog listing the exportable
 * entities. It then asks for a target file in a save dialog whose filter comes from the known BIM
 * extensions. It passes that path, the project name and the exporter options to IfcConverter and
 * reports the outcome in a message box. BimSaveParams bundles the dialog, file-dialog, extension
 * and message services that the command uses.
 */
using System;
using Microsoft.Win32;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.BIM;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Verification;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands
{
    /// <summary>
    /// Holds only the two versions; no message text is passed to the base exception.
    /// </summary>
    public class ProjectTooNewException : Exception
    {
        public Version ProjectVersion { get; }
        public Version AppVersion { get; }

        public ProjectTooNewException(Version projectVersion, Version appVersion)
        {
            ProjectVersion = projectVersion;
            AppVersion = appVersion;
        }
    }

    /// <summary>
    /// Exports selected model entities to a BIM file chosen by the user.
    /// </summary>
    public class BIMSave : ProjectCommand
    {
        public IfcConverter IfcConverter { get; set; }
        protected readonly BimSaveParams _params;
        private readonly IBIMExportablesProvider _exportables;
        private readonly Func<IEnumerable<BIMExportEntity>, BIMExportDialogVM> _vmFactory;


        public BIMSave(ProjectState state, IfcConverter ifcConverter, BimSaveParams param, Func<IEnumerable<BIMExportEntity>, BIMExportDialogVM> vmFactory, IBIMExportablesProvider exportables) : base(state)
        {
            IfcConverter = ifcConverter;
            _params = param;
            _vmFactory = vmFactory;
            _exportables = exportables;
        }
        /// <summary>
        /// Adds a null check for CurrentProject on top of the base requirement that a project is
        /// open.
        /// </summary>
        protected override bool CanExecuteCommand => base.CanExecuteCommand && State.CurrentProject != null;

        public override void Execute(object parameter)
        {
            DoSave();
        }

        /// <summary>
        /// Returns false when the user cancels either dialog; true once an export was attempted,
        /// even if it failed.
        /// </summary>
        public bool DoSave()
        {
            // The dialog is built from the current exportables; Export later receives
            // _exportables.Options rather than anything read from this dialog object.
            var dialog = _vmFactory(_exportables.Exportables);
            var dlgRes = _params.DialogSrv.ShowDialog(dialog);

            // A null result, as when the dialog closes without an answer, counts as cancel, and
            // nothing is exported.
            if (dlgRes == null || dlgRes.Value == false)
                return false;
            var extensions = _params.Extension.AllKnownExtensions;
            // Builds a filter whose first entry lists every extension, e.g. "All supported
            // files|*.ifc;*.ifcxml|IFC|*.ifc|...".
            var all = "All supported files|" + string.Join(";", extensions.Select(e => $"*.{e.Extension}"));
            var filter = all + "|" +
                string.Join("|", extensions.Select(e => $"{e.Description}|*.{e.Extension}"));

            // DefaultExt is the first known extension, or null when none are known.
            var saveOpt = new FileDialogOptions
            {
                Filter = filter,
                DefaultExt = extensions.Select(e => $"{e.Extension}").FirstOrDefault(),
                InitialDirectory = State.CurrentProject.Data.ProjectFolder(),
            };
            string fileName = _params.FileDialogProvider.ShowSaveFileDialog(saveOpt);
            // A null or empty name means the save dialog was cancelled.
            if (String.IsNullOrEmpty(fileName))
                return false;

            BIMExportFullResult res = IfcConverter.Export(fileName, State.CurrentProject.Data.ProjectName(), _exportables.Options);
            // Only FAILED is reported as an error; every other status shows the success message.
            if (res.EnumStatus == BIMExportedStatus.FAILED)
            {
                // Failure reasons are joined one per line; Aggregate throws on an empty, non-null
                // list.
                _params.MsgSrv.Show(res.FailureReasons?.Aggregate((str1, str2) => str1 + "\n" + str2));
            }
            else
            {
                _params.MsgSrv.Show("Export completed");
            }
            return true;
        }

        /// <summary>
        /// Groups the UI services so the command's constructor takes them as one object; all four
        /// are read-only after construction.
        /// </summary>
        public class BimSaveParams
        {
            public IFileDialogProvider FileDialogProvider { get; }
            public BIMFileExtensions Extension { get; }
            public MessageBoxService MsgSrv { get; }
            public IDialogService DialogSrv { get; }


            public BimSaveParams(MessageBoxService msgSrv, IFileDialogProvider dialogSvc, BIMFileExtensions extension, IDialogService dialogSrv)
            {
                DialogSrv = dialogSrv;
                Extension = extension;
                FileDialogProvider = dialogSvc;
                MsgSrv = msgSrv;
            }
        }
    }
}
