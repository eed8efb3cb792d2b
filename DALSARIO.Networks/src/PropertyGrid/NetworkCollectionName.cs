/*
 * Wraps a running network together with the collection it was picked from, for use in the property
 * grid, with both members hidden from browsing. Equality compares only the wrapped network by
 * reference, the hash comes from that network, and the displayed text is its Name.
 */
using DALSARIO.Networks.Parameters;
using System.Collections.Generic;
using System.ComponentModel;

namespace DALSARIO.Networks.PropertyGrid
{
    public readonly struct NetworkCollectionName
    {
        [Browsable(false)] public IRunningNetwork RunningNetwork { get; }

        [Browsable(false)] public IEnumerable<IRunningNetwork> RunningNetworks { get; }

        public NetworkCollectionName(IRunningNetwork rn, IEnumerable<IRunningNetwork> rns)
        {
            RunningNetwork = rn;
            RunningNetworks = rns;
        }

        public override bool Equals(object obj)
        {
            return obj is NetworkCollectionName kvpNetName && ReferenceEquals(kvpNetName.RunningNetwork, RunningNetwork);
        }

        public override int GetHashCode()
        {
            return RunningNetwork?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return RunningNetwork.Name;
        }
    }
}
