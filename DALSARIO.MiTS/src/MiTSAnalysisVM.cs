using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.MiTS.Data;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// The Analyse button's work on the open project: its verifiers' outputs first (errors stop,
    /// warnings ask), then the project's analysis.
    /// </summary>
    public class MiTSAnalysisVM : AnalysisVMBase
    {
        public MiTSAnalysisVM(MessageBoxService svc, IDialogService diagSrv, Func<IProgress> progress) : base(svc, diagSrv, progress)
        {
        }

        protected override IAnalysisRun InitiateAnalysis(IProjectInstance prj) => new MiTSAnalysisRun((Project)prj.Data);

        protected override IEnumerable<IVerificationOutput> GetVerifications(IProjectInstance prj) => prj.Verifiers.SelectMany(v => v.Outputs);
    }

    /// <summary>
    /// 042's Analysis on a MiTS project (the water, drainage and sewerage engines), then the clash
    /// analysis of its networks, whose result the project keeps.
    /// </summary>
    public class MiTSAnalysisRun : IAnalysisRun
    {
        private readonly Project _project;
        private readonly Analysis _analysis;

        public MiTSAnalysisRun(Project project)
        {
            _project = project;
            _analysis = new Analysis(project);
        }

        /// <summary>
        /// Each module that fails its check adds its part to the text, so an empty text passes.
        /// </summary>
        public IVerificationResult Verify(CalculationContext context)
        {
            var description = _analysis.Verify();
            return new VerificationResult { IsSuccess = description.Length == 0, StatusDescription = description };
        }

        public void Analyse(CalculationContext context)
        {
            _analysis.RunAnalysis();
            context.Description = "Analysing clashes . . .";
            _project.ClashResult = ProjectClash.Run(_project);
        }
    }
}
