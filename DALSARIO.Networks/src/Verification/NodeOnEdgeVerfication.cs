/*
 * Warns when a node lies within the minimum spacing of an edge that does not end at it, and offers
 * to connect them. The nested Calc runs this search as an asynchronous calculation through the
 * background task manager. The outer class rebuilds its outputs whenever Calc reports a property
 * change. IsComputing is true while Calc has no value.
 */
using DALSARIO.Networks.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Networks.Verification
{
    public class NodeOnEdgeVerfication<E, N> : VerificationBase where E : IEdge<N> where N : class,INode
    {
        readonly Calc _calc;
        readonly IEntityDisplayFactory<N> _displayFac;
        readonly string _edgeName;

        public NodeOnEdgeVerfication(IObservableList<N> nodes, IObservableList<E> drains, IInputLimit param, 
            IEntityDisplayFactory<N> displayFac, string edgeName, BackgroundTasksManager tskManager)
        {
            _edgeName =edgeName;
            _displayFac = displayFac;
            _calc = new Calc(nodes, drains, param, tskManager);
            // Subscribed after Calc is built, so change notices that Calc raises in its own
            // constructor reach no handler here.
            _calc.PropertyChanged += OnCalcChanged;  
        }

        private void OnCalcChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Cleared on every Calc change, so the list stays empty while a new value is pending.
            ClearOutputs();
            if (_calc.IsValueAvailable)
            {
                foreach (Tuple<N, E> nodeOnEdge in _calc.GetValue())
                {
                    AddOutput(new VerificationOutput(
                        $"Node {nodeOnEdge.Item1.Mark} is located very close to {_edgeName} {nodeOnEdge.Item2.Mark}, but the drain does not connect to it.",
                        VerificationOutput.Level.Warning,
                        _displayFac.Create(nodeOnEdge.Item1),
                        $"do you want to connect Node {nodeOnEdge.Item1.Mark} to  {_edgeName} {nodeOnEdge.Item2.Mark}?"));
                }
            }
            RaisePropertyChanged(nameof(IsComputing));
        }


        public override bool IsComputing => !_calc.IsValueAvailable;
        class Calc : AsyncCalculation<IEnumerable<Tuple<N, E>>>
        {
            public Calc(IObservableList<N> nodes, IObservableList<E> drains, IInputLimit param, BackgroundTasksManager tskManager) :
                base("Check nodes on edge", tskManager)
            {
                Nodes = nodes;
                Drains = drains;
                Params = param;
                RaisePropertyChanged(nameof(Nodes));
                RaisePropertyChanged(nameof(Drains));
                RaisePropertyChanged(nameof(Params));
            }

            IObservableList<E> Drains { get; }
            IObservableList<N> Nodes { get; }
            IInputLimit Params { get; }

            protected override void OnMyPropertyChanged(object sender,System.ComponentModel.PropertyChangedEventArgs args)
            {
                base.OnMyPropertyChanged(sender, args);
                // Only a Pairs change notice starts a recalculation.
                if (args.PropertyName == nameof(Pairs))
                {
                    UpdateValueAsync();
                }
            }
            protected override IEnumerable<Tuple<N, E>> Calculate(CalculationContext context)
            {
                // ToList runs the lazy iterator inside the calculation, so the value is a fixed
                // snapshot rather than a query re-run by each reader.
                return Pairs.ToList();
            }

            /// <summary>
            /// These attributes tie Pairs to each node's Position, each drain's Points and
            /// MinNodeSpacing; the resulting Pairs notice is what OnMyPropertyChanged waits for.
            /// </summary>
            [ObservableObject.Delegator(nameof(Nodes), "**items**", nameof(INode.Position))]
            [ObservableObject.Delegator(nameof(Drains), "**items**", nameof(IEdge<N>.Points))]
            [ObservableObject.Delegator(nameof(Params), nameof(IInputLimit.MinNodeSpacing))]
            private IEnumerable<Tuple<N, E>> Pairs
            {
                get
                {
                    for (int i = 0; i < Nodes.Count; i++)
                    for (int j = 0; j < Drains.Count; j++)
                    {
                        // Drains that already end at this node are skipped; with N constrained to
                        // a class, == compares references.
                        if (Drains[j].From == Nodes[i] || Drains[j].To == Nodes[i])
                        {
                            continue;
                        }
                        // Spacing is scaled by 1000 and compared strictly: MinNodeSpacing 0.5
                        // gives 500, so a node 499.9 units from the nearest drain point is
                        // reported and one at exactly 500 is not.
                        if (Drains[j].GetNearestPointTo(Nodes[i].Position).Distance(Nodes[i].Position) < Params.MinNodeSpacing*1000)
                        {
                            yield return Tuple.Create(Nodes[i],Drains[j]);
                        }
                    }
                }
            }
        }
    }
}
