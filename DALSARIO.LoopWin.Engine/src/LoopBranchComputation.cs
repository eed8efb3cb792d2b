using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.GraphAlgorithm;
using DALSARIO.LoopWin.Data;
using DALSARIO.LoopWin.Engine.BasicCal;
using DALSARIO.LoopWin.Engine.ConnectionAnalysis;
using DALSARIO.LoopWin.Engine.EpaNet;
using DALSARIO.Parameters.LoopWin;
using static DALSARIO.Parameters.LoopWin.Analysis;
using DALSARIO.Utilities.DataStructures;
using DALSARIO.Utilities.SortAlgorithms;

namespace DALSARIO.LoopWin.Engine
{
    /// <summary>
    /// Abstract base that runs a hydraulic analysis over Pipes and Nodes, then groups the network
    /// graph into loop and branch connections. Derived classes supply the residue-pressure rules
    /// and may override how nodes become junctions and which demands count as sources.
    /// </summary>
    public abstract class LoopBranchComputation
    {
        /// <summary>
        /// Solver settings fixed at construction. Compute, Status and the Hardy Cross step read
        /// their tolerances and physical constants from here.
        /// </summary>
        private readonly ComputeParams _computeParams;

        /// <summary>
        /// Immutable bundle of solver inputs. MaxUnbal feeds both the analyser and the Hardy Cross
        /// solve. FlowErrorTol is the threshold for the conservation checks in Status and for the
        /// initial loop flow split.
        /// </summary>
        public struct ComputeParams
        {
            public ComputeParams(double gravity, double density, double maxUnbal, double flowErrorTol,
                SupplyLevel supplyLevel, HeadlossFormula headlossFormula)
            {
                Gravity = gravity;
                Density = density;
                MaxUnbal = maxUnbal;
                FlowErrorTol = flowErrorTol;
                SupplyLevel = supplyLevel;
                HeadlossFormula = headlossFormula;
            }

            public double Gravity { get; }
            public double Density { get; }
            public double MaxUnbal { get; }
            public double FlowErrorTol { get; }
            public SupplyLevel SupplyLevel { get; }
            public HeadlossFormula HeadlossFormula { get; }
        }

        public abstract NodeOutput.IResiduePressureCalculator ResiduePressureCalculator(Parameters.Parameter parameter);
        public abstract double MinResiduePressure(Parameters.Parameter parameter);
        protected Dictionary<string, double> NodeFlowFactor { get; }

        /// <summary>
        /// Stores the caller's lists as they are. The result lists and LoopList start empty, and
        /// NodeMap stays unset until Compute builds it.
        /// </summary>
        protected LoopBranchComputation(List<PipeProperty> pipes, List<NodeProperty> nodes, Dictionary<string, double> nodeFlowFactor, ComputeParams computeParams)
        {
            Pipes = pipes;
            Nodes = nodes;
            BranchResult = new List<PipeOutput>();
            NodeResult = new List<NodeOutput>();
            NodeFlowFactor = nodeFlowFactor;
            _computeParams = computeParams;
            LoopList = new List<List<string>>();
        }

        public List<PipeProperty> Pipes { get; }
        public List<NodeProperty> Nodes { get; }
        /// <summary>
        /// Links each Vertex to a node mark. It is not set until Compute runs SetupNodeMap, and
        /// every vertex-to-mark lookup in this class depends on it.
        /// </summary>
        public BiDictionary<Vertex, string> NodeMap { get; internal set; }
        public List<PipeOutput> BranchResult { get; private set; }
        public List<NodeOutput> NodeResult { get; private set; }
        public List<List<string>> LoopList { get; private set; }


        /// <summary>
        /// Resolves a vertex to its node by matching the mark that NodeMap gives for it. List.Find
        /// yields the default when no node carries that mark.
        /// </summary>
        private NodeProperty GetNodeProperty(Vertex vert)
        {
            return Nodes.Find(no => no.Mark == NodeMap.GetByFirst(vert));
        }

        /// <summary>
        /// Builds one analyser pipe per PipeProperty and links it to the junction objects
        /// themselves rather than to their marks. Single throws if a pipe's end mark matches no
        /// junction or more than one. This must run before AnalysisResult, which renames junction
        /// marks to counters.
        /// </summary>
        private List<EpaNetAnalyser.Pipe> Convert(List<EpaNetAnalyser.Junction> nodeList)
        {
            var localPipes = new List<EpaNetAnalyser.Pipe>();
            foreach (PipeProperty pipeProperty in Pipes)
            {
                var pipe = new EpaNetAnalyser.Pipe(pipeProperty.Mark, nodeList.Single(node => node.Mark == pipeProperty.FromNode),
                    nodeList.Single(node => node.Mark == pipeProperty.ToNode), pipeProperty.Length, pipeProperty.Diameter, pipeProperty.PipeType,
                    pipeProperty.Category, pipeProperty.HWC, pipeProperty.ProjectRef);
                localPipes.Add(pipe);
            }

            return localPipes;
        }

