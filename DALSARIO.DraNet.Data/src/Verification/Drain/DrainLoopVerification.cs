/*
 * Finds closed loops in the drain network and reports one error per loop found. The project's
 * network change event starts a background recalculation. The calculation maps nodes to numbered
 * vertices with one edge per drain, then collects cycle bases for each edge batch. When the result
 * changes, NetworkOutputs changes and OnMyPropertyChanged replaces every output with the new loop
 * list, then raises IsComputing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.GraphAlgorithm;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.NodeBranchCompute.Boost;
using DALSARIO.Utilities.DataStructures;

namespace DALSARIO.DraNet.Data.Verification.Drain
{
    public class DrainLoopVerification : VerificationBase
    {
        private readonly IEntityDisplayFactory<IEnumerable<INode>> _diplayFac;
        private IDrainProject Project { get; }
        private Calculation Calc { get; }
        public DrainLoopVerification(IDrainProject prj, IEntityDisplayFactory<IEnumerable<INode>> displayFac, BackgroundTasksManager tskManager)
        {
            Project = prj;
            RaisePropertyChanged(nameof(Project));
            Project.NetworkMonitor.NetworkChanged += OnNetworkChanged;
            _diplayFac = displayFac;
            // The calculation starts its first run as soon as it is built, so a check happens
            // without waiting for a network change.
            Calc = new Calculation(Project, tskManager);
            RaisePropertyChanged(nameof(Calc));
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            
            if (args.PropertyName == nameof(NetworkOutputs))
            {
                // Outputs are cleared first so that loops which no longer exist disappear; each
                // remaining loop adds one error showing its nodes.
                ClearOutputs();
                foreach (var nodes in NetworkOutputs)
                {
                    AddOutput(new VerificationOutput("Drain network loop not allowed",
                        VerificationOutput.Level.Error, _diplayFac.Create(nodes), 
                        "can consider remodelling the loop by picking on a point, and the split that point into two nearby points"), true);
                }

                // Raised after the outputs are rebuilt, because IsComputing depends on the same
                // availability flag.
                RaisePropertyChanged(nameof(IsComputing));
                
            }
        }

        private void OnNetworkChanged(object sender, EventArgs e)
        {
            Update();
        }

        private void Update()
        {
            Calc.UpdateValueAsync();
        }
        
        #region Observable properties

        [ObservableObject.Delegator(nameof(Calc), nameof(Calc.IsValueAvailable))]
        private IEnumerable<List<INode>> NetworkOutputs => Calc.TryGetValue(out var res) ? res : Enumerable.Empty<List<INode>>();

        public override bool IsComputing => !Calc.IsValueAvailable;
        #endregion

        
        private class Calculation : AsyncCalculation<IEnumerable<List<INode>>>
        {
            private readonly IDrainProject _project;
            
            public Calculation(IDrainProject project, BackgroundTasksManager taskManager) : base("Checking for Loop in drain", taskManager)
            {
                _project = project;
                UpdateValueAsync();
            }

            private Tuple<BiDictionary<INode, Vertex>, List<Edge>> ComputeNodeEdgeDict()
            {
                var edges = new List<Edge>();
                var nodeEdgeDict = new BiDictionary<INode, Vertex>();

                var vGlobalCount = 0;
                // Drains are copied to a list first, and each distinct node gets a vertex number
                // in order of first appearance. Example: drains A→B, B→C and C→A give A=0, B=1,
                // C=2 and three edges, which form one loop.
                foreach (var d in _project.Drains.ToList())
                {
                    Vertex vStart;
                    if (!nodeEdgeDict.TryGetByFirst(d.From, out vStart))
                    {
                        vStart = new Vertex(vGlobalCount++);
                        nodeEdgeDict.Add(d.From, vStart);
                    }
                    Vertex vEnd;
                    if (!nodeEdgeDict.TryGetByFirst(d.To, out vEnd))
                    {
                        vEnd = new Vertex(vGlobalCount++);
                        nodeEdgeDict.Add(d.To, vEnd);
                    }

                    var edge = new Edge(vStart, vEnd);
                    edges.Add(edge);                    
                }

                return new Tuple<BiDictionary<INode, Vertex>, List<Edge>>(nodeEdgeDict, edges);
            }
            
            protected override IEnumerable<List<INode>> Calculate(CalculationContext context)
            {
                var resConversion = ComputeNodeEdgeDict();
                var result = new List<List<INode>>();
                // Each batch returned by GroupEdges is turned into its own graph and searched
                // separately.
                List<List<Edge>> edgeBatches = Adaptors<Vertex, Edge>.GroupEdges(resConversion.Item2);

                foreach (var edges in edgeBatches)
                {
                    var g = new Graph(edges);
                    var cb = new CycleAlgorithm(g);
                    cb.FindAllCycleBases();

                    foreach (var cycle in cb.CycleBases)
                    {
                        // Cycle vertices are mapped back to project nodes through the reverse side
                        // of the dictionary.
                        var nodes = cycle.NodeList.Select(node => resConversion.Item1.GetBySecond(node)).ToList();
                        result.Add(nodes);
                    }
                }

                return result;
            }
        }
    }


}
