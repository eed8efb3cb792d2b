/*
 * Groups a network's observable edge and node collections with a NetworkMonitor and a NodeMonitor.
 * It also holds the active running network, the utility name and a settable flag for importing Z
 * during CAD import.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Networks.Helper;
using DALSARIO.Networks.Parameters;

namespace DALSARIO.Networks.Data
{
    public interface INetworkContainer<E, N>
        where E : IEdge<N>
        where N : INode
    {
        ObservableCollectionEx<E> NetworkEdges { get; }

        ObservableCollectionEx<N> NetworkNodes { get; }

        NetworkMonitor<E, N> NetworkMonitor { get; }

        NodeMonitor<N> NodeMonitor { get; }

        IRunningNetwork ActiveNetwork { get; }

        bool ImportZDuringCADImport { get; set; }

        string UtilityName { get; }
    }
}
