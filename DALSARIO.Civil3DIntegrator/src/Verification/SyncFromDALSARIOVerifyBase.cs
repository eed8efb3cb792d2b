/*
 * Runs the checks shared by every DALSARIO-to-drawing network checker over the nodes and pipes of
 * one network container. Verify runs the duplicate-mark, running-network and orphan-node checks in
 * a fixed order, and each appends errors to Outputs. The subclass's VerificationMeat runs last and
 * receives the same transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Networks;
using DALSARIO.Networks.Data;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    public abstract partial class SyncFromDALSARIOVerifyBase<E, N> : NetworkSyncVerifyBase where E : IEdge<N> where N : INode
    {
        /// <summary>
        /// Both lists are read live from the container on every access, so each check sees its
        /// current contents.
        /// </summary>
        protected ObservableCollectionEx<E> PipeList => _container.NetworkEdges;
        protected ObservableCollectionEx<N> NodeList => _container.NetworkNodes;

        private readonly INetworkContainer<E, N> _container;
        protected abstract void VerificationMeat(Transaction ts);

        protected SyncFromDALSARIOVerifyBase(INetworkContainer<E, N> container,
            IUtilityParameter utilityParameter,
            Database database, CivilDocument civilDocument) : base(utilityParameter, database, civilDocument)
        {
            _container = container;
        }

        /// <summary>
        /// Checks that for nodes with more than 1 pipes attached to it, the Running Network all has the same value
        /// </summary>
        private void RunningNetworkWellSeparationVerification()
        {
            // Groups pipes by the nodes they touch; each entry pairs a node with its connected
            // pipes.
            var nodeConnectionDict = NodeAnalysis<N, E>.ComputeConnection(PipeList.ToList());

            foreach (var keyValue in nodeConnectionDict)
            {
                // A node passes when all its pipes share one RunningNetwork. For example, pipes on
                // networks A, A and B give one error for that node.
                if (keyValue.Value.Select(x => x.RunningNetwork).AreAllEqual()) continue;
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    Mark = keyValue.Key.Mark,
                    Message = $"{keyValue.Key.Mark} are connected to two different Running Networks",
                    Suggestion = "Due to the limitation in Civil 3D, any DALSARIO node can be connected to pipes with the same Running Networks",
                    Type = VerificationOutput.Level.Error,
                    VerificationTypeEnum = VerificationTypeEnum.ERunningNetworkNotSeparated
                });
            }
        }

        /// <summary>
        /// No orphan nodes
        /// </summary>
        private void VerifyNodeIntegrity()
        {
            // Adds one error per orphan node; these outputs carry no Mark.
            var orphanNodes = _container.OrphanNodes();
            foreach (var orphanNode in orphanNodes)
            {
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    Message = $"{orphanNode.Mark} is an orphaned node",
                    Suggestion = $"Go to MiTS and ensure that there is no orphaned node for {ModuleType}",
                    Type = VerificationOutput.Level.Error,
                    VerificationTypeEnum = VerificationTypeEnum.EOrphanNode
                });
            }
        }

        /// <summary>
        /// Counts all items, then counts the items left after removing those with equal Marks. Any
        /// difference means there is at least one duplicate, and it is reported once per
        /// collection. For example, Marks M1, M1, M2 give 3 against 2.
        /// </summary>
        private void DuplicatedMarkCheck<T>(ObservableCollectionEx<T> observable, string entityType) where T : IMarkedEntity
        {
            // Select removes nothing, so this is simply the item count.
            int markCount = observable.Select(oo => oo.Mark).Count();
            int distinctCount = observable.Distinct(new EntitySameMarkEqualityComparer<T>()).Count();
            if (markCount != distinctCount)
            {
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    Message = $"{ModuleType} {entityType} contains duplicated Mark. Civil3D can't accept duplicated Marks",
                    Suggestion = $"Go to MiTS and ensure that there is no duplicated Mark for {ModuleType} {entityType}",
                    Type = VerificationOutput.Level.Error,
                    VerificationTypeEnum = VerificationTypeEnum.EDuplicatedMark
                });
            }
        }

        private void DuplicatedMarkCheck()
        {
            DuplicatedMarkCheck(NodeList, "Node");
            DuplicatedMarkCheck(PipeList, "Edge");
        }

        public override void Verify()
        {
            // Every check runs inside the callback given to VerifyFunc, which supplies the
            // Transaction that is passed on to VerificationMeat.
            VerifyFunc(ts =>
            {
                DuplicatedMarkCheck();
                RunningNetworkWellSeparationVerification();
                RunningNetworkUniqueDefinitionVerification();
                VerifyNodeIntegrity();
                VerificationMeat(ts);
            });
        }

        /// <summary>
        /// Two entities are equal when their Marks match ordinally. Two null Marks also count as
        /// equal and both hash to 0, so they are reported as duplicates.
        /// </summary>
        private class EntitySameMarkEqualityComparer<T> : IEqualityComparer<T> where T : IMarkedEntity
        {
            public bool Equals(T x, T y)
            {
                return string.Equals(x.Mark, y.Mark);
            }

            public int GetHashCode(T obj)
            {
                return obj.Mark?.GetHashCode() ?? 0;
            }
        }
    }
}
