/*
 * Shows the tracing dialog for the tracing data given at construction. Each run builds a fresh
 * dialog view model from the injected factory and passes it to the dialog service.
 */
using System;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Dialogs;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class LoadTracingCommand : ProjectCommand<IProjectInstance>
    {
        private readonly IDialogService _dlgSvc;
        private readonly Func<ITracingData, TracingDialogVM> _vmFactory;
        private readonly ITracingData _tracingData;

        public LoadTracingCommand(ProjectState state, ITracingData tracingData, IDialogService dlgSvc, Func<ITracingData, TracingDialogVM> dlgVM) : base(state)
        {
            _dlgSvc = dlgSvc;
            _vmFactory = dlgVM;
            _tracingData = tracingData;
        }

        public override void Execute(object parameter)
        {
            // A new view model per run, so no dialog state carries over between openings.
            _dlgSvc.ShowDialog(_vmFactory(_tracingData));
        }
    }
}
