/*
 * Runs the LoopWin, drainage and sewer analysis engines over one project and merges their feedback
 * into one event. The constructor builds one engine per module from the project's sub-models and
 * subscribes to each engine's Feedback event; each handler stores that engine's latest args in one
 * shared AnalysisFeedbackArgs. Verify and RunAnalysis only touch a module whose pipe, drain or
 * sewer collection is non-empty. RunAnalysis writes each engine's result back to the project while
 * IsResultUpdating is set, then raises Feedback with the shared args.
 */
using System;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.PondCAD.Project;

namespace DALSARIO.MiTS.Data
{
    public class Analysis
    {
        #region Fields

        private readonly Project _project;

        #region Engines

        private readonly LoopWin.Data.Analysis _lwAnalysis;
        private readonly DraNet.Data.Analysis _drAnalysis;
        private readonly SewNet.Data.Analysis _swAnalysis;

        #endregion

        /// <summary>
        /// One instance is reused for every run. Each engine handler overwrites only its own slot,
        /// so args stored in an earlier run stay in place until that engine reports again.
        /// </summary>
        private readonly AnalysisFeedbackArgs feedbackArgs;
        #endregion

        public event EventHandler<AnalysisFeedbackArgs> Feedback;

        public Analysis(Project project)
        {
            _project = project;

            _lwAnalysis = new LoopWin.Data.Analysis(_project.LoopWin);
            _lwAnalysis.Feedback += lwFeedback;

            _drAnalysis = new DraNet.Data.Analysis(_project.Drainage);
            _drAnalysis.Feedback += drFeedback;

            _swAnalysis = new SewNet.Data.Analysis(_project.SewNet);
            _swAnalysis.Feedback += swFeedback;

            feedbackArgs = new AnalysisFeedbackArgs();
        }

        #region feedback

        private void swFeedback(object sender, SewNet.Data.AnalysisFeedbackArgs e)
        {
            feedbackArgs.SwAnalysisArgs = e;
        }

        private void drFeedback(object sender, DraNet.Data.AnalysisFeedbackArgs e)
        {
            feedbackArgs.DrAnalysisArgs = e;
        }

        private void lwFeedback(object sender, LoopWin.Data.AnalysisFeedbackArgs e)
        {
            feedbackArgs.LwAnalysisArgs = e;
        }

        #endregion

        /// <summary>
        /// Returns an empty string when the engine's Verify succeeds. Otherwise it returns a markup
        /// heading with the module name, then the status description, each ending in a newline, so
        /// the public Verify can simply concatenate the results of all modules.
        /// </summary>
        private string Verify(IAnalysis analysis, string moduleName)
        {
            var panelDescription = string.Empty;
            var result = analysis.Verify();
            if (!result.IsSuccess)
            {
                panelDescription += $"<Underline><Bold>{moduleName} Result:</Bold></Underline>{Environment.NewLine}";
                panelDescription += result.StatusDescription + Environment.NewLine;
            }

            return panelDescription;
        }

        public string Verify()
        {
            var description = string.Empty;

            if (_project.LoopWin.Pipes.Count != 0)
                description += Verify(_lwAnalysis, "LoopWin");

            if (_project.Drainage.Drains.Count != 0)
                description += Verify(_drAnalysis, "Drainage");

            if (_project.SewNet.Sewers.Count != 0)
                description += Verify(_swAnalysis, "Sewerage");

            return description;
        }

        public void RunAnalysis()
        {
            // IsResultUpdating is set here and cleared after the third result below is assigned,
            // so it brackets all three result assignments.
            _project.IsResultUpdating = true;

            // Run loopwin
            if (_project.LoopWin.Pipes.Count != 0)
                _project.LoopWin.Results = _lwAnalysis.RunAnalysis();

            if (_project.Drainage.Drains.Count != 0)
                _project.Drainage.Result = _drAnalysis.RunAnalysis();

            // Run sewnet
            if (_project.SewNet.Sewers.Count != 0)
                _project.SewNet.Results = _swAnalysis.RunAnalysis();

            //Finished project updating
            _project.IsResultUpdating = false;
            // Raised after the flag is cleared, with the shared args, even when no module had
            // anything to analyse.
            Feedback?.Invoke(this, feedbackArgs);
        }
    }
}
