/*
 * Connects the network group checks to the DALSARIO network container that holds the edges and
 * nodes being synced. Verify hands VerifyFunc one action, which runs
 * RunningNetworkUniqueDefinitionVerification once and then VerifySingleNetwork for each network
 * group, all within the same transaction. Because VerifyFunc runs that action only in Civil mode
 * with no errors recorded so far, no per-network check runs on a group whose mappings are missing.
 * PipeList and NodeList expose the container's edge and node collections to subclasses.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Parameters;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    public abstract partial class SyncToDALSARIOVerifyBase<E, N> : NetworkSyncVerifyBase
        where E : IEdge<N>
        where N : INode
    {
        private readonly INetworkContainer<E, N> _container;

        protected ObservableCollectionEx<E> PipeList => _container.NetworkEdges;

        protected ObservableCollectionEx<N> NodeList => _container.NetworkNodes;

        protected SyncToDALSARIOVerifyBase(INetworkContainer<E, N> container, IUtilityParameter utilityParameter, Database database, CivilDocument civilDocument) : base(utilityParameter, database, civilDocument)
        {
            _container = container;
        }

        /// <summary>
        /// The check across all groups runs before any single network is checked, and its errors do
        /// not stop the loop that follows.
        /// </summary>
        public override void Verify()
        {
            VerifyFunc(ts =>
            {
                RunningNetworkUniqueDefinitionVerification();
                foreach (var networkGroupInfo in NetworkGroupInfos)
                {
                    VerifySingleNetwork(ts, networkGroupInfo);
                }
            });
        }

        protected abstract void VerifySingleNetwork(Transaction ts, INetworkGroupInfo networkGroupInfo);
    }
}
