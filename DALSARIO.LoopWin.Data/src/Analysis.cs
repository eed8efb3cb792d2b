/*
 * Runs a pipe-network sizing analysis on a project and turns the engine's per-group results into
 * node, pipe and loop results with residue pressure checks. The constructor keeps the project and
 * a converted legacy form of it. RunAnalysis passes that legacy project, per-node flow factors and
 * the diameter list to PipeSizeDesign.AnalysisCall, then copies each returned peak, average and
 * fire computation into a NodePipeGroupOutput. It raises Feedback for engine failure,
 * design-status failure, pressure or fixed-head warnings and pump or valve warnings, and raises
 * Success only when none of these occur. ConvertOutputs and CreateResult map each output back to
 * the project's own pipes and nodes by mark, and PressureHelper computes and range-checks residue
 * pressure for each flow type.
 */
extern alias Engine;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALSARIO.LoopWin.Data.Compatibility;
using Engine::DALSARIO.LoopWin.Engine;
using DALSARIO.LoopWin.Data.Parameters;
using Engine::DALSARIO.LoopWin.Data;
using Engine::DALSARIO.LoopWin.Data.Pipes;
using static Engine::DALSARIO.LoopWin.Data.NodeOutput;
using Engine::DALSARIO.LoopWin.Engine.EpaNet;
using DALSARIO.MiTS.Common.Data;
using DiameterSet = DALSARIO.LoopWin.Data.Entities.DiameterSet;
using Pipe = DALSARIO.LoopWin.Data.Entities.Pipe;

namespace DALSARIO.LoopWin.Data
{
    public partial class Analysis : IAnalysis
    {
        /// <summary>
        /// Supplies the nodes, pipes and parameters; engine results are matched back to its
        /// entities by Mark.
        /// </summary>
        private readonly Project _project;

        /// <summary>
        /// Raised during RunAnalysis. One run can raise a Fail or Warning and then a
        /// PumpNValveWarning, while Success comes only when no other type was raised.
        /// </summary>
        public event EventHandler<AnalysisFeedbackArgs> Feedback;

        public Analysis(Project project)
        {
            _project = project;
            // The engine call and the warning text read this converted project, not _project, so
            // settings such as CriticalNodeIdentification come from the conversion made here.
            _legacyProject = new ProjectConverter().Convert(project);
        }

        private Dictionary<string, FlowInfo> ObtainCustomizedPeakFireFlow()
        {
            // Keys each node's peak factor, fire factor and hydrant flow by its mark; ToDictionary
            // throws if two nodes share a mark.
            return _project.Nodes.ToDictionary(keyVa => keyVa.Mark, keyvVal => new FlowInfo(keyvVal.PeakFactor, keyvVal.FireFactor, keyvVal.HydrantFlow));
        }

        /// <summary>
        /// fetch diameters from the project.
        /// </summary>
        /// <returns>null, if no diameter is iterator;
        /// Diameter values from the selected type or from the first selected pipe type</returns>
        private List<double> GetIterateDiameter()
        { 
            // The first pipe flagged for dimension iteration decides which pipe type supplies the
            // diameters.
            var firstPipe = _project.Pipes.FirstOrDefault(pipe => pipe.IterateDimension);
            if (firstPipe == null)//fetch from first Type<Project>
            {
                var firstTypes = _project.Parameters.PipeTypes.FirstOrDefault();
                if(firstTypes == null)
                    return null;
                return firstTypes.Diameters.Select(diam => diam.InnerDiameter).ToList();
            }

            // Single throws unless exactly one parameter pipe type matches the flagged pipe's
            // type.
            return _project.Parameters.PipeTypes.Single(types => types.Type == firstPipe.PipeType.Type).Diameters.Select(diam => diam.InnerDiameter).ToList();
        }

