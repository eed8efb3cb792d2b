/*
 * Base for asynchronous network checks. It keeps the display factory and edge name for subclasses
 * and calls Update once at construction and again whenever the monitored network raises
 * NetworkChanged.
 */
using System;
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;

namespace DALSARIO.Networks.Verification
{
    public abstract class NetworkAsyncVerification<E, N, T> : AsyncVerification<T>
        where E : class, IEdge<N>
        where N : INode
    {
        private NetworkMonitor<E, N> Network { get; }

        protected IEntityDisplayFactory<IEnumerable<E>> DisplayFac { get; }

        protected string EdgeName { get; }

        protected NetworkAsyncVerification(NetworkMonitor<E, N> network, IEntityDisplayFactory<IEnumerable<E>> displayFac, string edgeName, AsyncCalculation<T> calc) : base(calc)
        {
            DisplayFac = displayFac;
            EdgeName = edgeName;
            Network = network;
            Network.NetworkChanged += OnNetworkChanged;

            // Runs the calculation immediately so a result exists before the first network change.
            Update();
        }

        private void OnNetworkChanged(object sender, EventArgs e)
        {
            Update();
        }
    }
}
