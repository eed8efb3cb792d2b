/*
 * Checks valve placement with two error rules: a valve pipe may not touch a fixed-head node, and
 * two valve pipes in one connection group may not follow each other. Monitor always returns null
 * and its value is never read. The handler keys on its name, and its Delegator attributes name the
 * nodes' IsFixHead and the pipes' Category. Both rules are recomputed over the whole project on
 * each Monitor notification.
 */
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.LoopWin.Data.Entities.Pipes;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.NodeBranchCompute;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.LoopWin.Data.Verification
{
    public class ValveConnectionVerification : VerificationBase
    {
        /// <summary>
        /// Carries the same content as VerificationOutput but gives the consecutive-valve errors
        /// their own type.
        /// </summary>
        internal class ConnectedValveOutput : VerificationOutput
        {
            public ConnectedValveOutput(string msg, Level level, IEntityDisplay display, string suggestion) : base(msg,level,display,suggestion)
            {

            }
        }

        private readonly IEntityDisplayFactory<IEnumerable<Pipe>> _displayFac;
        private Project Project { get; }

        [Delegator(nameof(Project), nameof(Project.Nodes), Delegator.Many, nameof(INode.IsFixHead))]
        [Delegator(nameof(Project), nameof(Project.Pipes), Delegator.Many, nameof(Pipe.Category))]
        private object Monitor => null;


        public ValveConnectionVerification(Project project, IEntityDisplayFactory<IEnumerable<Pipe>> displayFac)
        {
            _displayFac = displayFac;
            this.Project = project;
            RaisePropertyChanged(nameof(Project));
        }

        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(Monitor))
            {
                // Clearing first means both rules are re-evaluated over every pipe on each
                // notification.
                this.ClearOutputs();
                foreach (var pipe in Project.Pipes)
                {
                    // A valve touching a fixed-head node gets one error, even when both of its
                    // ends are fixed-head.
                    if (pipe.From.IsFixHead || pipe.To.IsFixHead)
                    {
                        if (pipe.Category is DALSARIO.LoopWin.Data.Entities.Pipes.Valve)
                        {
                            this.AddOutput(new VerificationOutput("Pipe " + pipe.Mark + ", which is a valve, can't be connected to water tank, due to the engine limitation", VerificationOutput.Level.Error,
                                       _displayFac.Create(pipe.Yield()), "Consider sending a request to support@vendor.example to remove this restriction, or use a dummy pipe to separate the valve pipe and the water tank node"));
                        }
                    }
                }

                // Each entry's value is a group of pipes from ComputeConnection. Only groups with
                // at least two pipes are examined.
                var pipeWithConnectedNode = NodeBranchCompute.Algorithm.NodeAnalysis<INode, Pipe>.ComputeConnection(Project.Pipes);
                foreach (var kvp in pipeWithConnectedNode)
                {
                    if (kvp.Value.Count >= 2)
                    {
                        var valvePipes = kvp.Value.Where(p => p.Category is Valve);
                        // Valves are paired only with their neighbour in enumeration order, not
                        // with every other valve. Valves V1, V2 and V3 yield V1-V2 and V2-V3, so n
                        // valves give n-1 errors.
                        if (valvePipes.Count() > 1)
                        {
                            for (int i = 0; i < valvePipes.Count() - 1; i++)
                            {
                                this.AddOutput(new ConnectedValveOutput("Pipe " + valvePipes.ElementAt(i).Mark + " and " + valvePipes.ElementAt(i + 1).Mark + " are valves connected consecutively, which is not allowed due to engine limitation", VerificationOutput.Level.Error,
                                    _displayFac.Create(new List<Pipe> { valvePipes.ElementAt(i), valvePipes.ElementAt(i + 1) }), "Consider sending a request to support@vendor.example to remove this restriction, or use a dummy pipe to separate the two valve"));


                            }
                        }
                    }
                }
            }
        }

    }
}
