using System.Collections.Generic;
using System.Linq;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Networks.Data;

namespace DALSARIO.Civil3DIntegrator
{
    public abstract partial class NetworkUtilitySync<N, E>
    {
        /// <summary>
        /// The project nodes of one network group: those touched by a pipe of the group's running
        /// network. In CAD mode no project node is offered for matching, as with the pipes.
        /// </summary>
        protected List<N> FilteredNodeList(INetworkGroupInfo networkGroupInfo, Dictionary<N, List<E>> nodeConnection)
        {
            if (Mode == SyncMode.CAD)
                return new List<N>();

            return NodeList.Where(node => nodeConnection.TryGetValue(node, out var pipes) &&
                                          pipes.Any(pipe => pipe.IsSameNetworkGroup(networkGroupInfo))).ToList();
        }
    }
}
