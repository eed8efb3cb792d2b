/*
 * Sizes the pipes of a project group by group: each node–pipe group gets its own design object
 * holding flow computations (optional average flow, peak flow, and fire flow when the group has a
 * hydrant). Design tries the candidate diameters in ascending order, sets every pipe marked
 * Iterate to the current diameter, recomputes all flow cases and records a residual-pressure and a
 * fixed-head check per case. The status and check properties then read the results of the last
 * diameter tried, and AnalysisCall can also run a critical-node analysis over the whole project.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.LoopWin.Data;
using DALSARIO.LoopWin.Data.Grouping;

namespace DALSARIO.LoopWin.Engine {
    /// <summary>
    /// Per-key flow settings; the peak, fire and hydrant values are split into separate
    /// dictionaries with the same keys when the computations are built.
    /// </summary>
    public struct FlowInfo {
        public double PeakFlowFactor { get; }
        public double FireFlowFactor { get; }
        public double HydrantFlow { get; }
        public FlowInfo( double peakFlowFactor, double fireFlowFactor, double hydrantFlow ) {
            PeakFlowFactor = peakFlowFactor;
            FireFlowFactor = fireFlowFactor;
            HydrantFlow = hydrantFlow;
        }
    }
    
    public class PipeSizeDesign {
        private PeakFlowComputation PeakFlow { get; }
        private FireFlowComputation FireFlow { get; }
        private AverageFlowComputation AverageFlow { get; }

        private PipeFlowConstraint PipeConstraint { get; }
        private List<double> DiameterList { get; }
        private List<PipeProperty> Pipes { get; }
        private IEnumerable<LoopBranchComputation> Computations { get; }

        private PipeSizeDesign( List<LoopBranchComputation> computations, List<PipeProperty> pipes, PipeFlowConstraint pipeFlowConstraint,
            List<double> diameterList ) {
            Computations = computations;
            Pipes = pipes;
            PipeConstraint = pipeFlowConstraint;
            DiameterList = diameterList;
            InvididualDesignResult = new Dictionary<LoopBranchComputation, Dictionary<PipeVerification, bool>>();
        }

        /// <summary>
        /// Maps each flow computation to its two check outcomes for the most recently tried
        /// diameter; it is replaced, not merged, on each design step and is empty until Design
        /// runs.
        /// </summary>
        public Dictionary<LoopBranchComputation, Dictionary<PipeVerification, bool>> InvididualDesignResult { get; private set; }
        public bool IsResiduePressureOK => ResiduePressureCheck( InvididualDesignResult );

        public bool IsFixHeadOK {
            get {
                PipeVerification task = PipeVerification.FixHead;
                return IsAllOK( InvididualDesignResult, task );
            }
        }

        /// <summary>
        /// Reports the first non-success status in computation order (average, peak, fire),
        /// otherwise FailDesign if any recorded check is false, otherwise Success; with no recorded
        /// results the check part passes.
        /// </summary>
        public PipeDesignEnum DesignStatus {
            get {
                foreach( LoopBranchComputation computation in Computations ) {
                    if( ( PipeDesignEnum )computation.Status != PipeDesignEnum.Success ) {
                        return ( PipeDesignEnum )computation.Status;
                    }
                }

                if( !InvididualDesignResult.Values.All( result => result.All( res => res.Value == true ) ) ) {
                    return PipeDesignEnum.FailDesign;
                }

                return PipeDesignEnum.Success;
            }
        }

        private static bool ResiduePressureCheck( Dictionary<LoopBranchComputation, Dictionary<PipeVerification, bool>> resultDic ) {
            PipeVerification task = PipeVerification.ResiduePressure;
            return IsAllOK( resultDic, task );
        }

        /// <summary>
        /// True unless some computation recorded false for the given check; an empty result
        /// dictionary, or a computation without that key, counts as passing.
        /// </summary>
        private static bool IsAllOK( Dictionary<LoopBranchComputation, Dictionary<PipeVerification, bool>> resultDic,
            PipeVerification verificationTask ) {
            return !resultDic.Any( res => res.Value.Where( pipeDic => pipeDic.Key == verificationTask )
                .Any( res1 => !res1.Value ) );
        }

        public static List<PipeSizeDesign> AnalysisCall( Project proj, Dictionary<string, FlowInfo> flowInfos,
            List<double> diameterList ) {
            return AnalysisCall( proj, flowInfos, diameterList, out _ );
        }
        
        /// <summary>
        /// Builds one design per node–pipe group in the order ConstructNodePipeGroup returns them,
        /// all sharing the same constraint and sorted diameter list.
        /// </summary>
        public static List<PipeSizeDesign> AnalysisCall( Project proj, Dictionary<string, FlowInfo> flowInfos,
            List<double> diameterList, out KeyValuePair<string, double>[] lowestResiduePressure  ) {
            var analysisPara = proj.Parameter.LoopWinAnalysis;
            // With velocity checking off, the limits become negative and positive infinity, so any
            // velocity lies within them.
            double minVelocity = analysisPara.CheckVelocity ? analysisPara.LowVelocityLimit : double.NegativeInfinity;
            double maxVelocity = analysisPara.CheckVelocity ? analysisPara.LowVelocityLimit : double.PositiveInfinity;
            PipeFlowConstraint constraint = new PipeFlowConstraint( analysisPara.MaxHeadLossPerKMPeakFlow, minVelocity, maxVelocity,
                analysisPara.MaximumResidualPressure );

            // sortedDia refers to the caller's list, so Sort reorders that list in place; Design
            // depends on ascending order to settle on the smallest passing diameter.
            List<double> sortedDia = diameterList;
            sortedDia.Sort();

            List<PipeSizeDesign> designs = new List<PipeSizeDesign>();
            var groups = new ConstructNodePipeGroup( proj.Pipes.Record, proj.Nodes.Record ).ConstructGroups();
            foreach( NodePipeGroup nodePipeGroup in groups ) {
                PipeSizeDesign design = DesignSinglePipeGroup( proj.Parameter, flowInfos, nodePipeGroup, constraint, sortedDia );
                designs.Add( design );
            }

            if( analysisPara.CriticalNodeIdentification ) {
                CriticalNodeAnalysis nodeAnalysis = new CriticalNodeAnalysis( proj, flowInfos );
                nodeAnalysis.RunAnalysis();
                lowestResiduePressure = nodeAnalysis.LowestResiduePressure;
            } else {
                // Without the critical-node analysis, the out array has one default entry per
                // group, each with a null key and a zero value.
                lowestResiduePressure = new KeyValuePair<string, double>[groups.Count];
            }

            return designs;
        }

        private static PipeSizeDesign
            DesignSinglePipeGroup( Parameters.Parameter projParameter, Dictionary<string, FlowInfo> flowInfos,
                NodePipeGroup nodePipeGroup, PipeFlowConstraint flowConstraint, List<double> diameterList ) {
            PipeSizeDesign design = new PipeSizeDesign(
                generateFlows(projParameter, flowInfos, nodePipeGroup ),
                nodePipeGroup.PipeProperties, flowConstraint, diameterList );
            design.Design( projParameter );
            return design;
        }

        /// <summary>
        /// Builds the flow cases in a fixed order: average flow when enabled, then peak flow, then
        /// fire flow if the group has a hydrant. DesignStatus reports the first failing case in
        /// this order.
        /// </summary>
        private static List<LoopBranchComputation> generateFlows( Parameters.Parameter projParameter, Dictionary<string, FlowInfo> flowInfos, NodePipeGroup nodePipeGroup ) {
            LoopBranchComputation.ComputeParams para = projParameter.ToComputeParams();
            List<LoopBranchComputation> computations = new List<LoopBranchComputation>();
            if( projParameter.LoopWinAnalysis.IncludeAverageFlow ) {
                AverageFlowComputation avgComputation = new AverageFlowComputation(nodePipeGroup.PipeProperties,
                    nodePipeGroup.NodeProperties, projParameter.LoopWinAnalysis.AverageFlowFactor, para );
                computations.Add( avgComputation );
            }
            
            
            // Only the peak factor of each FlowInfo reaches this computation, keyed as in
            // flowInfos.
            PeakFlowComputation peakComputation = new PeakFlowComputation( nodePipeGroup.PipeProperties,
                nodePipeGroup.NodeProperties,
                flowInfos.ToDictionary( keyVal => keyVal.Key, keyVal => keyVal.Value.PeakFlowFactor ),
                para );
            computations.Add( peakComputation );
            
            FireFlowComputation fireComputation = GetFireFlowComputation( projParameter, flowInfos, nodePipeGroup );
            if( fireComputation != null ) {
                computations.Add( fireComputation );
            }

            return computations;
        }

        private static FireFlowComputation GetFireFlowComputation( Parameters.Parameter projParameter,
            Dictionary<string, FlowInfo> flowInfos, NodePipeGroup nodePipeGroup ) {
            // Returning null signals that no node in the group has a hydrant, so no fire-flow case
            // is added.
            if( !nodePipeGroup.NodeProperties.Where( node => node.Hydrant ).Any() ) {
                return null;
            }

            return new FireFlowComputation( nodePipeGroup.PipeProperties, nodePipeGroup.NodeProperties,
                flowInfos.ToDictionary( keyVal => keyVal.Key, keyVal => keyVal.Value.FireFlowFactor ),
                flowInfos.ToDictionary( keyVal => keyVal.Key, keyVal => keyVal.Value.HydrantFlow ),
                projParameter.ToComputeParams() );
        }

        /// <summary>
        /// Example with diameters 100, 150, 200: if all checks fail at 100 and pass at 150, the
        /// loop stops at 150 and 200 is never tried. If no diameter passes and every computation
        /// succeeds, the pipes keep 200 and the results record its failures.
        /// </summary>
        private void Design( Parameters.Parameter para ) {
            // An empty diameter list leaves the pipes unchanged and the results empty.
            for( int i = 0; i < DiameterList.Count; i++ ) {
                double dia = DiameterList[i];
                // Only pipes flagged Iterate are resized; the others keep their diameter
                // throughout.
                foreach( PipeProperty pipe in Pipes.Where( pipe => pipe.Iterate ) ) {
                    pipe.SetDiameter( dia );
                }

                List<LoopBranchComputation> updateComputations = Computations.ToList();
                foreach( LoopBranchComputation cc in updateComputations ) {
                    cc.Compute();
                }

                // DesignStatus reads this freshly assigned result, so it must be set before the
                // stop test below.
                InvididualDesignResult = SetDesignResult( updateComputations, para );
                // A computation ending without success also stops the search, leaving that status
                // to be reported by DesignStatus.
                if( updateComputations.Any( cc => ( PipeDesignEnum )cc.Status != PipeDesignEnum.Success ) || DesignStatus == PipeDesignEnum.Success ) {
                    break;
                }
            }
        }

        private Dictionary<LoopBranchComputation, Dictionary<PipeVerification, bool>>
            SetDesignResult( List<LoopBranchComputation> loopBranchComputations, Parameters.Parameter para ) {
            var result = new Dictionary<LoopBranchComputation, Dictionary<PipeVerification, bool>>();
            foreach( LoopBranchComputation computation in loopBranchComputations ) {
                Dictionary<PipeVerification, bool> pipeDesignResult = CheckPipeComputation( computation, para );
                result.Add( computation, pipeDesignResult );
            }

            return result;
        }

        /// <summary>
        /// The residual-pressure check uses the computation's own pressure calculator and minimum
        /// for the given parameters, while the maximum comes from the shared constraint.
        /// </summary>
        private Dictionary<PipeVerification, bool> CheckPipeComputation( LoopBranchComputation loopBranchComputation, Parameters.Parameter parameter ) {
            bool pressureCheck = ResiduePressureOK( loopBranchComputation.NodeResult, loopBranchComputation.ResiduePressureCalculator( parameter ), loopBranchComputation.MinResiduePressure( parameter ) );
            bool fixCheck = FixHeadOK( loopBranchComputation.NodeResult );

            return new Dictionary<PipeVerification, bool> {
                [PipeVerification.ResiduePressure] = pressureCheck,
                [PipeVerification.FixHead] = fixCheck
            };
        }

        /// <summary>
        /// False when any pipe's head loss per kilometre exceeds the constraint; equality passes.
        /// </summary>
        private bool HeardLossOK( List<PipeOutput> pipeOutputs ) {
            bool result = true;
            foreach( PipeOutput pipe in pipeOutputs ) {
                if( pipe.HeadLoss.HeadLossPerKM > PipeConstraint.MaxHeadLossPerKM ) {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Velocity is compared by magnitude, so flow direction does not matter; a value on either
        /// limit passes.
        /// </summary>
        private bool VelocityOK( List<PipeOutput> pipeOutputs ) {
            bool result = true;
            foreach( PipeOutput pipe in pipeOutputs ) {
                if( System.Math.Abs( pipe.Velocity ) < PipeConstraint.MinFlowVelocity
                    || System.Math.Abs( pipe.Velocity ) > PipeConstraint.MaxFlowVelocity ) {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Passes only when every node without a fixed head has a residual pressure within the
        /// closed range from minPressure to MaxResiduePressure; e.g. with bounds 10 and 60, a node
        /// at 60 passes and one at 9.5 fails.
        /// </summary>
        private bool ResiduePressureOK( List<NodeOutput> nodeOutputs, NodeOutput.IResiduePressureCalculator method,
            double minPressure ) {
            bool result = true;
            foreach( NodeOutput node in nodeOutputs.Where( n => !n.FixHead ) ) {
                if( node.GetResiduePressure( method ) < minPressure
                    || node.GetResiduePressure( method )
                    > PipeConstraint.MaxResiduePressure ) {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Fixed-head nodes must not have negative flow; zero passes, and the first negative flow
        /// ends the check with false.
        /// </summary>
        private bool FixHeadOK( List<NodeOutput> nodeOutputs ) {
            foreach( NodeOutput node in nodeOutputs.Where( n => n.FixHead ) ) {
                if( node.Flow < 0 ) {
                    return false;
                }
            }

            return true;
        }
    }
}
