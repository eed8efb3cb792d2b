/*
 * Keeps a Civil 3D pipe network and the DALSARIO node and pipe model in step, in both directions.
 * SmarterSyncFromC3DNetwork reads the network's structures and pipes into DALSARIO nodes and
 * pipes, and SmarterSyncToC3DNetwork writes the model back into the network. Each direction runs a
 * TwoWaySyncWorker for nodes and then one for pipes, and applies the added and deleted lists it
 * returns. Structures and nodes are linked through the structure handle kept in each node's XData
 * under the Civil3D key. Pipe sizes are matched against the part family's sizes, with a new size
 * added when none fits, and problems are reported through GetActionMessages. Subclasses supply the
 * layers, the size comparison, size creation and part family sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Civil3DIntegrator.Properties;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Data.Algorithms;

namespace DALSARIO.Civil3DIntegrator
{
    public abstract partial class BaseSync<N, E, PM> : NetworkUtilitySync<N, E>
        where N : INode
        where E : IEdge<N>
        where PM : PipeMapping
    {
        /// <summary>
        /// Layer that UpdateNodeAction puts each structure it writes on.
        /// </summary>
        protected abstract string NodeLayer { get; }
        protected abstract string PipeLayer { get; }

        protected virtual void SyncGlobalRules(Transaction ts, Autodesk.Civil.DatabaseServices.Network network) { }

        protected abstract void UpdateInverseGradient(E pipe);

        /// <summary>
        /// Called by SyncPipePartList only for mappings whose Civil 3D part family is used by at
        /// least one pipe in the network, with that family opened for read.
        /// </summary>
        protected abstract void SyncPartFamily(NetworkGroupInfo<PM> networkGroupInfo, PM mappingInfo,
            PartFamily source);

        /// <summary>
        /// Decides whether a Civil 3D part size fits a DALSARIO pipe within Limits. UpdatePipeSize
        /// uses it to skip a size swap, and GetSamePartSize uses it to search a family's sizes.
        /// </summary>
        protected abstract bool CheckIsTheSamePartSize(PartSize partSize, E newDALSARIOPipe, Limits limits);

        /// <summary>
        /// Builds the size record that GetPartSizeId adds to a family when no existing size
        /// matches. If adding it throws ArgumentException, the family's first size is used instead.
        /// </summary>
        protected abstract SizeFilterRecord CreatePartSize(Transaction ts, PartFamily partFamily, E pipeDALSARIO);

        protected BaseSync(INetworkContainer<E, N> project, IUtilityParameter utilityParameter, Limits limits,
            Database database,
            CivilDocument civilDocument)
            : base(project, limits, utilityParameter, database, civilDocument)
        {
        }

        /// <summary>
        /// Returns structures first and pipes second, then the network's surface. Callers
        /// deconstruct the tuple in that order.
        /// </summary>
        protected override (List<ObjectId>, List<ObjectId>, Autodesk.Civil.DatabaseServices.Surface)
            ObtainStructureInfos(Transaction ts, ObjectId oNetworkId)
        {
            var oNetwork = ts.GetObject<Autodesk.Civil.DatabaseServices.Network>(oNetworkId, OpenMode.ForRead);
            var oPipeIds = oNetwork.GetPipeIds();
            var oStructureIds = oNetwork.GetStructureIds();
            var oSurface = oNetwork.GetSurface(ts);
            return (oStructureIds.ToList(), oPipeIds.ToList(), oSurface);
        }

        /// <summary>
        /// Pulls the Civil 3D network into the DALSARIO lists. It returns without changes when the
        /// network object cannot be opened.
        /// </summary>
        protected override void SmarterSyncFromC3DNetwork(Transaction ts, INetworkGroupInfo networkGroupInfo)
        {
            var oNetworkId = ACADDatabase.GetObjectId(networkGroupInfo.Civil3DNetwork);
            var oNetwork = ts.GetObject<Autodesk.Civil.DatabaseServices.Network>(oNetworkId, OpenMode.ForRead);

            if (oNetwork is null)
            {
                return;
            }

            var (oStructureIds, oPipeIds, oSurface) = ObtainStructureInfos(ts, oNetworkId);
            //check through partSize first, to make sure all pipes are in the correct partSize after sync back
            var network = (NetworkGroupInfo<PM>)networkGroupInfo;
            SyncPipePartList(ts, network, oNetwork);

            var servedNodeConnection = ComputeDALSARIONodeConnection;
            var filteredNodeList = FilteredNodeList(networkGroupInfo, servedNodeConnection);
            // Structure ids are the source and DALSARIO nodes the target. A matched pair is
            // updated from the structure, and an unmatched structure yields a new node tagged with
            // its handle.
            var nodeWorker = new TwoWaySyncWorker<ObjectId, N>(oStructureIds, filteredNodeList,
                (oid, nn) => NodeEquality(oid, nn),
                (oid, nn) => { UpdateNodeAction(ts, oSurface, oid, nn); },
                oid => CreateNodeFunc(ts, oSurface, oid));

            var nodeReturns = nodeWorker.UpdateTarget();

            // New nodes are added before the pipe pass, but deleted nodes are removed only after
            // it. Changing this order changes which nodes are in NodeList while pipes are synced.
            foreach (var n in nodeReturns.AddedList)
            {
                NodeList.Add(n);
            }

            // Same pattern for pipes: Civil 3D pipe ids are the source and the filtered DALSARIO
            // pipes the target.
            var edgeWorker = new TwoWaySyncWorker<ObjectId, E>(oPipeIds, FilteredPipeList(networkGroupInfo),
                (oid, edge) => PipeEquality(oid, edge),
                (pid, edge) => { UpdateEdgeAction(ts, network, pid, edge); },
                oid => CreateEdgeFunc(ts, network, oid));

            var edgeReturn = edgeWorker.UpdateTarget();

            foreach (var deletedE in edgeReturn.DeletedList)
            {
                PipeList.Remove(deletedE);
            }

            foreach (var addedE in edgeReturn.AddedList)
            {
                PipeList.Add(addedE);
            }

            foreach (var deletedN in nodeReturns.DeletedList)
            {
                NodeList.Remove(deletedN);
            }
        }

        /// <summary>
        /// Creates a node for a structure that has no match. The structure's handle value goes into
        /// XData first, so later syncs can pair the two, and then the node's fields are filled from
        /// the structure.
        /// </summary>
        private N CreateNodeFunc(Transaction ts, Autodesk.Civil.DatabaseServices.Surface surface, ObjectId source)
        {
            var na = CreateNode();
            na.XData[OtherSoftwareType.Civil3D] = source.Handle.Value;
            UpdateNodeAction(ts, surface, source, na);
            return na;
        }

        /// <summary>
        /// Adds a structure for a node that has no match. The location comes from the node position
        /// at the minimum invert level that NetworkAnalysis.MinIL finds over the node's connected
        /// pipes. It is added with rotation 0 using the default or fallback family and size. The
        /// new handle is written back to the node, and the structure's name, position and layer are
        /// then set from the node.
        /// </summary>
        private ObjectId CreateNodeFunc(Transaction ts, NetworkGroupInfo<PM> networkGroupInfo,
            Autodesk.Civil.DatabaseServices.Network network, Dictionary<N, List<E>> nodeConnection, N source)
        {
            var (familyId, sizeId) = GetPartFamilySize(ts, networkGroupInfo, network);
            var minIL = NetworkAnalysis<N, E>.MinIL(nodeConnection, source);
            var point = source.NodePositionToDbUnits(minIL, CivilDoc);
            var structureId = ObjectId.Null;
            network.AddStructure(familyId, sizeId, point, 0, ref structureId, true);

            source.XData[OtherSoftwareType.Civil3D] = structureId.Handle.Value;
            UpdateNodeAction(ts, source, structureId);

            return structureId;
        }

        /// <summary>
        /// Uses the group's default structure family and size only when both handles resolve in the
        /// database. If either does not, it falls back to the first structure family in the
        /// network's parts list and that family's first size.
        /// </summary>
        private Tuple<ObjectId, ObjectId> GetPartFamilySize(Transaction ts, NetworkGroupInfo<PM> networkGroupInfo,
            Autodesk.Civil.DatabaseServices.Network network)
        {
            if (!ACADDatabase.TryGetObjectId(networkGroupInfo.StructurePartFamilyDefault.Handle, out var familyId))
            {
                var (id1, id2) = DefaultPartFamilyInfos(ts, network);
                return new Tuple<ObjectId, ObjectId>(id1, id2);
            }

            if (!ACADDatabase.TryGetObjectId(networkGroupInfo.StructurePartSizeDefault.Handle, out var sizeId))
            {
                var (id1, id2) = DefaultPartFamilyInfos(ts, network);
                return new Tuple<ObjectId, ObjectId>(id1, id2);
            }

            return new Tuple<ObjectId, ObjectId>(familyId, sizeId);
        }

        /// <summary>
        /// Index 0 picks the first structure family by domain, and size index 0 the first size in
        /// that family.
        /// </summary>
        private static (ObjectId, ObjectId) DefaultPartFamilyInfos(Transaction ts,
            Autodesk.Civil.DatabaseServices.Network network)
        {
            var partsList = ts.GetObject<PartsList>(network.PartsListId, OpenMode.ForWrite);

            var structureFamilyIds = partsList.GetPartFamilyIdsByDomain(DomainType.Structure);
            var familyId = structureFamilyIds[0];

            var structurePartFamily = ts.GetObject<PartFamily>(familyId, OpenMode.ForWrite);
            const int structureSize = 0;
            var sizeId = structurePartFamily[structureSize];
            return (familyId, sizeId);
        }

        /// <summary>
        /// Writes a node onto its structure. The structure name becomes the handle value stored in
        /// the node's XData, the position is converted to drawing units, and the structure goes
        /// onto NodeLayer.
        /// </summary>
        private void UpdateNodeAction(Transaction ts, N source, ObjectId target)
        {
            var targetAcObj = ts.GetObject<Structure>(target, OpenMode.ForWrite);
            targetAcObj.Name = source.XData[OtherSoftwareType.Civil3D].ToString();
            targetAcObj.Position = source.NodePositionToDbUnits(CivilDoc);
            SetLayer(ts, targetAcObj, NodeLayer);
        }

        /// <summary>
        /// Reads a structure into a node. The name becomes Mark and the position is converted to
        /// millimetres. The surface is sampled at the structure's XY.
        /// </summary>
        private void UpdateNodeAction(Transaction ts, Autodesk.Civil.DatabaseServices.Surface surface, ObjectId source,
            N target)
        {
            var sourceAcObj = ts.GetObject<Structure>(source, OpenMode.ForRead);
            target.Mark = sourceAcObj.Name;
            target.Position = (PointD)sourceAcObj.Position.ToMM(CivilDoc);
            var surfacePoint = surface.GetSurfacePoint(sourceAcObj.Position.ToPoint2D());

            // GroundLevel changes only when the surface returns a point there (Item1 true), in
            // metres. Otherwise the node keeps its previous ground level.
            if (surfacePoint.Item1)
            {
                target.GroundLevel = surfacePoint.Item2.ToM(CivilDoc);
            }
        }

        /// <summary>
        /// Pushes DALSARIO nodes and pipes into the Civil 3D network, opened for write, and returns
        /// with no changes if it cannot be opened. Nodes are synced before pipes, and Cleanup
        /// receives both worker results.
        /// </summary>
        protected override void SmarterSyncToC3DNetwork(Transaction ts, INetworkGroupInfo networkGroupInfo)
        {
            var oNetworkId = ACADDatabase.GetObjectId(networkGroupInfo.Civil3DNetwork);
            var oNetwork = ts.GetObject<Autodesk.Civil.DatabaseServices.Network>(oNetworkId, OpenMode.ForWrite);

            if (oNetwork is null)
            {
                return;
            }

            var nodeConnection = ComputeDALSARIONodeConnection;
            var (oStructureIds, oPipeIds, _) = ObtainStructureInfos(ts, oNetworkId);
            var networkInfo = (NetworkGroupInfo<PM>)networkGroupInfo;
            
            // Here DALSARIO nodes are the source and structure ids the target. The equality lambda
            // swaps its arguments into NodeEquality's structure-then-node order.
            var nodeWorker = new TwoWaySyncWorker<N, ObjectId>(FilteredNodeList(networkInfo,nodeConnection),  oStructureIds,
                (dalsarioNode, c3dNode) => NodeEquality(c3dNode, dalsarioNode),
                (source, target) => { UpdateNodeAction(ts, source, target); },
                source => CreateNodeFunc(ts, networkInfo, oNetwork, nodeConnection, source));

            var nodeReturn = nodeWorker.UpdateTarget();

            // Pipes follow the same direction as nodes, with PipeEquality's arguments swapped the
            // same way.
            var edgeWorker = new TwoWaySyncWorker<E, ObjectId>(FilteredPipeList(networkGroupInfo), oPipeIds,
                (edge, id) => PipeEquality(id, edge), (source, target) =>
                {
                    UpdateTargetAction(ts, networkInfo, source, target);
                }, source => CreateEdgeFunc(ts, networkInfo, oNetwork, source));

            var edgeReturn = edgeWorker.UpdateTarget();

            Cleanup(ts, oNetworkId, nodeReturn, edgeReturn);
        }

        /// <summary>
        /// Points one end of a pipe at the node's structure, found from the handle stored in the
        /// node's XData. If that end already uses this structure, nothing changes. If it is
        /// connected elsewhere, it is disconnected first; if it is unconnected (Null), it is
        /// connected directly.
        /// </summary>
        private void ReconnectToStructure(Autodesk.Civil.DatabaseServices.Pipe pipeC3DTarget, ObjectId structureId,
            Autodesk.Civil.DatabaseServices.ConnectorPositionType connectorPositionType, N nodeSource)
        {
            var nodeStructureId =
                ACADDatabase.GetObjectId(false, new Handle(nodeSource.XData[OtherSoftwareType.Civil3D]), 0);
            if (nodeStructureId.Equals(structureId))
            {
                return;
            }

            if (structureId != ObjectId.Null)
            {
                pipeC3DTarget.Disconnect(connectorPositionType);
            }

            pipeC3DTarget.ConnectToStructure(connectorPositionType, nodeStructureId, true);
        }
        
        /// <summary>
        /// Returns false when the mapping has no DALSARIO pipe type or its family handle is the
        /// default value. Otherwise it opens each pipe and returns true at the first one whose
        /// family handle matches. SyncPipePartList calls it once per mapping, so work grows with
        /// mappings times pipes.
        /// </summary>
        private bool IsUsedInPipeNetwork(Transaction ts, ObjectIdCollection oPipeIds, PM info)
        {
            var c3dPartFamilyId = info.C3DPartFamily;

            if (string.IsNullOrEmpty(info.PipeType_DALSARIO) || c3dPartFamilyId.Handle == default)
            {
                return false;
            }

            foreach (ObjectId oPipeId in oPipeIds)
            {
                var oPipe = ts.GetObject<Autodesk.Civil.DatabaseServices.Pipe>(oPipeId, OpenMode.ForRead);

                if (oPipe.PartFamilyId.Handle == c3dPartFamilyId.Handle)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Refreshes part family data only for mappings the network's pipes actually use, before
        /// nodes and pipes are synced back.
        /// </summary>
        private void SyncPipePartList(Transaction ts, NetworkGroupInfo<PM> networkGroupInfo,
            Autodesk.Civil.DatabaseServices.Network oNetwork)
        {
            var oPipeIds = oNetwork.GetPipeIds();
            foreach (var info in networkGroupInfo.PipeMaterialMapping)
            {
                if (IsUsedInPipeNetwork(ts, oPipeIds, info))
                {
                    var pf = ts.GetObject<PartFamily>(ACADDatabase, info.C3DPartFamily.Handle, OpenMode.ForRead);
                    SyncPartFamily(networkGroupInfo, info, pf);
                }
            }
        }

        /// <summary>
        /// Finds a part family and size for a DALSARIO pipe. Two Null ids mean the family could not
        /// be opened, and UpdatePipeSize then skips the swap. When no size matches, a new size is
        /// added and the search is repeated. The size id from that second search is returned as
        /// found, so it can be Null if the new size still does not match.
        /// </summary>
        private Tuple<ObjectId, ObjectId> GetPartSizeId(Transaction ts, EntityC3DInfo c3DEntityC3DFamily, E pipeDALSARIO,
            Autodesk.Civil.DatabaseServices.Pipe pipeExisting)
        {
            var partFamily =
                ts.GetObject<PartFamily>(ACADDatabase, c3DEntityC3DFamily.Handle, OpenMode.ForWrite);

            if (partFamily is null)
            {
                return new Tuple<ObjectId, ObjectId>(ObjectId.Null, ObjectId.Null);
            }

            var sizeId = GetSamePartSize(pipeDALSARIO, partFamily);
            if (sizeId != ObjectId.Null)
            {
                return new Tuple<ObjectId, ObjectId>(partFamily.ObjectId, sizeId);
            }
            else
            {
                try
                {
                    partFamily.AddPartSize(CreatePartSize(ts, partFamily, pipeDALSARIO));
                    var newSizeId = GetSamePartSize(pipeDALSARIO, partFamily);
                    return new Tuple<ObjectId, ObjectId>(partFamily.ObjectId, newSizeId);
                }
                catch (ArgumentException)
                {
                    // A null existing pipe gives ObjectId.Null, so the message highlights no
                    // entity.
                    var ed = pipeExisting?.ObjectId ?? ObjectId.Null;
                    GetActionMessages.Add(new VerificationOutput
                    {
                        CivilType = CivilType, HighlightedEntity = ed, Mark = pipeDALSARIO.Mark,
                        VerificationTypeEnum = VerificationTypeEnum.EPartSizeNotExist,
                        Message = $"Pipe {pipeDALSARIO.Mark} size {pipeDALSARIO.DimensionInfo()} is not within the Part Catalog, so it can't be created or synchronized. Another dimension pipe is being used instead. Please change.",
                        Suggestion = $"Please add the {pipeDALSARIO.Mark} size {pipeDALSARIO.DimensionInfo()}  to the Part Catalog in Civil3D manually, you need to refer to Civil 3D blog post for this",
                        Type = VerificationOutput.Level.Error
                    });
                    var partSize = (PartSize)partFamily[0].GetObject(OpenMode.ForRead);
                    return new Tuple<ObjectId, ObjectId>(partFamily.ObjectId, partSize.ObjectId);
                }
            }
        }

        /// <summary>
        /// Searches sizes in catalog order and returns the first one that CheckIsTheSamePartSize
        /// accepts. It returns ObjectId.Null when the family has no sizes or none match.
        /// </summary>
        private ObjectId GetSamePartSize(E pipeDALSARIO, PartFamily partFamily)
        {
            //check whether c3d part size is matched with sewNET
            for (var i = 0; i < partFamily.PartSizeCount; i++)
            {
                var familySize = (PartSize)partFamily[i].GetObject(OpenMode.ForRead);

                if (CheckIsTheSamePartSize(familySize, pipeDALSARIO, Limits))
                {
                    return familySize.ObjectId;
                }
            }

            return ObjectId.Null;
        }

        /// <summary>
        /// Leaves the pipe alone when its current size already matches. Otherwise it finds the
        /// Civil 3D family through the pipe material mapping by the pipe's part family name. A
        /// missing mapping is reported as Info and the pipe is not changed.
        /// </summary>
        private void UpdatePipeSize(Transaction ts, NetworkGroupInfo<PM> networkGroupInfo, E source,
            Autodesk.Civil.DatabaseServices.Pipe target)
        {
            var partSizeExisting = target.GetPartSize(ts);
            if (CheckIsTheSamePartSize(partSizeExisting, source, Limits))
            {
                return;
            }

            var partFamilyC3D = source.FindPartFamily<N, E, PM>(networkGroupInfo.PipeMaterialMapping);
            if (partFamilyC3D == null)
            {
                GetActionMessages.Add(new VerificationOutput
                {
                    VerificationTypeEnum = VerificationTypeEnum.IPartFamilyNotExist, CivilType = CivilType,
                    Type = VerificationOutput.Level.Info, HighlightedEntity = target.ObjectId,
                    Mark = source.Mark,
                    Message =
                        $"{source.Mark}'s part family name, {source.PartFamilyName} doesn't exist in C3D. Pipe size cannot be updated",
                    Suggestion =
                        $"Define the mapping for  {source.PartFamilyName} in the Settings panel, or choose another Pipe/Drain Type in MiTS"
                });
                return;
            }

            var (id1, id2) = GetPartSizeId(ts, partFamilyC3D, source, target);
            var partFamilyId = id1;
            var partSizeId = id2;

            // The swap happens only when both the family and size ids resolved. A Null id from
            // GetPartSizeId leaves the pipe's current family and size in place.
            if (partFamilyId != ObjectId.Null && partSizeId != ObjectId.Null)
            {
                target.SwapPartFamilyAndSize(partFamilyId, partSizeId);
            }
        }
    }
}
