/*
 * A Save As command built on SaveAsBase. It asks for the target through a SaveAsDialogVM created
 * for the project and uses the serializer passed in SaveParams.
 */
using System;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands
{
    public class SaveAs : SaveAsBase
    {
        private readonly IDialogService _dialogSvc;
        private readonly Func<IProject, SaveAsDialogVM> _diagFunc;

        public SaveAs(ProjectState state, SaveParams param, MessageBoxService msgSrv, ILogger logger) : base(state, msgSrv, logger, param.Serializer)
        {
            _dialogSvc = param.DialogSvc;
            _diagFunc = param.Dialog;
        }

        public override object ToolTip => "CTRL+Shift+S";

        /// <summary>
        /// proj.File is read after the dialog closes, so whatever path the dialog set on the
        /// project is what the base class receives with the result.
        /// </summary>
        protected override Tuple<bool?, string> ShowCustomSaveAsDialog(IProject proj)
        {
            var result = _dialogSvc.ShowDialog(_diagFunc(proj));
            return new Tuple<bool?, string>(result, proj.File);
        }

        /// <summary>
        /// Groups the dialog service, the dialog factory and the serializer so they arrive as one
        /// constructor argument.
        /// </summary>
        public class SaveParams
        {
            public readonly IDialogService DialogSvc;
            public readonly Func<IProject, SaveAsDialogVM> Dialog;
            public readonly ISerializer Serializer;

            public SaveParams(IDialogService dialogSvc, Func<IProject, SaveAsDialogVM> dialog, ISerializer serializer)
            {
                DialogSvc = dialogSvc;
                Dialog = dialog;
                Serializer = serializer;
            }

        }
    }
}
