using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
namespace DALSARIO.DraNet.Data.Verification.Drain
{
    /// <summary>
    /// Network-wide check that, for every node with outgoing drains, their PrevFlowRatio values sum
    /// to 1.
    /// </summary>
    public class PreFlowRateVerification : VerificationBase
    {
        private readonly IEntityDisplayFactory<IEnumerable<Data.Drain>> _displayFac;
        readonly NetworkMonitor<Data.Drain, INode> _networkMonitor;

        private IObservableList<Data.Drain> Drains { get; }
        private IObservableList<INode> Nodes { get; }

        /// <summary>
        /// Holds the sum of the last offending group so the message can show it; -1 only until the
        /// first group is evaluated.
        /// </summary>
        double _summation = -1;
        public PreFlowRateVerification(
            NetworkMonitor<Data.Drain, INode> networkMonitor,
            IObservableList<Data.Drain> drains,
            IObservableList<INode> nodes,
            IEntityDisplayFactory<IEnumerable<Data.Drain>> displayFac
        )
        {
            _displayFac = displayFac;
            Nodes = nodes;
            RaisePropertyChanged(nameof(Nodes));
            Drains = drains;
            RaisePropertyChanged(nameof(Drains));

            _networkMonitor = networkMonitor;
            _networkMonitor.NetworkChanged += OnNetworkChanged;
        }
        private void OnNetworkChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("IncorrectDrains");
        }

        private double TotalPreFlowRate(INode node)
        {
            return Drains.Where(dr => dr.From == node).Sum(dr => dr.PrevFlowRatio);
        }

        private Dictionary<INode, List<Data.Drain>> NodeDrainMap()
        {
            Dictionary<INode, List<Data.Drain>> dic = new Dictionary<INode, List<Data.Drain>>();
            foreach (var dr in Drains)
            {
                // Each drain is listed under both its end nodes; the outflow check later filters
                // back to drains leaving the node.
                if (!dic.ContainsKey(dr.To)) { dic[dr.To] = new List<Data.Drain>(); }
                if (!dic.ContainsKey(dr.From)) { dic[dr.From] = new List<Data.Drain>(); }
                dic[dr.To].Add(dr);
                dic[dr.From].Add(dr);
            }
            return dic;
        }

        [Delegator(nameof(Drains), "**items**", nameof(Data.Drain.From))]
        [Delegator(nameof(Drains), "**items**", nameof(Data.Drain.PrevFlowRatio))]
        [Delegator(nameof(Nodes), "**items**")]
        // since by definition, toNodes are not related to Drain's NODES (to be more precise, the from node and to node lists are independent)
        // we will use every node in the list and collect all drains with this node as "from" and return those that violates the rule
        private IEnumerable<List<Data.Drain>> IncorrectDrains
        {
            get
            {
                if (Nodes == null) yield break;
                if (Drains == null) yield break;
                var map = NodeDrainMap();
                foreach (INode node in Nodes)
                {
                    // for the nodes which have drain(s), we check the sum of their outflow
                    if (map.ContainsKey(node))
                    {
                        IEnumerable<Data.Drain> group = map[node].Where(dr => dr.From == node);
                        // Nodes that are only a destination have no outflow to split and are
                        // skipped.
                        if (group.Count() == 0) continue;
                        _summation = group.Sum(dr => dr.PrevFlowRatio);
                        // Compared within 1e-9, so ratios like 0.7+0.2+0.1 or six times 1/6 count as
                        // 1. The yielded group is all drains touching the node, not only the outgoing
                        // ones.
                        if (Math.Abs(_summation - 1) > 1e-9)
                            yield return map[node];
                    }
                }
            }
        }
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Checks are suppressed while the monitor is mid-update to avoid reporting transient
            // partial networks.
            if (_networkMonitor == null || _networkMonitor.IsUpdating) return;
            if (args.PropertyName == nameof(IncorrectDrains))
            {
                UpdateIncorrectDrains();
            }
        }
        private void UpdateIncorrectDrains()
        {
            ClearOutputs();
            // _summation is written during enumeration, so each message reads the sum for the
            // group just yielded; materialising the sequence first would make every message show
            // the last sum.
            foreach (var drains in IncorrectDrains)
            {
                string Group = string.Join(",", drains.Select(dr => dr.Mark));
                AddOutput(new VerificationOutput(
                          $"drain group({Group}) has incorrect total outflow ratio {_summation}",
                          VerificationOutput.Level.Error,
                          _displayFac.Create(drains),
                      suggestion: "the total sum of outflow ratio must be 1"
                  ), true
                );
            }
        }
    }
}