        public Results RunAnalysis()
        {
            var success = true;

            List<PipeSizeDesign> pSizeDesignList = null;
            KeyValuePair<string, double>[] pressurisedNodesPressures = null;
            
            try
            {
                var iterateDimension = GetIterateDiameter();

                // Returns one design result per group and fills the pressurised node pressures
                // through the out parameter.
                pSizeDesignList = PipeSizeDesign.AnalysisCall(_legacyProject,
                    ObtainCustomizedPeakFireFlow(),iterateDimension, out pressurisedNodesPressures);

                // Discards the node pressures unless critical node identification is enabled, so
                // Results then receives null.
                if (!_legacyProject.Parameter.LoopWinAnalysis.CriticalNodeIdentification)
                    pressurisedNodesPressures = null;
            }
            catch (EpaNetException ex)
            {
                Feedback?.Invoke(this, new AnalysisFeedbackArgs(AnalysisFeedbackArgs.Type.Fail, ex.Message));
                // Only EpaNetException is turned into feedback and a null result; any other
                // exception leaves this method.
                return null;
            }

            #region convert between legacy LpnOutput(structure) -> NewOutput(data)

            var outputs = new List<NodePipeGroupOutput>();
            foreach (var istResult in pSizeDesignList)
            {
                var output = new NodePipeGroupOutput();

                // First throws if a design result holds no peak computation, so a peak result is
                // required while average and fire are optional.
                var peak = istResult.InvididualDesignResult.Keys.OfType<PeakFlowComputation>().First();
                output.PeakOutput.NodeOutputs.Nodes = peak.NodeResult;
                output.PeakOutput.PipeOutputs.Pipes = peak.BranchResult;
                
                var average = istResult.InvididualDesignResult.Keys.OfType<AverageFlowComputation>().FirstOrDefault();//if method 5, then no average flow present
                if (average != null)
                {
                    output.AverageOutput.NodeOutputs.Nodes = average.NodeResult;
                    output.AverageOutput.PipeOutputs.Pipes = average.BranchResult;
                }
                else
                {
                    // A null average output tells ConvertOutputs to skip this group for average
                    // results.
                    output.AverageOutput = null;
                }

                var fire = istResult.InvididualDesignResult
                    .Keys.OfType<FireFlowComputation>().FirstOrDefault();//if user didn't set fire flow, it's null

                if (fire != null)
                {
                    output.FireOutput.NodeOutputs.Nodes = fire.NodeResult;
                    output.FireOutput.PipeOutputs.Pipes = fire.BranchResult;
                }
                else
                {
                    // Empty fire outputs stand in for a missing fire computation; ConvertOutputs
                    // adds fire results only for groups that have fire pipes.
                    output.FireOutput.NodeOutputs = new NodeOutputs();
                    output.FireOutput.PipeOutputs = new PipeOutputs();
                }
                // Loops are taken from the peak computation and reused for this group's average
                // and fire results.
                output.LoopList = peak.LoopList;

                outputs.Add(output);
            }
            #endregion
            
            #region command feedback

            // Any one group that fails to converge or to balance node or pipe flows marks the
            // whole run as failed, and the pressure and fixed-head warnings are then not reported.
            var fail = pSizeDesignList.Any(res => res.DesignStatus == PipeDesignEnum.LoopCantConverge ||
                                                  res.DesignStatus == PipeDesignEnum.NodeSourceNotTallied ||
                                                  res.DesignStatus == PipeDesignEnum.PipeSourceNotConserved);
            var warningHeadOut = pSizeDesignList.Any(res => !res.IsFixHeadOK);
            var warningPress = pSizeDesignList.Any(res => !res.IsResiduePressureOK);

            if (fail)
            {
                Feedback?.Invoke(this, new AnalysisFeedbackArgs(AnalysisFeedbackArgs.Type.Fail));
                success = false;
            }
            else if (warningPress || warningHeadOut)
            {
                var warningMsg = string.Empty;
                if (warningPress)
                {
                    // When both the pressure and fixed-head checks fail, the message holds the
                    // pressure limits first, followed by the fixed-head line.
                    warningMsg = ResiduePressureMsg(warningMsg);
                }
                
                if (warningHeadOut)
                {
                    warningMsg += "- Some fix head node(s) has/have water flowing in.\n";
                }
                Feedback?.Invoke(this, new AnalysisFeedbackArgs(AnalysisFeedbackArgs.Type.Warning, warningMsg));
                success = false;
            }

            var msg = new StringBuilder();
            // Pump and valve states are checked for peak and fire flow only; average pipe outputs
            // are not scanned.
            var pumpNValveMsg = PumpAndValveWarnings(outputs.SelectMany(res => res.PeakOutput.PipeOutputs.Pipes));

            if (pumpNValveMsg.Length > 0)
            {
                msg.AppendLine("Peak Flow:");
                msg.AppendLine(pumpNValveMsg.ToString());
            }

            pumpNValveMsg = PumpAndValveWarnings(outputs.SelectMany(res => res.FireOutput.PipeOutputs.Pipes));

            if (pumpNValveMsg.Length > 0)
            {
                if (msg.Length > 0)
                {
                    // A blank line separates the fire section from the peak section when both
                    // exist.
                    msg.AppendLine();
                }
                msg.AppendLine("Fire Flow:");
                msg.AppendLine(pumpNValveMsg.ToString());
            }

            if (msg.Length > 0)
            {
                Feedback?.Invoke(this, new AnalysisFeedbackArgs(AnalysisFeedbackArgs.Type.PumpNValveWarning, msg.ToString()));
                success = false;
            }
            #endregion
            
            if(success)
            {
                Feedback?.Invoke(this, new AnalysisFeedbackArgs(AnalysisFeedbackArgs.Type.Success, "Analysis Successful!"));
            }

            // Results are built even after a Fail or a warning, so callers get output alongside
            // the feedback.
            return ConvertOutputs(outputs, pressurisedNodesPressures);
        }