        public void Compute()
        {
            // Junction and pipe copies are built first, while they still carry the original marks
            // that Convert matches on.
            List<EpaNetAnalyser.Junction> localNodes = GetNodesWithDemand();
            List<EpaNetAnalyser.Pipe> localPipes = Convert(localNodes);

            (IEnumerable<NodeOutput> nodeOutputs, IEnumerable<PipeOutput> pipeOutputs) = AnalysisResult(localNodes, localPipes);
            NodeResult = nodeOutputs.OrderBy(row => row.NodeNo, new AlphanumComparator()).ToList();
            BranchResult = pipeOutputs.OrderBy(row => row.PipeNo, new AlphanumComparator()).ToList();

            // Flips any pipe with a clearly negative flow, so results report positive flow from
            // FromNode to ToNode. This mutates the sorted PipeOutput objects in place.
            BranchResult = ChangePipeDirection(BranchResult);
            // NodeMap must exist before GenerateEdges, GetUndefinedSource and GetDefinedSources,
            // which all look up vertices by mark.
            NodeMap = SetupNodeMap(Pipes);

            List<Edge> edges = GenerateEdges();

            // Fixed-head nodes go in as the undefined sources, while nodes with nonzero demand
            // become defined sources carrying that demand.
            List<Vertex> undefinedSources = GetUndefinedSource(Nodes, NodeMap);
            var definedSources = GetDefinedSources();


            // TypeGroups splits the edge graph into connections; only its loop connections feed
            // LoopList.
            TypeGroups groupByType = new TypeGroups(edges, definedSources, undefinedSources);
            groupByType.ComputeGroup();

            List<PipeConnection> pipeConnection = groupByType.PipeConnection;
            FillLoopList(pipeConnection);
        }

        /// <summary>
        /// Renames every junction and pipe to its list position before analysis. Afterwards it
        /// rewrites node numbers, pipe numbers and pipe end nodes in the results back to the
        /// original marks. For example, junctions A, B, C go into the analyser as 0, 1, 2, and an
        /// output node "1" comes back as B. The local junction and pipe objects keep the counter
        /// marks.
        /// </summary>
        private (IEnumerable<NodeOutput>, IEnumerable<PipeOutput>) AnalysisResult(List<EpaNetAnalyser.Junction> nodeList, List<EpaNetAnalyser.Pipe> pipeList)
        {
            BiDictionary<string, string> nodeMap = MarkRedefinition(nodeList);
            BiDictionary<string, string> pipeMap = MarkRedefinition(pipeList);

            var analysisResult = new EpaNetAnalyser()
            {
                Nodes = nodeList,
                Pipes = pipeList,
                MaxUnbalance = _computeParams.MaxUnbal,
                Gravity = _computeParams.Gravity,
                Density = _computeParams.Density,
                SupplyLevel = _computeParams.SupplyLevel,
                HeadlossFormula = _computeParams.HeadlossFormula
            }.Analyse();

            foreach (NodeOutput nodeOutput in analysisResult.Nodes)
                nodeOutput.NodeNo = nodeMap.GetBySecond(nodeOutput.NodeNo);

            foreach (PipeOutput pipeOutput in analysisResult.Pipes)
            {
                pipeOutput.PipeNo = pipeMap.GetBySecond(pipeOutput.PipeNo);
                pipeOutput.FromNode = nodeMap.GetBySecond(pipeOutput.FromNode);
                pipeOutput.ToNode = nodeMap.GetBySecond(pipeOutput.ToNode);
            }

            return (analysisResult.Nodes, analysisResult.Pipes);
        }

        /// <summary>
        /// Gives each entity its zero-based position as its new mark and returns a map from
        /// original mark (first) to new mark (second). All marks are collected in a first pass and
        /// only then overwritten in a second pass, so each lookup still finds the original mark.
        /// </summary>
        private static BiDictionary<string, string> MarkRedefinition<T>(List<T> entityList)
            where T : EpaNetAnalyser.IMark
        {
            var dict = new BiDictionary<string, string>();
            var counter = 0;
            foreach (T entity in entityList)
            {
                dict.Add(entity.Mark, counter.ToString());
                counter++;
            }

            foreach (T entity in entityList)
                entity.Mark = dict.GetByFirst(entity.Mark);

            return dict;
        }

        /// <summary>
        /// Rebuilds LoopList with one entry per common cycle of each loop connection, listing the
        /// marks of every pipe on that cycle's edges. An edge shared by parallel pipes contributes
        /// all of their marks, and branch connections add nothing.
        /// </summary>
        private void FillLoopList(List<PipeConnection> pipeConnections)
        {
            LoopList = new List<List<string>>();
            foreach (var pipeConnection in pipeConnections)
            {
                if (pipeConnection is LoopConnection)
                {
                    foreach (var cycle in ((LoopConnection)pipeConnection).CycleGroup.CommonCycles)
                    {
                        var localList = cycle.EdgeList.SelectMany(GetPipeProperties)
                            .Select(p => p.Mark);
                        LoopList.Add(localList.ToList());
                    }
                }
            }
        }

