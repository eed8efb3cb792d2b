/*
 * Runs the sewer design engine on a project and turns its output into results and feedback. The
 * constructor converts the project once into a legacy form. `CreateAnalyser` builds engine sewers
 * and parameters from that form, while the per-sewer constraints come from the live project.
 * `RunAnalysis` analyses the network and may re-analyse it with a narrower gradient search. It
 * reports one `Fail`, `Warning` or `Success` through `Feedback`, then calls `UpdateToProject`.
 * `UpdateToProject` groups the engine sewers into networks, builds a `SewerResult` for each one
 * and writes iterated values back to the project. The project stores lengths in metres and the
 * engine works in millimetres, so values are multiplied or divided by 1000 at this boundary.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.Parameters;
using DALSARIO.SewNet.Data.Compatibility;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.SewerTypes;
using DALSARIO.SewNet.SewNetEngine;
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using DALSARIO.SewNet.SewNetEngine.ForceMain;
using DALSARIO.SewNet.SewNetEngine.RevisedIteration;
using DALSARIO.Utilities.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

using Sewer = DALSARIO.SewNet.SewNetEngine.Sewer;
using ForceMainSewerType = DALSARIO.SewNet.SewNetEngine.ForceMainSewerType;

using LegacySewer = DALSARIO.SewNet.Data.Entities.Sewer;
using LegacyProject = DALSARIO.SewNet.Data.Compatibility.Project;
using LegacyData = DALSARIO.Parameters.Parameter;
using Node = DALSARIO.SewNet.Data.Compatibility.Node;

namespace DALSARIO.SewNet.Data
{
    /// <summary>
    /// Payload of the `Feedback` event: the outcome kind, plus optional text that `Analysis` fills
    /// with headers or per-sewer messages.
    /// </summary>
    public class AnalysisFeedbackArgs : EventArgs
    {
        public enum Type
        {
            Fail,
            Warning,
            Success,
        }

        public Type FeedbackType { get; }

        public string Description { get; }

        public AnalysisFeedbackArgs(Type type, string description = null)
        {
            FeedbackType = type;
            Description = description;
        }
    }

    public partial class Analysis : IAnalysis
    {
        #region Private Fields

        private readonly Project _project;
        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// The project is converted once, here. Analyser creation and force-main calculations read
        /// the converted `_legacyProject`, while constraints and written-back values go through
        /// `_project`.
        /// </summary>
        public Analysis(Project project)
        {
            _project = project;
            _legacyProject = ProjectConverter.Convert(project);
        }
        #endregion Constructors

        #region Public Events

        public event EventHandler<AnalysisFeedbackArgs> Feedback;
        #endregion Public Events

        #region Public Methods

        /// <summary>
        /// Delegates to the overload with an out flag and ignores that flag. A null or empty error
        /// text counts as success.
        /// </summary>
        public IVerificationResult Verify()
        {
            bool duplicateErrors;

            var verifyErrors = Verify(out duplicateErrors);

            if (string.IsNullOrEmpty(verifyErrors))
                return new VerificationResult
                {
                    IsSuccess = true,
                    StatusDescription = string.Empty,
                };

            return new VerificationResult
            {
                IsSuccess = false,
                StatusDescription = verifyErrors,
            };
        }

        /// <summary>
        /// Passes through the legacy inlet/outlet angle check, which maps each flagged node to a
        /// number.
        /// </summary>
        public Dictionary<Node, double> InletOutetCheck()
        {
            return _legacyProject.InletOutletAngleChecking();
        }

        /// <summary>
        /// Splits the engine sewers into branched groups with `TreeAnalysis`. `UpdateToProject`
        /// turns each group into one `NetworkResult`.
        /// </summary>
        private static IEnumerable<List<Sewer>> GetGroupedSewers(List<Sewer> sewers)
        {
            var analysis = new TreeAnalysis<ManHole, Sewer>(sewers);

            return analysis.GetGroupedBranched();
        }

        /// <summary>
        /// The first pass allows every gradient. A fresh analyser is used for the second pass,
        /// because the first analyser's sewers already carry analysis states.
        /// </summary>
        public Result RunAnalysis()
        {
            var analyser = CreateAnalyser();
            List<ISet<ISewer>> engineResult = null;
            try
            {
                engineResult = analyser.Analyse(SewerAnalyser.GradientInclusion.All);

                // `SelectMany` flattens the per-set results into a lazy query of states, so `Any`
                // re-enumerates it each time.
                var allErrorStates = engineResult.SelectMany(r => r, (r, a) => a.AnalysisState).OfType<ErrorState>();

                if (allErrorStates.Any())
                {
                    // A re-run happens only when there is a gradient error and at least one sewer
                    // has a fixed start or end invert level.
                    if (allErrorStates.Any(e => e.Errors.Contains(ErrorItem.Gradient)))
                    {
                        // if any invert level is fixed, analyse again with a constant gradient
                        if (analyser.Sewers.Any(s => !s.StartNodeIL.Iterate || !s.EndNodeIL.Iterate))
                        {
                            analyser = CreateAnalyser();
                            engineResult = analyser.Analyse(SewerAnalyser.GradientInclusion.GentlestOnly);
                        }
                    }
                }
            }
            catch (SewerAnalysisException ex)
            {
                // If nothing has been assigned yet, a `Fail` is raised and an empty `Result` is
                // returned. Otherwise the exception is dropped and the method carries on with the
                // last assigned `engineResult`.
                if (engineResult == null)
                {
                    Feedback?.Invoke(this, new AnalysisFeedbackArgs(AnalysisFeedbackArgs.Type.Fail,
                        "Analysis Failed!" + Environment.NewLine + ex.Message));
                    return new Result();
                }
            }

            // Errors take priority over warnings, and `Success` is raised only when no sewer has
            // either state. In every branch exactly one `Feedback` event is raised.
            var failed = analyser.Sewers.Where(s => s.AnalysisState is ErrorState);
            if (failed.Any())
            {
                HandleFailures(failed);
            }
            else
            {
                var warnings = analyser.Sewers.Where(s => s.AnalysisState is WarningState);
                if (warnings.Any())
                {
                    HandleWarnings(warnings);
                }
                else
                {
                    Feedback?.Invoke(this, new AnalysisFeedbackArgs(AnalysisFeedbackArgs.Type.Success, "Analysis Successful!"));
                }
            }

            //convert sewers to entities
            var swEngines = engineResult.SelectMany(sw => sw).Cast<Sewer>().ToList();
            var nodeConnection = NodeAnalysis<ManHole, Sewer>.ComputeConnection(swEngines);

            // notify project that analysis is done
            return UpdateToProject(swEngines, nodeConnection);
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Everything runs inside `BatchUpdate` on the network monitor. Sewers are walked in group
        /// order, and the end invert level of each sewer is compared with the start level of the
        /// following one.
        /// </summary>
        private Result UpdateToProject(List<Sewer> swEngines, Dictionary<ManHole, List<Sewer>> nodeConnection)
        {
            var result = new Result();
            _project.NetworkMonitor.BatchUpdate(() =>
            {
                var nodeResPress = new Dictionary<ManHole, double>();
                foreach (var group in GetGroupedSewers(swEngines))
                {
                    var networkResult = new NetworkResult();
                    NodeBranchCompute.Data.InvertLevelIterateConfig prevInvEng = null;

                    var groupSewers = group.Cast<Sewer>().ToList();
                    for (var c = 0; c < groupSewers.Count; c++)
                    {
                        var sewer = groupSewers[c];
                        // Despite its name, `prevSewer` is the next sewer in the group. It is null
                        // for the last sewer, which then gets a `(false, 0)` drop tuple.
                        var prevSewer = c < groupSewers.Count - 1 ? groupSewers[c + 1] : null;

                        // get inverse level discountinued
                        var invTuple = NodeILEnd<ManHole, Sewer>.GotDrop(prevInvEng, sewer.StartNodeIL);
                        var nextInvTuple = prevSewer is null ? new Tuple<bool, double>(false, 0) : NodeILEnd<ManHole, Sewer>.GotDrop(sewer.EndNodeIL, prevSewer.StartNodeIL);

                        // `Single` throws unless exactly one project sewer has this mark.
                        var sewerRes = new SewerResult(sewer,
                            _project.Sewers.Single(s => s.Mark == sewer.Mark),
                            invTuple.Item2, nextInvTuple.Item2);

                        // Carried over so the next sewer can check for an invert drop at the
                        // shared node.
                        prevInvEng = sewer.EndNodeIL;

                        // Each node keeps the highest remaining pressure of the analysed force
                        // mains that end at it. For example, mains ending at one node with 3.2 and
                        // 5.1 record 5.1.
                        if (sewer.SewerType is ForceMainSewerType && !(sewer.AnalysisState is Unanalyzed))
                        {
                            CalculateForceMainResults(sewer, sewerRes);

                            if (nodeResPress.ContainsKey(sewer.EndNode))
                            {
                                nodeResPress[sewer.EndNode] = Math.Max(nodeResPress[sewer.EndNode], sewerRes.RemainingPressure);
                            }
                            else
                            {
                                nodeResPress[sewer.EndNode] = sewerRes.RemainingPressure;
                            }
                        }

                        UpdateIteratedValues(sewer);

                        networkResult.Sewers.Add(sewerRes);
                    }

                    result.Networks.Add(networkResult);
                }

                // the pipes which are not computed yet will get the value of their next node remaining pressure
                foreach (var res in result.Networks.SelectMany(n => n.Sewers))
                {
                    if (double.IsNaN(res.RemainingPressure) && nodeResPress.ContainsKey(res.Sewer.StartNode))
                        res.RemainingPressure = nodeResPress[res.Sewer.StartNode];
                }
            });

            return result;
        }

        /// <summary>
        /// Writes back only the values whose iterate flag is set. The diameter lookup throws unless
        /// exactly one diameter of the pipe type has an inner size equal to the engine's millimetre
        /// value. The gradient is inverted, so 0.005 becomes 200. Invert levels go from mm to m, so
        /// 98500 becomes 98.5.
        /// </summary>
        private void UpdateIteratedValues(Sewer sewer)
        {
            var sw = _project.Sewers.Single(s => s.Mark == sewer.Mark);

            if (sw.IterateDimension)
                sw.Diameter = sw.PipeType.Diameters.Single(d => d.InnerDiameter == sewer.DiameterInMM);

            if (sw.IterateGradient)
                sw.InverseGradient = 1 / sewer.GradientReal;

            if (sw.IterateStartIL)
                sw.StartInvertLevel = sewer.StartNodeIL.InvertLevel / 1000;

            if (sw.IterateEndIL)
                sw.EndInvertLevel = sewer.EndNodeIL.InvertLevel / 1000;
        }

        /// <summary>
        /// The pipe definition must match the sewer's pipe type exactly once in the legacy pipe
        /// list.
        /// </summary>
        private void CalculateForceMainResults(Sewer sewer, SewerResult sewerRes)
        {
            var fmEng = (ForceMainSewerType)sewer.SewerType;
            var fmPipe = _legacyProject.Parameter.SewNetPipeTypes.PipesList.Single(p => p.Type == sewer.PipeType);
            var calculator = new ForceMainCalculator(sewer, fmEng.Properties, _legacyProject.Parameter.SewNetDesign, fmPipe);

            // Pumping Cycle must not be calculated if there is no storage well      
            sewerRes.PumpingCycle = !fmEng.Properties.UseStorageWell ? double.NaN :
                calculator.PumpingCyclePerHour().HasValue ? calculator.PumpingCyclePerHour().Value : 0;

            // retention time is derived from the pumping cycle
            sewerRes.RetentionTime = !fmEng.Properties.UseStorageWell ? double.NaN :
                1 / sewerRes.PumpingCycle * 60;

            sewerRes.RemainingPressure = calculator.RemainingPressureHead(sewer.Gradient);

            sewerRes.MaxPressure = calculator.ForceMainPipePressure();

            sewerRes.PressureWaveVelocity = calculator.PressureWaveVelocity();

            sewerRes.SurgePressure = calculator.SurgePressure();

            sewerRes.HeadLoss = calculator.HeadLoss();

            sewerRes.RemainingPressureBeforeValve = calculator.PressureHead(sewer.Gradient);
        }

        /// <summary>
        /// Builds one line per warning item in the form `[mark] : description`, and raises a single
        /// `Warning` with all of them.
        /// </summary>
        private void HandleWarnings(IEnumerable<ISewer> warnings)
        {
            var detail = new StringBuilder();
            foreach (var wrn in warnings)
            {
                foreach (WarningItem wrnItem in ((WarningState)wrn.AnalysisState).Warnings)
                {
                    detail.Append("[");
                    detail.Append(wrn.Mark);
                    detail.Append("] : ");
                    detail.AppendLine(wrnItem.Description());
                }
            }

            Feedback?.Invoke(this, new AnalysisFeedbackArgs(AnalysisFeedbackArgs.Type.Warning,
            detail.ToString()));
        }

        /// <summary>
        /// Uses the same per-item format as warnings, under an "Analysis Failed!" header, in one
        /// `Fail` event.
        /// </summary>
        private void HandleFailures(IEnumerable<ISewer> failed)
        {
            var detail = new StringBuilder();
            detail.AppendLine("Analysis Failed!");
            foreach (var fl in failed)
            {
                foreach (ErrorItem errItem in ((ErrorState)fl.AnalysisState).Errors)
                {
                    detail.Append("[");
                    detail.Append(fl.Mark);
                    detail.Append("] : ");
                    detail.AppendLine(errItem.Description());
                }
            }

            Feedback?.Invoke(this, new AnalysisFeedbackArgs(AnalysisFeedbackArgs.Type.Fail,
                detail.ToString()));
        }

        /// <summary>
        /// Each call builds a new analyser over freshly obtained engine sewers, with the
        /// constraints and validator taken from the legacy parameters.
        /// </summary>
        private SewerAnalyser CreateAnalyser()
        {
            var para = _legacyProject.Parameter;

            // get sewers
            var sewers = _legacyProject.GetEngineSewers().Cast<ISewer>().ToList();
            var analyzer = new SewerAnalyser(sewers)
            {
                Constraint = CreateDesignConstraint(para),
                Validator = new SewerValidator(para.SewNetDesign, para.SewNetPipeTypes)
            };

            return analyzer;
        }

        /// <summary>
        /// Builds one constraint per project sewer, keyed by mark, so `Add` throws on a duplicate
        /// mark. Global sewers take the design parameters and others take their own constraint.
        /// `H2` and the per-pipe-type inner-diameter lists are global in both branches. Inverse
        /// gradients become gradients (200 gives 0.005), and depths go from m to mm (1.2 gives
        /// 1200).
        /// </summary>
        private Dictionary<string, SewerDesignConstraint> CreateDesignConstraint(LegacyData para)
        {
            var result = new Dictionary<string, SewerDesignConstraint>();
            foreach (var sewer in _project.Sewers)
            {
                if (sewer.ConstraintType == Networks.Data.ConstraintType.UseGlobal)
                {
                    var constraint = new SewerDesignConstraint
                    {
                        // projects are now stored in m the legacy uses mm so we have to multiply here !!
                        MaxDepth = para.SewNetDesign.MaxDepth * 1000,
                        MinDepth = para.SewNetDesign.MinDepth * 1000,
                        MaxSewerDepth = para.SewNetDesign.MaxSewerDepth * 1000,
                        MinSewerDepth = para.SewNetDesign.MinSewerDepth * 1000,
                        MinGradientValue = 1 / para.SewNetDesign.MinInverseGradient,
                        MaxGradientValue = 1 / para.SewNetDesign.MaxInverseGradient,
                        MinVelocity = para.SewNetDesign.MinVelocity,
                        MaxVelocity = para.SewNetDesign.MaxVelocity,
                        MinCoverValue = para.SewNetDesign.MinCover * 1000,
                        H2 = para.SewNetDesign.ForceMain.MinEndIncrement,
                    };

                    constraint.Diameters = para.SewNetPipeTypes.PipesList.ToDictionary(p => p.Type, p => p.Diameters.Select(d => d.InnerPipeDiameter).ToList());
                    result.Add(sewer.Mark, constraint);
                }
                else
                {
                    var constraint = new SewerDesignConstraint
                    {
                        // projects are now stored in m the legacy uses mm so we have to multiply here !!
                        MaxDepth = sewer.Constraint.MaxMHDepth * 1000,
                        MinDepth = sewer.Constraint.MinCover * 1000,
                        MaxSewerDepth = sewer.Constraint.MaxSewerDepth * 1000,
                        MinSewerDepth = sewer.Constraint.MinSewerDepth * 1000,
                        MinGradientValue = 1 / sewer.Constraint.MinInverseGradient,
                        MaxGradientValue = 1 / sewer.Constraint.MaxInverseGradient,
                        MinVelocity = sewer.Constraint.MinVelocity,
                        MaxVelocity = sewer.Constraint.MaxVelocity,
                        MinCoverValue = sewer.Constraint.MinCover * 1000,
                        H2 = para.SewNetDesign.ForceMain.MinEndIncrement,
                    };

                    constraint.Diameters = para.SewNetPipeTypes.PipesList.ToDictionary(p => p.Type, p => p.Diameters.Select(d => d.InnerPipeDiameter).ToList());
                    result.Add(sewer.Mark, constraint);
                }

            }

            return result;
        }
        #endregion Private Methods
    }
}