        private enum FlowType
        {
            Average,
            Peak,
            Fire
        }

        /// <summary>
        /// Pairs a residue pressure calculator with the flow type's minimum and the shared maximum,
        /// then marks each node result against that range.
        /// </summary>
        private class PressureHelper
        {
            private static Tuple<IResiduePressureCalculator, double> PressureCalculator(FlowType flowType, Parameters.Analysis mits2Analysis)
            {
                // Converts the project's analysis parameters into the parameter type that
                // ResiduePressureHelper reads before the method is chosen.
                var analysis = new DALSARIO.Parameters.LoopWin.Analysis();
                ParametersConverter.Convert(mits2Analysis, analysis);

                switch (flowType)
                {
                    case FlowType.Average:
                        return new Tuple<IResiduePressureCalculator, double>(
                    ResiduePressureHelper.GetAverageFlowMethod(analysis),
                    mits2Analysis.AverageFlow.MinResidualPressure);
                    
                    case FlowType.Peak:
                        return new Tuple<IResiduePressureCalculator, double>(
                    ResiduePressureHelper.GetPeakFlowMethod(analysis),
                    mits2Analysis.PeakFlow.MinResidualPressure);

                    case FlowType.Fire:
                        return new Tuple<IResiduePressureCalculator, double>(
                    ResiduePressureHelper.GetFireFlowMethod(analysis),
                    mits2Analysis.FireFlow.MinResidualPressure);
                    
                    default:
                        // Reached only for an undefined FlowType value.
                        throw new NotImplementedException();
                }
            }

            public IResiduePressureCalculator Calc { get; }
            public double Minimum { get; }
            public double Maximum { get; }

            public PressureHelper(FlowType flowType, Parameters.Analysis analysis)
            {
                (Calc, Minimum) = PressureCalculator(flowType, analysis);
                // The same maximum applies to all three flow types; only the minimum differs.
                Maximum = analysis.MaximumResidualPressure;
            }

            public void Process(IEnumerable<NodeResult> results)
            {
                foreach (var nodeResult in results)
                {
                    nodeResult.ResiduePressure = nodeResult.Output.GetResiduePressure(Calc);
                    // Both limits are inclusive: with a minimum of 10 and a maximum of 60,
                    // pressures of 10 and 60 pass while 65 fails.
                    nodeResult.IsResiduePressureOK = nodeResult.ResiduePressure >= Minimum &&
                                                     nodeResult.ResiduePressure <= Maximum;
                }
            }
        }
        
        /// <summary>
        /// Builds one NetworkResult per group and flow type, with a new PressureHelper for each so
        /// that the calculator and minimum match the flow.
        /// </summary>
        private Results ConvertOutputs(List<NodePipeGroupOutput> outputs, KeyValuePair<string, double>[] lowestResiduePressure)
        {
            #region calculators

            var averageOutputList = new List<NetworkResult>();
            var peakOutputList = new List<NetworkResult>();
            var fireOutputList = new List<NetworkResult>();
            var analysis = _project.Parameters.Analysis;

            foreach (var output in outputs)
            {
                if(output.AverageOutput!=null)
                    averageOutputList.Add(CreateResult(output.AverageOutput, output.LoopList, new PressureHelper(FlowType.Average, analysis)));
                
                peakOutputList.Add(CreateResult(output.PeakOutput, output.LoopList, new PressureHelper(FlowType.Peak, analysis)));

                // Fire results are added only for groups whose fire output holds at least one
                // pipe.
                if(output.FireOutput?.PipeOutputs.Pipes.Any()==true)
                    fireOutputList.Add(CreateResult(output.FireOutput, output.LoopList, new PressureHelper(FlowType.Fire, analysis)));
            }
            #endregion calculators

            // Average results are null when no group had an average computation; peak and fire
            // results are always created, fire possibly from an empty list.
            return new Results(
                averageOutputList.Any()? new AnalysisResult(averageOutputList) : null,
                new AnalysisResult(peakOutputList),
                new AnalysisResult(fireOutputList),
                lowestResiduePressure);
        }