        /// <summary>
        /// Both checks run on the stored results. When both fail, the pipe check runs last, so its
        /// status is the one returned. Before Compute the result lists are empty, and both checks
        /// pass provided FlowErrorTol is positive.
        /// </summary>
        public ComputedStatus Status
        {
            get
            {
                ComputedStatus retStatus = ComputedStatus.Success;
                if (!IsNodeFlowTally(NodeResult, _computeParams.FlowErrorTol))
                {
                    retStatus = ComputedStatus.NodeSourceNotTallied;
                }

                if (!IsPipeSourceConserve(BranchResult, NodeResult, _computeParams.FlowErrorTol))
                {
                    retStatus = ComputedStatus.PipeSourceNotConserved;
                }

                return retStatus;
            }
        }

        /// <summary>
        /// For every node, adds the node's own Flow to the sum of GetFlowls(node) over all pipes
        /// touching it, and requires each residual to stay strictly under tol in magnitude. A node
        /// number listed twice keeps only the last node's Flow plus its pipe sum. Example: node
        /// Flow -3 with incident contributions 1 and 2 gives a residual of 0 and passes.
        /// </summary>
        public static bool IsPipeSourceConserve(List<PipeOutput> pipeOutputs, List<NodeOutput> nodeOutputs, double tol)
        {
            var nodeFlowDict = new Dictionary<string, double>();
            foreach (NodeOutput node in nodeOutputs)
            {
                nodeFlowDict[node.NodeNo] = node.Flow;
                double diff = (pipeOutputs.Where(pipe => pipe.FromNode == node.NodeNo || pipe.ToNode == node.NodeNo)
                    .Sum(pipe => pipe.GetFlowls(node.NodeNo)));
                nodeFlowDict[node.NodeNo] += diff;
            }

            return nodeFlowDict.All(nodeS => Math.Abs(nodeS.Value) < tol);
        }

        /// <summary>
        /// Checks that all node flows in the network sum to within tol of zero; an empty list sums
        /// to zero.
        /// </summary>
        public static bool IsNodeFlowTally(List<NodeOutput> nodeOutputs, double tol) =>
            Math.Abs(nodeOutputs.Sum(node => node.Flow)) < tol;

        /// <summary>
        /// Every loop must pass the per-loop head-loss check; an empty list of loops passes.
        /// </summary>
        public static bool IsLoopConserved(List<List<PipeOutput>> pipeOutputs, double tol) =>
            pipeOutputs.All(pipeOutput => IsLoopConserved(pipeOutput, tol));

        /// <summary>
        /// Orders a loop's pipes into a walk. It starts from the first pipe and moves to its
        /// ToNode; each step then takes the first unused pipe touching the current node and moves
        /// to that pipe's far end. First throws when no unused pipe touches the current node.
        /// Because the body runs before the count test, at least two chained pipes are needed.
        /// Example: pipes 1(A→B), 2(C→A), 3(B→C) come out as 1, 3, 2.
        /// </summary>
        public static List<PipeOutput> RearrangedPipe(List<PipeOutput> pipeOutputs)
        {
            var rearrangePipeList = new List<PipeOutput>() { pipeOutputs[0] };

            var nextNode = pipeOutputs[0].ToNode;
            do
            {
                var currPipe = pipeOutputs.First(piOutput => !rearrangePipeList.Contains(piOutput) && (piOutput.FromNode == nextNode || piOutput.ToNode == nextNode));
                rearrangePipeList.Add(currPipe);
                if (currPipe.ToNode == nextNode)
                    nextNode = currPipe.FromNode;
                else
                    nextNode = currPipe.ToNode;
            }
            while (rearrangePipeList.Count != pipeOutputs.Count);
            return rearrangePipeList;
        }

