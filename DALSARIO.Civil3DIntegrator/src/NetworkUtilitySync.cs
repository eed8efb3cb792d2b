/*
 * Provides the shared two-way synchronisation between a DALSARIO network of nodes N and edges E
 * and Civil 3D pipe networks, with subclasses supplying the type-specific steps. SyncFromC3D runs
 * in one read transaction: for each group it first makes sure a running network exists, then lets
 * the subclass import that group's Civil 3D network. SyncToC3D runs in one locked write
 * transaction and lets the subclass push each group back. Both paths go through SyncFunc, which
 * skips a group when the mode is NoSync or the group has no Civil 3D network. Items on the two
 * sides are paired by the AutoCAD handle stored in each DALSARIO item's XData.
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
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Data.Algorithms;

namespace DALSARIO.Civil3DIntegrator
{
    /// <summary>
    /// 单一类型的管网和CAD之间的同步机制
    /// </summary>
    public abstract partial class NetworkUtilitySync<N, E> : ACADTransaction, ICivilIndividualTypeSync, ICADIndividualTypeSync
        where N : INode where E : IEdge<N>
    {
        /// <summary>
        /// Taken from the utility parameter at construction, and enumerated again on every sync in
        /// both directions.
        /// </summary>
        private readonly IEnumerable<INetworkGroupInfo> _networkGroupInfos;
        
        /// <summary>
        /// Warnings and caught AutoCAD errors are appended here. Nothing in this class clears the
        /// list, so messages from repeated syncs accumulate.
        /// </summary>
        public List<VerificationOutput> GetActionMessages { get; }

        /// <summary>
        /// 间接获取MES中的管网节点
        /// </summary>
        protected ObservableCollectionEx<N> NodeList => Project.NetworkNodes;

        /// <summary>
        /// 间接获取MES中的管网管线
        /// </summary>
        protected ObservableCollectionEx<E> PipeList => Project.NetworkEdges;

        /// <summary>
        /// 计算管网节点之间的连接关系
        /// </summary>
        protected Dictionary<N, List<E>> ComputeDALSARIONodeConnection =>
            NetworkAnalysis<N, E>.CreateNodeConnection(PipeList);

        /// <summary>
        /// 限制器
        /// </summary>
        protected Limits Limits { get; }

        private INetworkContainer<E, N> Project { get; }

        /// <summary>
        /// 模式
        /// </summary>
        protected SyncMode Mode { get; }


        protected NetworkUtilitySync(INetworkContainer<E, N> project, Limits limits,
            IUtilityParameter utilityParameter, Database database, CivilDocument civilDocument) : base(database,
            civilDocument)
        {
            Project = project;
            GetActionMessages = new List<VerificationOutput>();
            _networkGroupInfos = utilityParameter.NetworkGroupInfos;
            Limits = limits;
            Mode = utilityParameter.Mode;
        }

        protected abstract N CreateNode(); // 添加点对点模式（用于连通CAD的单一节点和MES的节点）

        protected abstract E CreatePipe(INetworkGroupInfo existingNetworkGroupInfo); // 添加（引擎）管线对管线模型（用于联通CAD的单一边和MES的边）

        /// <summary>
        /// Called for every group before SyncFunc checks the mode or the Civil 3D network, so
        /// running networks are created even for groups that are then skipped.
        /// </summary>
        protected abstract void AddRNToDALSARIO(
            INetworkGroupInfo
                networkGroupInfo); //在MES中创建新的运行网络，以防找不到相应名称的运行网络对应

        public abstract CivilEntityType CivilType { get; }

        /// <summary>
        /// 智能化的从C3D导入节点和管线信息，其中该管网的连接方式将保留
        /// </summary>
        /// <param name="ts"></param>
        /// <param name="networkGroupInfo"></param>
        protected abstract void SmarterSyncFromC3DNetwork(
            Autodesk.AutoCAD.DatabaseServices.Transaction ts,
            INetworkGroupInfo networkGroupInfo);

        /// <summary>
        /// 获取管网中的结构物、管线以及目标曲面
        /// </summary>
        /// <returns></returns>
        protected abstract (List<ObjectId> structureIds, List<ObjectId> pipesIds, Autodesk.Civil.DatabaseServices.Surface targetSurface)
            ObtainStructureInfos(Transaction ts,
                ObjectId oNetworkId);

        /// <summary>
        /// 智能化的将节点和管线信息同步回C3D
        /// </summary>
        /// <param name="ts"></param>
        /// <param name="networkGroupInfo"></param>

        protected abstract void SmarterSyncToC3DNetwork(Autodesk.AutoCAD.DatabaseServices.Transaction ts,
            INetworkGroupInfo networkGroupInfo);

        /// <summary>
        /// 从CAD中导入点线信息
        /// </summary>
        public void SyncFromC3D()
        {
            // Z import is forced on for the import and the previous setting is put back
            // afterwards.
            var oldImportZDuringCADImport = Project.ImportZDuringCADImport;

            Project.ImportZDuringCADImport = true;
            // All groups share one transaction, which is never committed, and no document lock is
            // taken.
            Read(ts =>
            {
                foreach (INetworkGroupInfo networkGroupInfo in _networkGroupInfos)
                {
                    AddRNToDALSARIO(networkGroupInfo);

                    SyncFunc(networkGroupInfo, () => { SmarterSyncFromC3DNetwork(ts, networkGroupInfo); });
                }
            });

            Project.ImportZDuringCADImport = oldImportZDuringCADImport;
        }

        private void SyncFunc(INetworkGroupInfo networkGroupInfo, Action action)
        {
            // With SyncMode.NoSync, or with a group that has no Civil 3D network or only a default
            // handle, the group is skipped without a message.
            if (Mode == SyncMode.NoSync)
                return;

            // A group whose Civil 3D network is present but holds the default Handle counts as
            // unlinked.
            if (networkGroupInfo.Civil3DNetwork == null ||
                networkGroupInfo.Civil3DNetwork.Handle == default) return;

            action();
        }


        /// <summary>
        /// Pairs each Civil 3D part with the DALSARIO item whose XData holds the part's handle
        /// value, then renames the part to that item's mark. Items without an AutoCAD handle are
        /// ignored. Every target must have a matching item, or the dictionary lookup throws
        /// KeyNotFoundException. Two items holding the same handle make ToDictionary throw.
        /// </summary>
        private static void MarkSynchronization<T>(Transaction ts, ObservableCollectionEx<T> source,
            List<ObjectId> targets) where T : IExData, IMarkedEntity
        {
            //因为CAD和MES中的对象都是复用的, 而考虑到删除的存在,
            //同时又考虑到MES中的刷新的速度远远快于CAD中的刷新速度，为了保证正确性，将每个结构物的CAD元件和MES元件图用扩展句柄结合起来
            Dictionary<long, T> pairs = source
                .Where(ss => ss.XData.ContainsKey(OtherSoftwareType.AutoCAD))
                .ToDictionary(ss => ss.XData[OtherSoftwareType.AutoCAD], ss => ss);

            foreach (ObjectId target in targets)
            {
                var entity = ts.GetObject<Autodesk.Civil.DatabaseServices.Entity>(target, OpenMode.ForWrite);

                entity.Name = pairs[entity.Handle.Value].Mark;
            }
        }

        /// <summary>
        /// 该方法不方便处理新增加 node 和edge的情形，不如直接判断Handle，因为新的被删除过因为重用的缘故而被刷新过的wire此方法依然成立
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        protected bool NodeEquality(ObjectId objectId, N node)
        {
            return EntityEquality(objectId, node);
        }

        /// <summary>
        /// 该方法不方便处理新增加 node 和edge的情形，不如直接判断Handle，因为新的被删除过因为重用的缘故而被刷新过的wire此方法依然成立
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="edge"></param>
        /// <returns></returns>
        protected bool PipeEquality(ObjectId objectId, E edge)
        {
            return EntityEquality(objectId, edge);
        }

        private static bool EntityEquality<T>(ObjectId objectId, T entity) where T : IExData
        {
            return EntityEquality(objectId.Handle.Value, entity);
        }

        /// <summary>
        /// Items never linked to AutoCAD never match. An item storing 675 matches an ObjectId whose
        /// Handle.Value is 675, which is hexadecimal handle 2A3.
        /// </summary>
        protected static bool EntityEquality<T>(long handleValue, T entity) where T : IExData
        {
            if (!entity.XData.ContainsKey(OtherSoftwareType.AutoCAD))
                return false;

            return entity.XData[OtherSoftwareType.AutoCAD] == handleValue;
        }

        /// <summary>
        /// 智能化的将节点和管线信息同步到CAD中
        /// </summary>
        public void SyncToC3D()
        {
            // The catch sits inside the lambda, so Write still commits after an AutoCAD exception.
            // Groups finished before the failing one keep their changes, and later groups are not
            // processed.
            Write(ts =>
            {
                try
                {
                    foreach (INetworkGroupInfo networkGroupInfo in _networkGroupInfos)
                    {
                        SyncFunc(networkGroupInfo, () => { SmarterSyncToC3DNetwork(ts, networkGroupInfo); });
                    }
                }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                {
                    GetActionMessages.Add(new VerificationOutput()
                    {
                        CivilType = CivilType,
                        Type = VerificationOutput.Level.Error,
                        VerificationTypeEnum = VerificationTypeEnum.AutoCADError,
                        Message =
                            $"{CivilType} unable to sync. Most probably because of the corruption of the Part Family for the newly defined Structure",
                        Suggestion =
                            $"Go to Parameter-> {CivilType} Sync, duplicate the Part Family used by the " +
                            $"Default New Structure Part Family, and use that one"
                    });
                }
            });
        }

        /// <summary>
        /// CAD两点之间画曲线时忽略中间点的检查
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        protected void CurvePipeVerification(E source, ObjectId target)
        {
            // A null or empty list of intermediate points produces no warning. The target ObjectId
            // is stored so the straightened pipe can be highlighted.
            if (source.IntermediatePoints != null && source.IntermediatePoints.Any())
                GetActionMessages.Add(new VerificationOutput()
                {
                    CivilType = CivilType,
                    VerificationTypeEnum = VerificationTypeEnum.WCurvePipe,
                    HighlightedEntity = target,
                    Type = VerificationOutput.Level.Warning,
                    Mark = source.Mark,
                    Message =
                        $"In DALSARIO,{CivilType} {source.Mark} is represented as a curve pipe without intermediate nodes, " +
                        $"such equivalent can't be found in Civil 3D directly. " +
                        $"So it is now represented as a straight pipe connecting between the end structure",
                    Suggestion =
                        $"Consider modelling DALSARIO pipe with straight pipes, or use Civil 3D 'curve pipe' function to remodel it for better 2D profile representation"
                });
        }

        protected void Cleanup(Transaction ts, ObjectId networkTarget, ModifiedList<ObjectId> nodeModifiedList,
            ModifiedList<ObjectId> pipeModifiedList)
        {
            // Pipes are erased before structures, and both are erased before marks are rewritten
            // on what the network still holds.
            RemoveEntities(ts, pipeModifiedList.DeletedList);
            RemoveEntities(ts, nodeModifiedList.DeletedList);

            MarkSynchronization(ts, networkTarget);
        }

        private void MarkSynchronization(Transaction ts, ObjectId networkTarget)
        {
            // The target surface is ignored. Structures are paired against NodeList and pipes
            // against PipeList.
            var (structureIds, pipesIds, _) = ObtainStructureInfos(ts, networkTarget);

            MarkSynchronization(ts, NodeList, structureIds);
            MarkSynchronization(ts, PipeList, pipesIds);
        }
    }
}
