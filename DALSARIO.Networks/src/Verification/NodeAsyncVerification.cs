/*
 * Base for asynchronous node checks. It keeps the node name for subclasses and calls Update once
 * at construction and again on every NetworkChanged raised by the NodeMonitor.
 */
using System;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;

namespace DALSARIO.Networks.Verification
{
    public abstract class NodeAsyncVerification<N, T> : AsyncVerification<T>
        where N : INode
    {
        private NodeMonitor<N> Network { get; }
        protected string NodeName { get; }

        protected NodeAsyncVerification(NodeMonitor<N> network, string nodeName, AsyncCalculation<T> calc) : base(calc)
        {
            NodeName = nodeName;
            Network = network;
            Network.NetworkChanged += OnNetworkChanged;

            // Runs the calculation once so a result exists without waiting for a change.
            Update();
        }

        private void OnNetworkChanged(object sender, EventArgs e)
        {
            Update();
        }
    }
}