        /// <summary>
        /// Walks the rearranged loop starting at the first pipe's FromNode, matching the direction
        /// RearrangedPipe used, and lets ComputeHeadLoss sign each pipe against the current node.
        /// The loop passes when |signed| / (1.85 × absolute) is under tol; for example, a signed
        /// sum of 0.2 and an absolute sum of 10 give 0.2 / 18.5 ≈ 0.011.
        /// </summary>
        private static bool IsLoopConserved(List<PipeOutput> pipeOutput, double tol)
        {
            double sumHeadLossSigned = 0d;
            double sumHeadLossAbsoluteValue = 0d;

            var newPipeOutput = RearrangedPipe(pipeOutput);

            string currNode = pipeOutput[0].FromNode;
            double currPipeHeadLossSign, currPipeHeadLossMagnitude;
            foreach (var pipe in newPipeOutput)
            {
                pipe.ComputeHeadLoss(out currPipeHeadLossSign, out currPipeHeadLossMagnitude, currNode);
                sumHeadLossSigned += currPipeHeadLossSign;
                sumHeadLossAbsoluteValue += currPipeHeadLossMagnitude;
                if (currNode == pipe.ToNode)
                    currNode = pipe.FromNode;
                else
                    currNode = pipe.ToNode;
            }

            // Handles the all-zero case first, where the ratio below would be 0/0.
            if (sumHeadLossSigned == 0 && sumHeadLossAbsoluteValue == 0)
                return true;
            else
                return Math.Abs(sumHeadLossSigned / (1.85 * sumHeadLossAbsoluteValue)) < tol;
        }

        /// <summary>
        /// Velocity at a node from the pipes leaving it: total absolute FlowInMS divided by the
        /// area of a circle whose diameter is the sum of their diameters. Example: outflows 0.01
        /// and 0.02 through diameters 0.1 and 0.1 give 0.03 / (π × 0.2² / 4) ≈ 0.955. With no
        /// leaving pipes the result is 0/0, which is NaN.
        /// </summary>
        private static double ComputeVelocity(List<PipeOutput> pipeOutput, string nodeMark)
        {
            double sumQ = 0;
            foreach (var po in pipeOutput)
            {
                if (po.FromNode == nodeMark)
                {
                    sumQ += Math.Abs(po.FlowInMS);
                }
            }
            double sumDm = pipeOutput.Where(po => po.FromNode == nodeMark).Sum(po => po.DiamaterInM);
            return sumQ / ((Math.Pow(sumDm, 2) * Math.PI) / 4);
        }

        /// <summary>
        /// Maps each given node mark to its velocity; Dictionary.Add throws on a repeated mark.
        /// </summary>
        internal static Dictionary<string, double> ComputeVelocity(List<PipeOutput> pipeOutput, List<string> nodeMarkList)
        {
            var dictLookUp = new Dictionary<string, double>();
            foreach (var node in nodeMarkList)
            {
                dictLookUp.Add(node, ComputeVelocity(pipeOutput, node));
            }
            return dictLookUp;
        }

        /// <summary>
        /// Reverses pipes whose flow is below -0.0001 by swapping their end nodes and negating the
        /// flow, so -2.5 becomes 2.5 from the former ToNode. Values between -0.0001 and 0 stay as
        /// they are. The objects are changed in place and the same list is returned.
        /// </summary>
        internal static List<PipeOutput> ChangePipeDirection(List<PipeOutput> pipeOutputs)
        {
            foreach (PipeOutput po in pipeOutputs)
            {
                if (po.FLOWls < (-0.0001))
                {
                    string tempMark = "";
                    tempMark = po.ToNode;
                    po.ToNode = po.FromNode;
                    po.FromNode = tempMark;
                    po.FLOWls *= -1;
                }
            }
            return pipeOutputs;
        }

        /// <summary>
        /// For each loop connection, solves its flows by Hardy Cross, then propagates available
        /// head over the loop's distinct edges. The walk starts from a vertex of the first of those
        /// edges that touches a node already in nodeOutputs. That node's
        /// RealAdditionalAvailableHead seeds the walk.
        /// </summary>
        private void LoopCalculation(List<PipeConnection> pipeConnections, List<NodeOutput> nodeOutputs, List<PipeOutput> pipeOutputs)
        {
            foreach (PipeConnection item in pipeConnections)
            {
                if (item is LoopConnection)
                {
                    var loopConnection = (LoopConnection)item;
                    ComputeHardyCross(loopConnection, pipeOutputs);
                    var commonEdges = loopConnection.CycleGroup.GetDistinctEdges();

                    var startVertex = GetFirstVertex(nodeOutputs, commonEdges);
                    var firstVert = nodeOutputs.Find(row => row.NodeNo == NodeMap.GetByFirst(startVertex));

                    GenNodeOutputLoopBranch(commonEdges, startVertex, firstVert.RealAdditionalAvailableHead, nodeOutputs, pipeOutputs, loopConnection);
                }
            }
        }

