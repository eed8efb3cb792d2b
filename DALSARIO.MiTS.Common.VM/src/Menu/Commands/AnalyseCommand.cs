/*
 * Menu command that runs the analysis view model over the project currently held in the shared
 * project state. It is enabled only while a project is open, a rule it inherits from
 * ProjectCommand.
 */
using static DALSARIO.Library.Mvvm.ObservableObject;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Verification;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class AnalyseCommand : ProjectCommand
    {
        private readonly DockingVMContainer _tabManager;

        private readonly IAnalysisVM _analysisVM;



        public AnalyseCommand(ProjectState state, DockingVMContainer tabManager, IAnalysisVM analysisVM) : base(state)
        {
            _tabManager = tabManager;
            _analysisVM = analysisVM;
        }


        public override void Execute(object param)
        {
            _analysisVM.RunAnalysis(State.CurrentProject);
        }
    }
}
