/*
 * Flags an error at one node when the angle between any incoming edge and any outgoing edge,
 * measured on their segments at the node, is smaller than the configured inlet/outlet angle. The
 * constructor subscribes to network changes and collects the node's edges. OnNetworkChanged drops
 * edges that no longer touch the node or have left the network, then picks up new ones. Changes to
 * a tracked edge's Points re-raise MinAngle, and OnMyPropertyChanged turns MinAngle or
 * MinAllowable changes into an update of the wrapped Output. Dispose unsubscribes from the network
 * and from the tracked edges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Networks.Verification
{
    public class InletOutletVerification<E, N> : VerificationBase
        where E : IEdge<N>
        where N : class, INode
    {
        private readonly IVerificationOutput _mOutput;

        private N Node { get; }

        private NetworkMonitor<E, N> Network { get; }

        private IObservableList<E> Edges { get; }

        private IInletOutletAngleParam Param { get; }

        /// <summary>
        /// Edges whose To is the node. Because HashSet.Add returns false for an edge already
        /// present, each network change subscribes only newly found edges.
        /// </summary>
        private readonly ISet<E> _mIncoming = new HashSet<E>();

        /// <summary>
        /// Edges whose From is the node. An edge that both starts and ends at the node sits in both
        /// sets.
        /// </summary>
        private readonly ISet<E> _mOutgoing = new HashSet<E>();

        public InletOutletVerification(N node, NetworkMonitor<E, N> network, IInletOutletAngleParam param, IEntityDisplayFactory<N> displayFac, string edgeName)
        {
            var containerDisplayFac = new EntityVerificationOutputFactory<N>(node, displayFac) { Format = "Node [{0}]" };
            _mOutput = containerDisplayFac.Wrap(new Output(node, param, edgeName));

            Node = node;

            Network = network;
            Network.NetworkChanged += OnNetworkChanged;
            Edges = network.AllEntities;

            // Runs before Param is assigned, so any MinAngle notification raised here sees a null
            // Param and MinAllowable falls back to double.MaxValue.
            AddEdges();

            Param = param;
            // Param is get-only and set only here, so its change is announced explicitly for the
            // members that list it as a Delegator source.
            RaisePropertyChanged(nameof(Param));
        }

        public override void Dispose()
        {
            Network.NetworkChanged -= OnNetworkChanged;
            // An edge held in both sets is unsubscribed once per set, matching the one
            // subscription per set made in AddEdges.
            foreach (var pipe in _mOutgoing.Concat(_mIncoming))
            {
                pipe.PropertyChanged -= OnEdgeChanged;
            }
        }

        private void OnNetworkChanged(object sender, EventArgs e)
        {
            var removedConnection = false;
            // Iterates a snapshot because the set is modified inside the loop.
            foreach (var pipe in _mIncoming.ToArray())
            {
                // Drops an edge that was reconnected away from the node or removed from the
                // network.
                if (!ReferenceEquals(pipe.To, Node) || !Network.AllEntities.Contains(pipe))
                {
                    pipe.PropertyChanged -= OnEdgeChanged;
                    _mIncoming.Remove(pipe);
                    removedConnection = true;
                }
            }
            foreach (var pipe in _mOutgoing.ToArray())
            {
                if (!ReferenceEquals(pipe.From, Node) || !Network.AllEntities.Contains(pipe))
                {
                    pipe.PropertyChanged -= OnEdgeChanged;
                    _mOutgoing.Remove(pipe);
                    removedConnection = true;
                }
            }

            var addedConnection = AddEdges();
            // AddEdges already raised MinAngle if it added anything, so this only covers the case
            // where edges were removed and none were added.
            if (removedConnection && !addedConnection)
            {
                RaisePropertyChanged(nameof(MinAngle));
            }
        }

        private bool AddEdges()
        {
            var changed = false;
            foreach (var edge in Network.AllEntities)
            {
                if (ReferenceEquals(edge.From, Node) && _mOutgoing.Add(edge))
                {
                    edge.PropertyChanged += OnEdgeChanged;
                    changed = true;
                }
                if (ReferenceEquals(edge.To, Node) && _mIncoming.Add(edge))
                {
                    edge.PropertyChanged += OnEdgeChanged;
                    changed = true;
                }
            }
            // Returns whether any edge was added, which lets OnNetworkChanged avoid raising
            // MinAngle a second time.
            if (changed)
            {
                RaisePropertyChanged(nameof(MinAngle));
            }
            return changed;
        }

        private void OnEdgeChanged(object sender, PropertyChangedEventArgs e)
        {
            var edge = (E)sender;
            // Only geometry affects the angle, so other property changes are ignored.
            if (e.PropertyName == nameof(IEdge<N>.Points))
            {
                RaisePropertyChanged(nameof(MinAngle));
            }
        }

        [Delegator(nameof(Param), nameof(IInletOutletAngleParam.InletOutletAngle))]
        private double MinAllowable => Param?.InletOutletAngle ?? double.MaxValue;

        private double MinAngle
        {
            get
            {
                // Starting from the threshold means the result is below MinAllowable only if some
                // edge pair is sharper. If no pair qualifies, the threshold itself is returned.
                var minA = MinAllowable;
                foreach (var inEdge in _mIncoming)
                {
                    foreach (var outEdge in _mOutgoing)
                    {
                        // Reversing the incoming points makes its first segment start at its node
                        // end, like the outgoing edge's first segment, so both lines leave the
                        // same point.
                        var inLine = inEdge.Points.Reverse().Pairwise((p1, p2) => new LineD(p1, p2)).First();
                        var outLine = outEdge.Points.Pairwise((p1, p2) => new LineD(p1, p2)).First();

                        // Only pairs whose segments actually start at a common point are measured.
                        if (!(inLine.StartPoint != outLine.StartPoint))
                        {
                            var minAngle = inLine.AngleD(outLine);
                            // Folds a reflex result to its smaller counterpart: an AngleD of 300
                            // becomes 60.
                            if (minAngle > 180)
                                minAngle = 360 - minAngle;
                            if (minAngle < minA)
                                minA = minAngle;
                        }
                    }
                }

                return minA;
            }
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(MinAngle) || args.PropertyName == nameof(MinAllowable))
            {
                // Reports the error while the sharpest pair is below the allowed angle, and clears
                // it otherwise.
                UpdateOutput(MinAngle < MinAllowable, _mOutput);
            }
        }

        /// <summary>
        /// Supplies the error's message and suggestion text. Display has no effect.
        /// </summary>
        private class Output : ObservableObject, IVerificationOutput
        {
            private readonly string _edgeName;

            private INode Node { get; }

            private IInletOutletAngleParam Param { get; }

            public Output(INode node, IInletOutletAngleParam param, string edgeName)
            {
                _edgeName = edgeName;
                Node = node;
                Param = param;
                RaisePropertyChanged(nameof(Node));
                RaisePropertyChanged(nameof(Param));
            }

            [Delegator(nameof(Param), nameof(IInletOutletAngleParam.InletOutletAngle))]
            public string Message
            {
                get
                {
                    return
                        $"The angle between inlet and outlet {_edgeName} is less than {Param.InletOutletAngle.ToString("0")} degrees";
                }
            }

            [Delegator(nameof(Message))]
            public string Suggestion
            {
                get
                {
                    return
                        $"make sure that the angle between inlet and outlet {_edgeName} is bigger than {Param.InletOutletAngle.ToString("0")} degrees";
                }
            }

            public VerificationOutput.Level Type => VerificationOutput.Level.Error;

            public void Display()
            {
            }
        }
    }
}