        private NetworkResult CreateResult(NodePipeOutput output, List<List<string>> loopList, PressureHelper pressureCalc)
        {
            #region Convert from data.LoopWin (legacy, <NodeOutput> base instead of Data)

            // Each engine pipe and node output is paired with the single project entity whose Mark
            // equals its number; Single throws on a missing or duplicate mark.
            var pipeResults = output.PipeOutputs.Pipes.Select(n => new PipeResult(_project.Pipes.Single(node => node.Mark == n.PipeNo), n)).ToArray();
            var nodeResults = output.NodeOutputs.Nodes.Select(n => new NodeResult(_project.Nodes.Single(node => node.Mark == n.NodeNo), n)).ToArray();
            
            // Each loop, given as pipe numbers, becomes an array of the matching PipeResult
            // objects from this same flow's results.
            var loops = loopList.Select(g => g.Select(i => pipeResults.Single(p => p.Output.PipeNo == i)).ToArray()).ToArray();

            #region set Residue pressure and check for results
            // Fills ResiduePressure and IsResiduePressureOK on the node results before they go
            // into the NetworkResult.
            pressureCalc.Process(nodeResults);
            #endregion
            
            #endregion
            

            return new NetworkResult(pipeResults, nodeResults, loops);
        }

        /// <summary>
        /// Collects one line per pipe whose valve or pump state needs attention, in the form
        /// [PipeNo (PipePostFix)] : message; an empty builder means there are no warnings.
        /// </summary>
        private static StringBuilder PumpAndValveWarnings(IEnumerable<PipeOutput> outputs)
        {
            var msg = new StringBuilder();

            foreach (var pipeOutput in outputs)
            {
                if (pipeOutput.AdditionalOutput is ValveOutput valveData)
                {
                    switch (valveData.Type)
                    {
                        case ValveType.NonReturn:
                            if (valveData.State == ValveState.Closed)
                            {
                                msg.AppendLine("[" + pipeOutput.PipeNo + " (" + pipeOutput.PipePostFix + ")] : Non-return valve is closed");
                            }
                            break;
                        case ValveType.PressureReducing:
                        case ValveType.PressureSustaining:
                            // Pressure reducing and sustaining valves are reported when fully
                            // closed or fully open; other states add nothing.
                            if (valveData.State == ValveState.Closed || valveData.State == ValveState.Open)
                            {
                                var state = (valveData.State == ValveState.Closed) ? "closed" : "open";
                                var type = (valveData.Type == ValveType.PressureReducing) ? "Pressure Reducing" : "Pressure Sustaining";
                                msg.AppendLine("[" + pipeOutput.PipeNo + " (" + pipeOutput.PipePostFix + ")] : " + type + " valve is " + state);
                            }
                            break;
                        case ValveType.FlowControl:
                            // An open flow control valve is reported as not reaching its target
                            // flow.
                            if (valveData.State == ValveState.Open)
                            {
                                msg.AppendLine("[" + pipeOutput.PipeNo + " (" + pipeOutput.PipePostFix + ")] : Flow through Flow Control valve is lower than its target flow.");
                            }
                            break;
                    }
                }
                else if(pipeOutput.AdditionalOutput is PumpOutput pumpData)
                {
                    if (pumpData.State == PumpState.Closed)
                    {
                        msg.AppendLine("[" + pipeOutput.PipeNo + " (" + pipeOutput.PipePostFix + ")] : Pump is closed");
                    }
                    // A working pump with MaxFlow 10 and FLOWls 12 is reported; a closed pump gets
                    // only the closed message.
                    if (pumpData.State == PumpState.Working && pipeOutput.FLOWls > pumpData.MaxFlow)
                    {
                        msg.AppendLine("[" + pipeOutput.PipeNo + " (" + pipeOutput.PipePostFix + ")] : Flow exceeds maximum operating flow of the pump.");
                    }
                }      
            }

            return msg;
        }

        /// <summary>
        /// Appends the residual pressure limits from the legacy parameters to s; the average limit
        /// appears only when average flow is included.
        /// </summary>
        private string ResiduePressureMsg(string s)
        {
            var pMsg = _legacyProject.Parameter.LoopWinAnalysis;
            s += "- Some of the residue pressure is either lower than ";
            if (pMsg.IncludeAverageFlow)
            {
                s += "\n" + pMsg.MinimumResidualPressureAverage + " for Average Flow. Or ";
            }
            
            s += "\n" + pMsg.MinimumResidualPressurePeak + " for Peak Flow.";
            s += "\n Or " + pMsg.MinimumResidualPressureFire + " for Fire Flow.";
            s += "\n\n Or higher than " +  _legacyProject.Parameter.LoopWinAnalysis.MaximumResidualPressure + " for either.\n";
            return s;
        }
    }
}