        /// <summary>
        /// Seeds one Loop per common cycle with the connection's initial directional flows, runs
        /// Hardy Cross with MaxUnbal, then records every solved line in pipeOutputs. A pipe shared
        /// by two cycles is written once, because FillInPipeOutput skips marks already present.
        /// Returns whatever Solve reports.
        /// </summary>
        private bool ComputeHardyCross(LoopConnection loopConnection, List<PipeOutput> pipeOutputs)
        {
            var dirEdgeSourceDict = loopConnection.ComputeInitialFlow(_computeParams.FlowErrorTol);
            var loopList = new List<Loop>();
            foreach (Cycle cycle in loopConnection.CycleGroup.CommonCycles)
            {
                List<PipeLine> pipes = SetPipeLine(cycle, dirEdgeSourceDict);
                loopList.Add(new Loop(pipes));
            }

            var hardyCross = new HardyCross(loopList);
            var secondToLastStepConverged = hardyCross.Solve(_computeParams.MaxUnbal);

            loopList.ForEach(loop
                => loop.Lines.ForEach(line
                    =>
                    FillInPipeOutput(pipeOutputs, line)
                )
            );

            return secondToLastStepConverged;
        }

        /**
         * @params edges - all edges involved in a common cycle
         * @params vertex - (start) vertex at which edges can be traversed from 
         * @params availableHeads - available heads at the vertex
         */
        private void GenNodeOutputLoopBranch(List<Edge> edges, Vertex startVertex, double availableHeads, List<NodeOutput> nodeOutputs, List<PipeOutput> pipeOutputs, LoopConnection loopConnection)
        {
            // Depth-first walk in which nodeOutputs doubles as the visited set, so a neighbour
            // that already has an output is skipped. The head at a neighbour is the current head
            // minus the signed loss of the first pipe on the edge. For example, head 40 with a
            // loss of 3 along the flow leaves 37, while walking against the flow gives 43.
            foreach (Edge edge in edges.Where(edge => edge.StartNode == startVertex || edge.EndNode == startVertex))
            {
                Vertex newVert = edge.GetNextNode(startVertex);
                NodeProperty secondHead = GetNodeProperty(newVert);

                if (!nodeOutputs.Exists(nodeoutput => nodeoutput.NodeNo == secondHead.Mark))
                {
                    PipeProperty currPipeProperty = GetPipeProperties(edge).First();
                    PipeOutput currPipeOutput = pipeOutputs.Find(po => po.PipeNo == currPipeProperty.Mark);

                    double currPipeHeadLoss = ComputeCurrPipeHeatLoss(newVert, currPipeOutput);
                    double availableHeadLeft = availableHeads - currPipeHeadLoss;

                    NodeOutput currNodeOutput = CalNodeOutput(loopConnection.SourceInPipe(newVert), secondHead, availableHeadLeft, currPipeHeadLoss);
                    nodeOutputs.Add(currNodeOutput);
                    GenNodeOutputLoopBranch(edges, newVert, currNodeOutput.RealAdditionalAvailableHead, nodeOutputs, pipeOutputs, loopConnection);
                }
            }
        }

        /// <summary>
        /// Signs the pipe's total head loss by travel direction: with positive flow it is positive
        /// when givenVertex is the pipe's ToNode and negative at its FromNode. Example: TotHeadLoss
        /// 3 with FLOWls 5 gives 3 at the ToNode and -3 at the FromNode; FLOWls -5 reverses both.
        /// Zero flow gives 0, since Math.Sign(0) is 0.
        /// </summary>
        private double ComputeCurrPipeHeatLoss(Vertex givenVertex, PipeOutput currPipeOutput)
        {
            double currPipeHeadLoss = 0;
            if (currPipeOutput.ToNode == NodeMap.GetByFirst(givenVertex))
            {
                currPipeHeadLoss = Math.Sign(currPipeOutput.FLOWls) * currPipeOutput.HeadLoss.TotHeadLoss;
            }
            else
            {
                currPipeHeadLoss = -Math.Sign(currPipeOutput.FLOWls) * currPipeOutput.HeadLoss.TotHeadLoss;
            }

            return currPipeHeadLoss;
        }

        /**
         * @return The first vertex involved in the edges
         */
        private Vertex GetFirstVertex(List<NodeOutput> nodeOutputs, List<Edge> edges)
        {
            // Edges are tried in list order, and for each edge the nodes are tried in output
            // order. The result is therefore a vertex of the earliest edge that touches any node
            // with an output; when none does, the default Vertex is returned.
            var allVertex = nodeOutputs.Select(nodeOutput => NodeMap.GetBySecond(nodeOutput.NodeNo)).ToList();
            foreach (Edge edge in edges)
            {
                foreach (Vertex vert in allVertex)
                {
                    if (edge.ContainsVertex(vert)) return vert;
                }
            }

            return default(Vertex);
        }

