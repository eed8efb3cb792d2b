/*
 * Sizes and levels every sewer in a network. Fixed inputs are checked first, then starting
 * diameters and invert levels are set. Each connected system is then walked depth-first, and each
 * sewer goes with its neighbours to SingleSewerAnalyser. A dictionary keyed by node mark, fed by
 * sewer PropertyChanged events and shared with each SingleSewerAnalyser, keeps the lowest invert
 * level reported per node. If PreAnalyse finds an error, Analyse returns the systems without
 * running PECalculator or the traversal. After the traversal, nodes are marked complete and free
 * gradients are copied from GradientReal.
 */
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.GradientCompute;
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using DALSARIO.SewNet.SewNetEngine.ForceMain;
using DALSARIO.SewNet.SewNetEngine.GradientCompute;
using DALSARIO.SewNet.SewNetEngine.VelocityCompute;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.SewNet.SewNetEngine.RevisedIteration
{
    public class SewerAnalyser
    {
        /// <summary>
        /// Lowest invert level seen per node mark. PreAnalyse clears it, and every
        /// SingleSewerAnalyser receives this same instance.
        /// </summary>
        private readonly Dictionary<string, double> _nodeILs;
        /// <summary>
        /// Handlers are attached only to the sewers in the list at construction.
        /// </summary>
        public SewerAnalyser(List<ISewer> sewer)
        {
            _nodeILs = new Dictionary<string, double>();
            Sewers = sewer;
            foreach (var sew in Sewers)
            {
                sew.PropertyChanged += Sew_PropertyChanged;
            }
        }

        /// <summary>
        /// Both event kinds keep the minimum: reports of 10.2, then 10.0, then 10.5 leave 10.0. The
        /// explicit casts throw InvalidCastException if the sender or args are of another type.
        /// </summary>
        private void Sew_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(InvertLevelIterateConfig.InvertLevel))
            {
                InvertLevelIterateConfig sew = (InvertLevelIterateConfig)sender;
                string node = ((SewerILChangedEvent)e).EndnodeMark;
                if (_nodeILs.ContainsKey(node))
                {
                    _nodeILs[node] = Math.Min(_nodeILs[node], sew.InvertLevel);
                }
                else
                {
                    _nodeILs.Add(node, sew.InvertLevel);
                }
            }

            if (e.PropertyName == nameof(Sewer.IncomingILMonitor))
            {
                SetIncomingILEvent eve = (SetIncomingILEvent)e;
                string node = eve.NodeMark;
                double level = eve.InvertLevel;

                if (_nodeILs.ContainsKey(node))
                {
                    _nodeILs[node] = Math.Min(_nodeILs[node], level);
                }
                else
                {
                    _nodeILs.Add(node, level);
                }
            }
        }

        public enum GradientInclusion
        {
            All,
            GentlestOnly
        }

        public List<ISewer> Sewers { get; }
        public Dictionary<string, SewerDesignConstraint> Constraint { get; set; }
        public ForceMain.SewerValidator Validator { get; set; }
        /// <summary>
        /// These helpers index Constraint by Mark and throw KeyNotFoundException when a sewer has
        /// no entry.
        /// </summary>
        private double MinMHDepth(ISewer sw) => Constraint[sw.Mark].MinDepth;

        private double MinGradient(ISewer sw) => Constraint[sw.Mark].MinGradientValue;

        private double MaxGradient(ISewer sw) => Constraint[sw.Mark].MaxGradientValue;

        /// <summary>
        /// Each system is returned flattened to one set of sewers, whether or not analysis ran.
        /// </summary>
        public List<ISet<ISewer>> Analyse(GradientInclusion gradientInclusion)
        {
            var builder = new SewerSystemFactory();
            var systems = builder.BuildSystems(Sewers);
            try
            {
                PreAnalyse();
            }
            catch (SewerAnalysisException)
            {
                return systems.Select(s => s.Flatten()).ToList();
            }

            var p = new PECalculator();
            p.Compute(systems);

            RunAnalysis(systems, gradientInclusion);

            return systems.Select(s => s.Flatten()).ToList();
        }

        private void RunAnalysis(IEnumerable<SewerSystem> systems,
            GradientInclusion gradientInclusion)
        {
            foreach (var system in systems)
            {
                var analyser = new SingleSewerAnalyser(Constraint, Validator, _nodeILs);
                system.DepthFirstTraverse(s =>
                {
                    // Upstream sewers are those ending at this sewer's start node.
                    var upstream = Sewers.Where(sw => sw.EndNode == s.StartNode);

                    // A fixed-size sewer narrower than any upstream pipe only gets a warning. A
                    // free sewer takes the first allowed diameter at least as wide as the widest
                    // upstream pipe, or the last allowed one if none is, and it never shrinks.
                    // With allowed sizes 200, 250 and 300, an upstream maximum of 240 gives 250
                    // and one of 350 gives 300.
                    if (s.FixBranchSize && upstream.Any(sw => s.DiameterInMM < sw.DiameterInMM))
                    {
                        s.AddWarning(WarningItem.Diameter);
                    }
                    else if (!s.FixBranchSize && upstream.Any())
                    {
                        var minSizes = Constraint[s.Mark].Diameters[s.PipeType];
                        var maxDiameter = upstream.Max(sw => sw.DiameterInMM);
                        double newDiameter;
                        if (minSizes.Any(d => d >= maxDiameter))
                        {
                            newDiameter = minSizes.FirstOrDefault(d => d >= maxDiameter);
                        }
                        else
                        {
                            newDiameter = minSizes.Last();
                        }

                        s.DiameterInMM = Math.Max(s.DiameterInMM, newDiameter);
                    }

                    try
                    {
                        // SingleOrDefault passes null when no sewer starts at this end node and
                        // throws if several do. A SewerAnalysisException is swallowed so that the
                        // traversal continues.
                        analyser.Analyse(s, upstream, Sewers.SingleOrDefault(sw => sw.StartNode == s.EndNode),
                            gradientInclusion);
                    }
                    catch (SewerAnalysisException)
                    {

                    }
                });

                // Start nodes are marked complete per system; end nodes are marked only after all
                // systems are done.
                system.DepthFirstTraverse(s => s.StartNode.AnalysisCompleted());
            }

            foreach (var system in systems)
            {
                system.DepthFirstTraverse(s => s.EndNode.AnalysisCompleted());
            }

            foreach (ISewer sewer in Sewers)
            {
                if (!sewer.FixGradient)
                {
                    sewer.Gradient = sewer.GradientReal;
                }
            }
        }

        /// <summary>
        /// Depth is checked before gradient, and only the first offending sewer is marked before
        /// the throw. Example: ground 100.0, a fixed invert of 99.2 and a minimum depth of 1.0 give
        /// a depth of 0.8, which is an MHDepth error.
        /// </summary>
        private void PreAnalyse()
        {
            _nodeILs.Clear();
            var noILs = Sewers.FirstOrDefault(s => !s.StartNodeIL.Iterate && (s.StartNode.GroundLevel - s.StartNodeIL.InvertLevel) < MinMHDepth(s));
            if (noILs != null)
            {
                noILs.StartNode.AddError(ErrorItem.MHDepth);
                noILs.AddError(ErrorItem.MHDepth);
                throw new SewerAnalysisException();
            }
            var gradients = Sewers.FirstOrDefault(s => s.FixGradient && ((s.Gradient < MinGradient(s)) || (s.Gradient > MaxGradient(s))));
            if (gradients != null)
            {
                gradients.AddError(ErrorItem.Gradient);
                throw new SewerAnalysisException();
            }
            // Free sizes restart at the first allowed diameter, and iterated invert levels restart
            // at minimum depth below ground, so each run starts from the same state.
            foreach (ISewer sw in Sewers)
            {
                if (!sw.FixBranchSize)
                {
                    sw.DiameterInMM = Constraint[sw.Mark].Diameters[sw.PipeType].FirstOrDefault();
                }

                if (sw.StartNodeIL.Iterate)
                {
                    sw.StartNodeIL.InvertLevel = sw.StartNodeIL.InvertLevel = sw.StartNode.GroundLevel - MinMHDepth(sw);
                }

                if (sw.EndNodeIL.Iterate)
                {
                    sw.EndNodeIL.InvertLevel = sw.EndNodeIL.InvertLevel = sw.EndNode.GroundLevel - MinMHDepth(sw);
                }
                else
                {
                    sw.EndNodeIL.InvertLevel = sw.EndNodeIL.InvertLevel;
                }
            }
        }
    }
}
