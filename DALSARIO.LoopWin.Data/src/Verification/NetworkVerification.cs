/*
 * Checks each group of pipes that GroupEdges forms from the project, reporting an error when a
 * group has no fixed-head node or no node with water demand, and a warning when it has several
 * fixed heads. Network changes, mark verification output changes and edits to node IsFixHead,
 * IsHydrant or WaterDemand all lead to Update, which restarts the background Calculation. When a
 * new result is available, the NetworkOutputs change clears all outputs and rebuilds them, one set
 * per group. IsComputing stays true while the calculation has no value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using DALSARIO.Library.Mvvm;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.NodeBranchCompute.Boost;

namespace DALSARIO.LoopWin.Data.Verification
{
    public class NetworkVerification : VerificationBase
    {
        /// <summary>
        /// Summary of one pipe group: its distinct nodes, how many of them are fixed-head nodes,
        /// and whether any has a non-zero water demand.
        /// </summary>
        private class NetworkOutput
        {
            public IEnumerable<INode> Network { get; }
            public int FixHeadCount { get; }
            public bool HasWaterDemand { get; }

            public NetworkOutput(IEnumerable<INode> network, int fixHeads, bool hasWD)
            {
                Network = network;
                FixHeadCount = fixHeads;
                HasWaterDemand = hasWD;
            }
        }

        private readonly IActionMonitor _actionMonitor;
        private readonly IEntityDisplayFactory<IEnumerable<INode>> _displayFac;

        private Calculation Calc { get; }
        private Project Project { get; }

        /// <summary>
        /// Monitor always returns null. Its Delegator attributes link its change notification to
        /// node IsFixHead, IsHydrant and WaterDemand, and OnMyPropertyChanged watches for the
        /// Monitor name.
        /// </summary>
        [Delegator("Project", "Nodes", "**items**", nameof(INode.IsFixHead))]
        [Delegator("Project", "Nodes", "**items**", nameof(INode.IsHydrant))]
        [Delegator("Project", "Nodes", "**items**", nameof(INode.WaterDemand))]
        private object Monitor => null;

        public NetworkVerification(Project project, MarkVerification<INode> markVerification, IEntityDisplayFactory<IEnumerable<INode>> displayFac, IActionMonitor actionMonitor,
            BackgroundTasksManager tskManager)
        {
            _actionMonitor = actionMonitor;
            _displayFac = displayFac;

            markVerification.OutputsChanged += OnNetworkChanged;
            project.NetworkMonitor.NetworkChanged += OnNetworkChanged;

            // The Calculation constructor already starts a first run, so the first outputs appear
            // without waiting for a change event.
            Calc = new Calculation(project, tskManager);
            RaisePropertyChanged(nameof(Calc));

            Project = project;
            RaisePropertyChanged(nameof(Project));
        }

        private void OnNetworkChanged(object sender, EventArgs e)
        {
            Update();
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(Monitor))
                _actionMonitor.ExecuteAfterAction(Update);
            if (args.PropertyName == nameof(NetworkOutputs))
            {
                // All outputs are rebuilt on every change. While no value is available,
                // NetworkOutputs is empty, so the outputs end up cleared.
                ClearOutputs();
                foreach (var no in NetworkOutputs)
                {
                    // Example: a group with 0 fixed heads gives an error, 2 gives a warning and
                    // exactly 1 gives nothing. The demand check is separate, so one group can
                    // produce two outputs.
                    if (no.FixHeadCount == 0)
                        AddOutput(new VerificationOutput("Network does not contain any node with fix head.",
                            VerificationOutput.Level.Error, _displayFac.Create(no.Network),
                            "define at least one fix head node with this network"));
                    else if (no.FixHeadCount > 1)
                        AddOutput(new VerificationOutput("Network contains multiple fix head nodes.",
                            VerificationOutput.Level.Warning, _displayFac.Create(no.Network),
                            "multiple fix head nodes per single network usually encouraged due to the difficulty in controlling the pressure, make sure that this is really waht you want"));
                    if (!no.HasWaterDemand)
                        AddOutput(new VerificationOutput("Network does not contain any node with water demand.",
                            VerificationOutput.Level.Error, _displayFac.Create(no.Network),
                            "define at least a node with water demand"));
                }

                // IsComputing and NetworkOutputs both derive from Calc.IsValueAvailable, so
                // IsComputing is re-announced together with the new outputs.
                RaisePropertyChanged(nameof(IsComputing));
            }
        }

        private void Update()
        {
            Calc.UpdateValueAsync();
        }

        /// <summary>
        /// TryGetValue failing, for example during a recalculation, yields an empty sequence
        /// instead of null.
        /// </summary>
        [Delegator(nameof(Calc), nameof(AsyncCalculation<IEnumerable<NetworkOutput>>.IsValueAvailable))]
        private IEnumerable<NetworkOutput> NetworkOutputs =>
            Calc.TryGetValue(out var result) ? result : Enumerable.Empty<NetworkOutput>();

        public override bool IsComputing => !Calc.IsValueAvailable;

        private class Calculation : AsyncCalculation<IEnumerable<NetworkOutput>>
        {
            private readonly Project _project;

            public Calculation(Project project, BackgroundTasksManager tskManager) : base("Checking network correctness",
                tskManager)
            {
                _project = project;
                UpdateValueAsync();
            }

            protected override IEnumerable<NetworkOutput> Calculate(CalculationContext context)
            {
                // The project's pipes are copied to a list first, and that list is what gets
                // grouped.
                var groups = Adaptors<INode, Pipe>.GroupEdges(_project.Pipes.ToList());
                foreach (var g in groups)
                {
                    // A node shared by two pipes appears once in this list, so a fixed head on a
                    // node joined to several pipes counts once.
                    var network = g.SelectMany(p => new[] { p.StartNode, p.EndNode }).Distinct().ToList();
                    var pCount = network.Count(p => p.IsFixHead);
                    // Math.Abs makes a negative demand count too. Only a demand of exactly 0
                    // counts as none.
                    var hasWD = network.Any(p => Math.Abs(p.WaterDemand) > 0);
                    // Each group's summary is yielded as it is built, so the result is an iterator
                    // over the groups.
                    yield return new NetworkOutput(network, pCount, hasWD);

                }
            }
        }
    }
}