        /// <summary>
        /// Turns a solved Hardy Cross line into a PipeOutput, resolving the line's node indexes
        /// through NodeMap and copying the solved flow, diameter, length and constant.
        /// </summary>
        private void FillInPipeOutput(List<PipeOutput> pipeOutputs, PipeLine line)
        {

            Vertex startVertex = new Vertex(line.Nodes.Node1);
            Vertex endVertex = new Vertex(line.Nodes.Node2);

            PipeOutput innerPipe = new PipeOutput
            {
                DiameterMM = line.D,
                FLOWls = line.CorrectQ,
                FromNode = this.NodeMap.GetByFirst(startVertex),
                ToNode = this.NodeMap.GetByFirst(endVertex),
                HazenWilliamConstant = line.C,
                LengthMM = line.L,
                PipeNo = line.Mark,
                PipeType = this.Pipes.Single(pipe => pipe.Mark == line.Mark).PipeType
            };

            // The output is built before this check, so Single on Pipes still runs for a pipe that
            // is then skipped. An existing output with the same mark is kept and the solved one
            // dropped.
            if (pipeOutputs.Exists(output => output.PipeNo == line.Mark)) return;
            pipeOutputs.Add(innerPipe);
        }

        /// <summary>
        /// Builds one PipeLine per cycle edge from the first pipe matching that edge, taking its
        /// initial flow in the edge's direction from the seeded distribution. The pipe's mark is
        /// copied so FillInPipeOutput can match the result back.
        /// </summary>
        private List<PipeLine> SetPipeLine(Cycle cycle, Dictionary<DirectionEdge, double> initialSourceDistribution)
        {
            var lines = new List<PipeLine>();
            foreach (var edge in cycle.EdgeList)
            {
                var pipeProperty = GetPipeProperties(edge).First();
                double initialSource = DirectionDictExtend.GetDirectionalSource(initialSourceDistribution, edge);
                var pipeline = new PipeLine(new LineNodes(edge.StartNode.Index, edge.EndNode.Index), initialSource,
                    pipeProperty.Diameter, pipeProperty.Length, pipeProperty.HWC)
                {
                    Mark = pipeProperty.Mark
                };
                lines.Add(pipeline);
            }

            return lines;
        }

        /// <summary>
        /// Starts the branch walk at the first fixed-head node; the connection holding it must be a
        /// BranchConnection, or the cast throws. The fixed node's flow is the negated sum of
        /// internal sources at that vertex plus external sources there; for example, internal 4 and
        /// external 1 give -5. With no internal sources it is the negated whole external sum.
        /// </summary>
        private void BranchCalculation(List<PipeConnection> pipeConnections, List<NodeOutput> nodeOutputs, List<PipeOutput> pipeOutputs)
        {
            NodeProperty startNode = Nodes.Find(node => node.IsFixHead);
            Vertex firstVertex = NodeMap.GetBySecond(startNode.Mark); //The vertex mark value is the index
            BranchConnection firstPipe = (BranchConnection)pipeConnections.Find(pipe => pipe.GetVertexes().Contains(firstVertex));
            Vertex startVertex = firstPipe.GetNextVertex(firstVertex);
            NodeProperty secondNode = GetNodeProperty(startVertex);


            double totSource = 0;
            if (firstPipe.IntSources.Count != 0)
            {
                totSource = -(firstPipe.IntSources.Where(vSource => vSource.SourceValue != null && vSource.Vertex == firstVertex)
                .Sum(vSource => (double)vSource.SourceValue)
                + firstPipe.ExtSourceSum(firstVertex));
            }
            else
            {
                totSource = -firstPipe.ExtSourceSum();
            }
            NodeOutput firstNodeOutput = CalNodeOutput(totSource, startNode, startNode.NodeHead, 0);
            nodeOutputs.Add(firstNodeOutput);

            PipeProperty pipeProperty = Pipes.Find(pipe => IsSamePipe(firstPipe.Branch, pipe));

            PipeOutput firstPipeOutput = CalPipeOutput(firstPipe.SourceInPipe(firstVertex), pipeProperty, firstVertex);
            pipeOutputs.Add(firstPipeOutput);

            // The next node's head is the fixed node head less the first pipe's total loss.
            double curailableHead = startNode.NodeHead - firstPipeOutput.HeadLoss.TotHeadLoss;
            NodeOutput secondNodeOutput = CalNodeOutput(firstPipe.ExtSourceSum(), secondNode, curailableHead, firstPipeOutput.HeadLoss.TotHeadLoss);
            nodeOutputs.Add(secondNodeOutput);

            // The fixed vertex is marked visited so the recursive walk does not return to it.
            List<Vertex> alreadyVisited = new List<Vertex>() { firstVertex };
            GetNodeOutput(nodeOutputs, pipeOutputs, firstPipe, startVertex, alreadyVisited, secondNodeOutput.RealAdditionalAvailableHead);
        }

