/*
 * Warns about nodes at which every connected pipe begins, when more than one pipe connects there.
 * Edges are split into groups by Adaptors.GroupEdges. For each group,
 * NodeAnalysis.ComputeConnection yields, per node, a collection of connection entries.
 * OnMyPropertyChanged rebuilds the outputs whenever StartNodeNoUniquePipe changes, adding one
 * warning at the configured level per flagged node.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Networks.Data;
using DALSARIO.NodeBranchCompute.Boost;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.Networks.Verification
{
  public class StartNodeNoUniquePipeVerification<E, N> : VerificationBase
    where E : class, IEdge<N>
    where N : class, INode
  {
    private IObservableList<N> Nodes { get; }

    private IObservableList<E> Edges { get; }

    private readonly VerificationOutput.Level _verificationLevel;
    private readonly IEntityDisplayFactory<N> _diplayFac;

    public StartNodeNoUniquePipeVerification(IObservableList<E> edges, IObservableList<N> nodes, IEntityDisplayFactory<N> displayFac, VerificationOutput.Level verificationLevel = VerificationOutput.Level.Warning)
    {
      _diplayFac = displayFac;
      Edges = edges;
      Nodes = nodes;
      _verificationLevel = verificationLevel;
      RaisePropertyChanged(nameof(Edges));
    }

    [Delegator(nameof(Edges), "**items**", nameof(IEdge<N>.From))]
    [Delegator(nameof(Edges), "**items**", nameof(IEdge<N>.To))]
    private List<List<E>> Groups
    {
      get
      {
        // Copies the observable list into a List before passing it to GroupEdges.
        var list = Edges.ToList();
        return Adaptors<N, E>.GroupEdges(list);
      }
    }

    [Delegator(nameof(Edges), "**items**", nameof(IEdge<N>.From))]
    [Delegator(nameof(Edges), "**items**", nameof(IEdge<N>.To))]
    private IEnumerable<IEnumerable<N>> StartNodeNoUniquePipe
    {
      get
      {
        var group = Groups;
        foreach (var curPipes in group)
        {
          var conenctionNodes = NodeAnalysis<N, E>.ComputeConnection(curPipes, EqualityComparer<N>.Default);
          var nodesToAdd = new List<N>();

          foreach (var sumpInfo in conenctionNodes)
          {
            // A node is flagged only if every entry names it as StartNode and there are at least
            // two. For example, three entries all starting at the node flag it; a single entry, or
            // any entry that starts elsewhere, does not.
            if (sumpInfo.Value.All(val => Equals(val.StartNode, sumpInfo.Key)) && sumpInfo.Value.Count > 1)
              nodesToAdd.Add(sumpInfo.Key);
          }

          var nodes = nodesToAdd;
          // Groups without flagged nodes yield nothing, so each inner sequence comes from one
          // group and is non-empty.
          if (nodes.Count > 0)
            yield return nodes.Select(node => node);
        }
      }
    }


    protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
    {
      base.OnMyPropertyChanged(sender, args);
      if (args.PropertyName == nameof(StartNodeNoUniquePipe))
      {
        ClearOutputs();
        // Flattens the per-group lists, so a node flagged in several groups gets one warning per
        // group.
        foreach (var node in StartNodeNoUniquePipe.SelectMany(n => n))
        {
          AddOutput(new VerificationOutput($"Beginning node {node.Mark} in the network is not uniquely connected to a pipe",
              _verificationLevel, _diplayFac.Create(node),
              $"Make sure for node {node.Mark}, it must connected uniquely to a pipe"));
        }
      }
    }
  }
}