        /// <summary>
        /// Matches an edge to a pipe in either direction, so parallel pipes between the same two
        /// nodes all match one edge.
        /// </summary>
        private bool IsSamePipe(Edge edge, PipeProperty pipeProperty)
        {
            Vertex fromNode = NodeMap.GetBySecond(pipeProperty.FromNode);
            Vertex toNode = NodeMap.GetBySecond(pipeProperty.ToNode);

            if ((fromNode == edge.StartNode) && (toNode == edge.EndNode))
            {
                return true;
            }
            else if ((fromNode == edge.EndNode) && (toNode == edge.StartNode))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lazy query over Pipes. Several pipes can match one edge, and callers that take First use
        /// only one of them.
        /// </summary>
        private IEnumerable<PipeProperty> GetPipeProperties(Edge edge)
        {
            return Pipes.Where(pipe => IsSamePipe(edge, pipe));
        }

        /// <summary>
        /// Recursive walk over pipeConnection's neighbours. The skip test uses a copy of
        /// alreadyVisited taken on entry, while additions go to the shared list, so vertices marked
        /// by deeper calls do not stop siblings in this call's loop. A loop neighbour is entered
        /// only when the loop has an internal source at a vertex other than firstVertex; its far
        /// vertex gets the same head with zero loss. A branch neighbour yields one pipe output and
        /// one node output per matching pipe.
        /// </summary>
        internal void GetNodeOutput(List<NodeOutput> nodeOutputs, List<PipeOutput> pipeOutputs, PipeConnection pipeConnection, Vertex firstVertex, List<Vertex> alreadyVisited, double availableHead)
        {
            List<KeyValuePair<Vertex, PipeConnection>> nextNodeEdge = pipeConnection.NodeConnection;
            var altAlreadyVisited = new List<Vertex>(alreadyVisited);
            foreach (var nodeConnection in nextNodeEdge)
            {
                if (!altAlreadyVisited.Contains(nodeConnection.Key))
                {
                    if (nodeConnection.Value is LoopConnection)
                    {
                        LoopConnection loopConnection = (LoopConnection)nodeConnection.Value;

                        if ((loopConnection.IntSources.Count(source =>
                               source.Vertex != firstVertex)) != 0)
                        {
                            Vertex loopVertex = loopConnection.GetNextVertex(firstVertex);
                            NodeProperty loopVertexNodeProperty = GetNodeProperty(loopVertex);

                            var loopHeadAvail = availableHead;

                            NodeOutput loopNodeOutput = CalNodeOutput(nodeConnection.Value.ExtSourceSum(loopVertex), loopVertexNodeProperty, loopHeadAvail, 0);
                            nodeOutputs.Add(loopNodeOutput);
                            alreadyVisited.Add(nodeConnection.Key);

                            GetNodeOutput(nodeOutputs, pipeOutputs, nodeConnection.Value, loopVertex, alreadyVisited, loopNodeOutput.RealAdditionalAvailableHead);
                        }
                    }
                    else
                    {
                        BranchConnection branchConnection = (BranchConnection)nodeConnection.Value;

                        Vertex branchVertex = branchConnection.GetNextVertex(nodeConnection.Key);
                        NodeProperty branchVertexNodeProperty =
                            GetNodeProperty(branchVertex);

                        IEnumerable<PipeProperty> pipeProperties = this.GetPipeProperties(branchConnection.Branch);

                        foreach (var pipeProperty in pipeProperties)
                        {
                            PipeOutput currPipeOutput = CalPipeOutput(branchConnection.SourceInPipe(nodeConnection.Key), pipeProperty,
                                nodeConnection.Key);
                            pipeOutputs.Add(currPipeOutput);

                            var pipeHeadAvail =
                                availableHead - currPipeOutput.HeadLoss.TotHeadLoss;

                            NodeOutput nodeOutput = CalNodeOutput(nodeConnection.Value.ExtSourceSum(branchVertex),
                                        branchVertexNodeProperty, pipeHeadAvail, currPipeOutput.HeadLoss.TotHeadLoss);
                            nodeOutputs.Add(nodeOutput);
                            alreadyVisited.Add(nodeConnection.Key);

                            GetNodeOutput(nodeOutputs, pipeOutputs, nodeConnection.Value, branchVertex, alreadyVisited, nodeOutput.RealAdditionalAvailableHead);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies node data into an output. Flow takes totSource, Elevation takes
        /// HigherSupplyLevel, NodePostFix is "R" only for fixed-head nodes, and AdditionalHead is 0
        /// unless the node has one.
        /// </summary>
        private static NodeOutput CalNodeOutput(double totSource, NodeProperty nodeFull, double availableHeadNew,
            double headLoss) =>
            new NodeOutput
            {
                FixHead = nodeFull.IsFixHead,
                Elevation = nodeFull.HigherSupplyLevel,
                GroundLevel = nodeFull.GroundLevel,
                NodeNo = nodeFull.Mark,
                NodePostFix = nodeFull.IsFixHead ? "R" : "",
                AvailableHead = availableHeadNew,
                Flow = totSource,
                AdditionalHead = nodeFull.HasAdditionalNodeHead ? nodeFull.AdditionalNodeHead : 0,
            };

        /// <summary>
        /// FLOWls is signed against the pipe's stored direction: the flow as given when the walk
        /// enters at FromNode, negated otherwise. ZDifferenceLevel is the start ground level minus
        /// the end ground level, times 1000; for example, 12.5 and 10.0 give 2500.
        /// </summary>
        private PipeOutput CalPipeOutput(double flow, PipeProperty pipeProperty, Vertex firstVert)
        {
            var firstVertexMark = NodeMap.GetByFirst(firstVert);

            return new PipeOutput
            {
                ZDifferenceLevel = (pipeProperty.StartNode.GroundLevel - pipeProperty.EndNode.GroundLevel) * 1000,
                DiameterMM = pipeProperty.Diameter,
                FLOWls = firstVertexMark == pipeProperty.FromNode ? flow : -flow,
                FromNode = pipeProperty.FromNode,
                ToNode = pipeProperty.ToNode,
                HazenWilliamConstant = pipeProperty.HWC,
                LengthMM = pipeProperty.Length,
                PipeNo = pipeProperty.Mark,
                VelocityPostFix = "",
                PipeType = pipeProperty.PipeType,
            };
        }

        /// <summary>
        /// Returns the vertex of every fixed-head node, in node-list order.
        /// </summary>
        private static List<Vertex> GetUndefinedSource(List<NodeProperty> node, BiDictionary<Vertex, string> nodeMap)
        {
            var vertex = new List<Vertex>();
            foreach (NodeProperty nodeProperty in node)
            {
                if (nodeProperty.IsFixHead)
                {
                    Vertex undefSource = nodeMap.GetBySecond(nodeProperty.Mark);
                    vertex.Add(undefSource);
                }
            }

            return vertex;
        }

        /// <summary>
        /// Every node with nonzero demand becomes a source carrying that demand; derived classes
        /// can override the selection. This reads NodeMap, so it works only after SetupNodeMap.
        /// </summary>
        internal protected virtual List<VertexSource> GetDefinedSources()
        {
            var definedSources = new List<VertexSource>();
            foreach (NodeProperty nodeProperty in Nodes)
            {
                if (nodeProperty.WaterDemand != 0)
                {
                    Vertex undefSource = NodeMap.GetBySecond(nodeProperty.Mark);
                    definedSources.Add(new VertexSource(undefSource, nodeProperty.WaterDemand));
                }
            }

            return definedSources;
        }

        /// <summary>
        /// Builds one junction per node regardless of its demand, copying the fields the analyser
        /// reads. Derived classes can override this to change what the analyser receives.
        /// </summary>
        private protected virtual List<EpaNetAnalyser.Junction> GetNodesWithDemand()
        {
            List<EpaNetAnalyser.Junction> nodeList = new List<EpaNetAnalyser.Junction>();
            foreach (NodeProperty nodeProperty in Nodes)
            {
                var junction = new EpaNetAnalyser.Junction(
                    nodeProperty.Mark,
                    nodeProperty.GroundLevel,
                    nodeProperty.WaterDemand,
                    nodeProperty.hydrant,
                    nodeProperty.IsFixHead,
                    nodeProperty.HigherSupplyLevel,
                    nodeProperty.HasAdditionalNodeHead,
                    nodeProperty.AdditionalNodeHead,
                    nodeProperty.NodeHead);
                nodeList.Add(junction);
            }

            return nodeList;
        }

        /// <summary>
        /// Creates one edge per distinct directed pair of end vertices. A second pipe A→B adds
        /// nothing, but a pipe B→A adds a reverse edge.
        /// </summary>
        private List<Edge> GenerateEdges()
        {
            var edges = new List<Edge>();
            foreach (PipeProperty pipe in Pipes)
            {
                Vertex n1 = NodeMap.GetBySecond(pipe.FromNode);
                Vertex n2 = NodeMap.GetBySecond(pipe.ToNode);
                if (!edges.Any(e => e.StartNode == n1 && e.EndNode == n2))
                {
                    edges.Add(new Edge(n1, n2));
                }
            }

            return edges;
        }

        /// <summary>
        /// Assigns vertex indexes in order of first appearance across the pipe list, FromNode
        /// before ToNode. Example: pipes A→B, B→C, C→A give A=0, B=1, C=2. Nodes that lie on no
        /// pipe get no vertex.
        /// </summary>
        private static BiDictionary<Vertex, string> SetupNodeMap(List<PipeProperty> pipes)
        {
            var nodeMap = new BiDictionary<Vertex, string>();
            int index = 0;
            foreach (PipeProperty pipe in pipes)
            {
                if (!nodeMap.TryGetBySecond(pipe.FromNode))
                {
                    nodeMap.Add(new Vertex(index), pipe.FromNode);
                    index++;
                }

                if (!nodeMap.TryGetBySecond(pipe.ToNode))
                {
                    nodeMap.Add(new Vertex(index), pipe.ToNode);
                    index++;
                }
            }

            return nodeMap;
        }
    }
}
