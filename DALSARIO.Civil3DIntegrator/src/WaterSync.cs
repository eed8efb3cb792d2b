/*
 * Keeps a LoopWin water project and a Civil 3D pressure pipe network in step, in either direction,
 * as a subclass of NetworkUtilitySync. From Civil 3D, pressure pipes are turned into temporary
 * pipe and node records, and nodes are merged by handle or by truncated position. TwoWaySyncWorker
 * then updates or creates project nodes first, and pipes second, resolving pipe ends through a
 * node map, before NodeList and PipeList are edited. Toward Civil 3D, project nodes are matched to
 * fittings and appurtenances and project pipes to pressure pipes, and parts come from the
 * network's parts list and fitting catalog where none match. The CAD handle in each entity's XData
 * links the two sides, and problems that cannot be resolved automatically are reported through
 * GetActionMessages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Geometry;
using DALSARIO.LoopWin.Data;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Data;
using DALSARIO.MiTS.Data.Parameters;
using DALSARIO.Networks.Data.Algorithms;
using DALSARIO.Utilities.DataStructures;
using INode = DALSARIO.LoopWin.Data.Entities.INode;
using Pipe = DALSARIO.LoopWin.Data.Entities.Pipe;
using Project = DALSARIO.LoopWin.Data.Project;
using Surface = Autodesk.Civil.DatabaseServices.Surface;
using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;
using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;

namespace DALSARIO.Civil3DIntegrator
{
    /// <summary>
    /// Fixes the generic node and edge types to LoopWin nodes and pipes, so every sync worker below
    /// pairs Civil 3D temp records or object ids with these types.
    /// </summary>
    public class WaterSync : NetworkUtilitySync<LoopWin.Data.Entities.INode, Pipe>
    {
        /// <summary>
        /// Project that supplies running networks, pipe types and the fire flow demand given to new
        /// nodes; new running networks and diameter sets are added to it.
        /// </summary>
        private readonly Project _proj;
        /// <summary>
        /// Prefix for marks given to Civil 3D nodes that arrive without one, producing C3D_0, C3D_1
        /// and so on, counted afresh in each conversion run.
        /// </summary>
        private const string WaterNodePrefix = "C3D_";

        public WaterSync(Project proj, IUtilityParameter utilityParameter, Limits limits, Database database, CivilDocument civilDocument) : base(proj, limits, utilityParameter, database, civilDocument)
        {
            _proj = proj;
        }

        /// <summary>
        /// Adds a prefix-displayed RunningPipe named after the group's DALSARIO running network,
        /// unless a network with exactly that name (ordinal, case-sensitive) is already listed, so
        /// repeated syncs do not duplicate it.
        /// </summary>
        protected override void AddRNToDALSARIO(INetworkGroupInfo networkGroupInfo)
        {
            if (_proj.Parameters.Input.RunningNetworks.Any(rn => string.Equals(rn.Name, networkGroupInfo.DALSARIORunningNetwork)))
            {
                return;
            }

            _proj.Parameters.Input.RunningNetworks.Add(new RunningPipe(networkGroupInfo.DALSARIORunningNetwork, RunningPipe.DisplayOption.Prefix));
        }

        /// <summary>
        /// Reads every pressure pipe in the list into a temp record, then gathers each pipe's start
        /// and end node into a set that merges equal nodes, so pipes sharing an end yield one node.
        /// The pipe records still refer to their own StartNode and EndNode objects, which may be
        /// different instances from the merged ones, so later lookups go through the same comparer
        /// rather than by reference.
        /// </summary>
        private Tuple<List<C3DLWNodeTemp2>, List<C3DWaterPipeTemp2>> ConvertWaterPipeTemp(Transaction ts,
            List<ObjectId> pipeIds, Surface surface)
        {
            var waterPipeTemps = new List<C3DWaterPipeTemp2>();

            foreach (var pipeId in pipeIds)
            {
                var pipeC3D = ts.GetObject<PressurePipe>(pipeId, OpenMode.ForRead);
                waterPipeTemps.Add(pipeC3D.ToTempEntities(ts, CivilDoc, surface));
            }


            // Counter shared by all nodes of this conversion; it starts at zero on each call, so
            // generated marks are unique only within one run.
            int markCount = 0;
            // Nodes with a CAD handle merge by handle; handle-less nodes merge when their
            // millimetre positions agree after truncation to NodePositionSignificantDigit.
            var waterNodes = new HashSet<C3DLWNodeTemp2>(new C3DNodeTempEqualityClass((int)NodePositionSignificantDigit, CivilDoc));
            foreach (var waterPipeTemp2 in waterPipeTemps)
            {
                markCount = AddWaterNode(waterNodes, waterPipeTemp2.StartNode, markCount);
                markCount = AddWaterNode(waterNodes, waterPipeTemp2.EndNode, markCount);
            }

            return new Tuple<List<C3DLWNodeTemp2>, List<C3DWaterPipeTemp2>>(waterNodes.ToList(), waterPipeTemps);
        }

        /// <summary>
        /// Adds the node to the set and names it if it is unnamed, returning the advanced counter.
        /// The mark is assigned even when Add found an equal node already present, so the counter
        /// also advances for that object. With two unnamed, separate handle-less instances at one
        /// spot, the first becomes C3D_0 in the set and the second is marked C3D_1 but not stored.
        /// Setting Mark after Add does not disturb the set, because neither Equals nor GetHashCode
        /// reads Mark.
        /// </summary>
        private static int AddWaterNode(HashSet<C3DLWNodeTemp2> waterNodes, C3DLWNodeTemp2 waterNode, int markCount)
        {
            waterNodes.Add(waterNode);
            if (waterNode.Mark == null)
            {
                waterNode.Mark = $"{WaterNodePrefix}{markCount++}";
            }

            return markCount;
        }

        /// <summary>
        /// Digit count passed to position truncation when matching handle-less nodes, both in the
        /// merge set and in CreateNodeMap.
        /// </summary>
        private static uint NodePositionSignificantDigit => 2;

        /// <summary>
        /// Tags every verification message this class raises.
        /// </summary>
        public override CivilEntityType CivilType => CivilEntityType.WaterRet;

        /// <summary>
        /// Civil 3D to DALSARIO direction. The steps run in a fixed order: sync nodes, build the
        /// node list as it will stand after that sync, map temp nodes to project nodes, sync pipes
        /// through that map, and only then write additions and deletions into NodeList and
        /// PipeList. It returns quietly when the group's network id does not open as a
        /// PressurePipeNetwork.
        /// </summary>
        protected override void SmarterSyncFromC3DNetwork(Transaction ts, INetworkGroupInfo networkGroupInfo)
        {
            var oidPressureNetwork = ACADDatabase.GetObjectId(networkGroupInfo.Civil3DNetwork);
            if (ts.GetObject<PressurePipeNetwork>(oidPressureNetwork, OpenMode.ForRead) is null)
            {
                return;
            }

            // Only pipe ids and the surface are used here; nodes come from the pipe ends, not from
            // the fitting and appurtenance ids.
            var (_, pipeIds, surface) = ObtainStructureInfos(ts, oidPressureNetwork);

            var (c3DList, pipeTemps) = ConvertWaterPipeTemp(ts, pipeIds, surface);
            var nodeConnection = ComputeDALSARIONodeConnection;
            // NodeEquality never matches a handle-less temp node, so such nodes reach the project
            // only through CreateTargetFunc, which makes them MESLWNodeDummy instances.
            var nodeTwoWaySync = new TwoWaySyncWorker<C3DLWNodeTemp2, INode>(c3DList, FilteredNodeList(networkGroupInfo, nodeConnection), NodeEquality, UpdateNodeAction, CreateTargetFunc);
            var nodeModifiedList = nodeTwoWaySync.UpdateTarget();

            // NodeList is not edited until the end, so this local list models it after the node
            // sync: current nodes, plus added ones, minus deleted ones. CreateNodeMap needs it to
            // resolve pipe ends to nodes that are not yet in NodeList.
            var nodeList = NodeList.ToList().Concat(nodeModifiedList.AddedList).ToList();
            nodeList.RemoveAll(nn =>
            {
                return nodeModifiedList.DeletedList.Contains(nn);
            });

            // Each temp node maps to a project node by handle, or else by truncated position among
            // nodes without a handle; an entry is paired with null when neither test finds a node.
            var nodeMap = CreateNodeMap(c3DList, nodeList, (int)NodePositionSignificantDigit);


            // Pipes match by CAD handle; updates and creations set From and To through nodeMap, so
            // new or updated pipes may point at dummy nodes at this stage.
            var pipeTwoWaySync = new TwoWaySyncWorker<C3DWaterPipeTemp2, Pipe>(pipeTemps, FilterPipeList(networkGroupInfo), (pipeTemp2, pipe) => EntityEquality(pipeTemp2.Handle, pipe), (pid, edge) => UpdateEdgeAction(nodeMap, pid, edge), c3dPipe => CreateTargetFunc(nodeMap, c3dPipe, networkGroupInfo));
            var pipeModifiedList = pipeTwoWaySync.UpdateTarget();

            // Dummy nodes stand in for handle-less Civil 3D nodes during the sync. Each one is
            // replaced by a LoopWinNode built from it, and existing and newly added pipes that
            // reference the dummy are repointed to the replacement.
            foreach (var mNode in nodeModifiedList.AddedList)
            {
                if (mNode is MESLWNodeDummy dummyNode)
                {
                    var replaceNode = new LoopWinNode(dummyNode);

                    NodeList.Add(replaceNode);
                    // Repointing happens before added pipes are joined to PipeList, which is why
                    // the added list is concatenated here.
                    UpdatePipesNode(PipeList.Concat(pipeModifiedList.AddedList).ToList(), dummyNode, replaceNode);
                }
                else
                {
                    NodeList.Add(mNode);
                }
            }

            foreach (var deletedPipe in pipeModifiedList.DeletedList)
            {
                PipeList.Remove(deletedPipe);
            }

            foreach (var addedPipe in pipeModifiedList.AddedList)
            {
                PipeList.Add(addedPipe);
            }

            foreach (var deletedNode in nodeModifiedList.DeletedList)
            {
                NodeList.Remove(deletedNode);
            }
        }

        /// <summary>
        /// Only pipes holding this exact dummy on an end change; a pipe with the dummy on both ends
        /// gets both ends replaced.
        /// </summary>
        private static void UpdatePipesNode(List<Pipe> addedList, MESLWNodeDummy dummyNode, LoopWinNode replaceNode)
        {
            foreach (var pipe in addedList)
            {
                pipe.From = pipe.From == dummyNode ? replaceNode : pipe.From;
                pipe.To = pipe.To == dummyNode ? replaceNode : pipe.To;
            }
        }

        /// <summary>
        /// Builds the temp-node to project-node map used for pipe ends. A handle match wins;
        /// position is a fallback tried only against project nodes with handle value 0, so a linked
        /// project node is never matched by position. SingleOrDefault throws when more than one
        /// candidate passes either test, for example two handle-less project nodes whose truncated
        /// positions coincide. The map's first side uses the merge comparer, so pipe-end records
        /// equal to a merged node resolve to the same entry.
        /// </summary>
        private BiDictionary<C3DLWNodeTemp2, INode> CreateNodeMap(List<C3DLWNodeTemp2> c3DList, List<INode> allList, int nSignificantDigit)
        {
            var nodeMap = new BiDictionary<C3DLWNodeTemp2, INode>(new C3DNodeTempEqualityClass(nSignificantDigit, CivilDoc), EqualityComparer<INode>.Default);
            foreach (var c3DlwNodeTemp2 in c3DList)
            {
                var node = allList.SingleOrDefault(mNode =>
                {
                    var handle = mNode.GetHandleValue();
                    // A zero project handle or a default temp handle means there is no CAD link,
                    // so such pairs never match by handle, even when both sides are empty.
                    if (handle.Value == 0 || c3DlwNodeTemp2.Handle == default)
                    {
                        return false;
                    }

                    return handle == c3DlwNodeTemp2.Handle;
                });

                if (node == null)
                {
                    // Positions are compared in millimetres, the unit that UpdateNodeAction stores
                    // in project nodes.
                    var pos = c3DlwNodeTemp2.Position.ToMM(CivilDoc);
                    node = allList.Where(nn => nn.GetHandleValue().Value == 0).SingleOrDefault(nn => nn.Position.Truncate(nSignificantDigit) == pos.Truncate(nSignificantDigit));
                }

                nodeMap.Add(c3DlwNodeTemp2, node);
            }

            return nodeMap;
        }

        /// <summary>
        /// Pairs a temp node with a project node only when both carry a CAD link: the project node
        /// must have a CAD entry in XData, the temp handle must be non-default, and the two handles
        /// must be equal.
        /// </summary>
        private bool NodeEquality(C3DLWNodeTemp2 nodeTemp, INode node)
        {
            if (!node.XData.ContainsKey(OtherSoftwareType.CAD))
            {
                return false;
            }

            return nodeTemp.Handle != default && nodeTemp.Handle == new Handle(node.XData[OtherSoftwareType.CAD]);
        }

        /// <summary>
        /// The CAD handle is stored before UpdateEdgeAction runs. The running network must already
        /// exist, because First throws otherwise; AddRNToDALSARIO adds it. The first project pipe
        /// type is always used.
        /// </summary>
        private Pipe CreateTargetFunc(BiDictionary<C3DLWNodeTemp2, INode> nodeMap, C3DWaterPipeTemp2 c3dPipe, INetworkGroupInfo networkGroupInfo)
        {
            var target = new Pipe
            {
                IntermediatePoints = new List<PointD>(),
                IterateDimension = false
            };

            target.XData[OtherSoftwareType.CAD] = c3dPipe.Handle;
            target.RunningPipe = _proj.Parameters.Input.RunningNetworks.First(rn => string.Equals(rn.Name, networkGroupInfo.DALSARIORunningNetwork));
            target.PipeType = _proj.Parameters.PipeTypes.First();
            UpdateEdgeAction(nodeMap, c3dPipe, target);

            return target;
        }

        /// <summary>
        /// Handle-less temp nodes become MESLWNodeDummy with no CAD entry in XData, leaving
        /// CreateNodeMap's position fallback as the way to find them; nodes with a handle become
        /// LoopWinNode tagged with that handle.
        /// </summary>
        private INode CreateTargetFunc(C3DLWNodeTemp2 oid)
        {
            var target = oid.Handle == default(Handle) ? CreateDummyNode() : CreateNode();

            if (oid.Handle != default(Handle))
            {
                target.XData[OtherSoftwareType.CAD] = oid.Handle.Value;
            }

            UpdateNodeAction(oid, target);
            return target;
        }

        /// <summary>
        /// Structure ids are the fittings followed by the appurtenances; pipe ids and the network's
        /// surface come back separately. The network is opened read-only here even when the caller
        /// holds it for write.
        /// </summary>
        protected override (List<ObjectId> structureIds, List<ObjectId> pipesIds, Surface targetSurface) ObtainStructureInfos(Transaction ts, ObjectId oNetworkId)
        {
            var oPressureNetwork = ts.GetObject<PressurePipeNetwork>(oNetworkId, OpenMode.ForRead);

            var lstPipeIDs = oPressureNetwork.GetPipeIds().ToList();
            var lstFittingIds = oPressureNetwork.GetFittingIds().ToList();
            var lstAppurtenanceIds = oPressureNetwork.GetAppurtenanceIds().ToList();
            var surface = oPressureNetwork.GetSurface(ts);

            return (lstFittingIds.Concat(lstAppurtenanceIds).ToList(), lstPipeIDs, surface);
        }

        /// <summary>
        /// Copies the mark and the position, converted to millimetres, into the project node.
        /// Ground level is set in metres only when SurfacePointExists is true; otherwise an
        /// existing project node keeps its previous ground level.
        /// </summary>
        private void UpdateNodeAction(C3DLWNodeTemp2 source, INode target)
        {
            target.Mark = source.Mark;
            target.Position = source.Position.ToMM(CivilDoc);
            if (source.SurfacePointExists)
            {
                target.GroundLevel = source.SurfaceLevel.ToM(CivilDoc);
            }
        }

        /// <summary>
        /// Sets ends, invert levels in metres, mark and diameter. edge.PipeType must already be
        /// set, which is why CreateTargetFunc assigns it first. When no diameter set matches, a new
        /// one built from the Civil 3D diameter for both arguments is appended to the shared pipe
        /// type, so later pipes of that size reuse it.
        /// </summary>
        private void UpdateEdgeAction(BiDictionary<C3DLWNodeTemp2, INode> nodeMap, C3DWaterPipeTemp2 pipeC3D, Pipe edge)
        {
            edge.From = nodeMap.GetByFirst(pipeC3D.StartNode);
            edge.To = nodeMap.GetByFirst(pipeC3D.EndNode);
            edge.StartInvertLevel = pipeC3D.StartIL.ToM(CivilDoc);
            edge.EndInvertLevel = pipeC3D.EndIL.ToM(CivilDoc);
            edge.Mark = pipeC3D.Mark;
            var diameterMM = pipeC3D.DiameterMM;
            // With a digit count of 1, 150.04 and 150.0 both round to 150.0 and match, while
            // 150.06 rounds to 150.1 and does not.
            var pipeType = edge.PipeType.Diameters.FirstOrDefault(d => Math.Round(d.InnerDiameter, (int)Limits.NSignificantDigit) == Math.Round(diameterMM, (int)Limits.NSignificantDigit));
            if (pipeType == null)
            {
                pipeType = new DiameterSet(diameterMM, diameterMM);
                edge.PipeType.Diameters.Add(pipeType);
            }

            edge.Diameter = pipeType;
        }

        private MESLWNodeDummy CreateDummyNode()
        {
            return CreateNode<MESLWNodeDummy>();
        }

        /// <summary>
        /// Every created node, dummy or not, starts with the project's fire flow water demand as
        /// its HydrantFlow.
        /// </summary>
        private T CreateNode<T>() where T : INode, new()
        {
            return new T()
            {
                HydrantFlow = _proj.Parameters.Analysis.FireFlowWaterDemand
            };
        }

        protected override INode CreateNode()
        {
            return CreateNode<LoopWinNode>();
        }

        /// <summary>
        /// Unlike the pipe CreateTargetFunc, leaves PipeType and the CAD link unset; the running
        /// network lookup with First still needs the network to be listed already.
        /// </summary>
        protected override Pipe CreatePipe(INetworkGroupInfo networkGroupInfo)
        {
            return new Pipe
            {
                IntermediatePoints = new List<PointD>(),
                IterateDimension = false,
                RunningPipe = _proj.Parameters.Input.RunningNetworks.First(rn => string.Equals(rn.Name, networkGroupInfo.DALSARIORunningNetwork))
            };
        }

        /// <summary>
        /// In SyncMode.CAD the project side is treated as empty for pipe matching; otherwise only
        /// pipes whose running network has exactly the group's name take part. Both sync directions
        /// use this filter.
        /// </summary>
        private List<Pipe> FilterPipeList(INetworkGroupInfo networkGroupInfo)
        {
            if (Mode == SyncMode.CAD)
            {
                return new List<Pipe>();
            }

            var s = new List<Pipe>();
            foreach (var pipe in PipeList)
            {
                if (string.Equals(pipe.RunningNetwork?.Name, networkGroupInfo.DALSARIORunningNetwork))
                {
                    s.Add(pipe);
                }
            }

            return s;
        }

        /// <summary>
        /// DALSARIO to Civil 3D direction. Nodes are synced into fittings and appurtenances before
        /// pipes, because creating a node stores the new fitting's handle in the node's XData, and
        /// ConnectToPipe reads that handle when attaching pipe ends. The network is opened for
        /// write because parts are added to it.
        /// </summary>
        protected override void SmarterSyncToC3DNetwork(Transaction ts, INetworkGroupInfo networkGroupInfo)
        {
            var oidPressureNetwork = ACADDatabase.GetObjectId(networkGroupInfo.Civil3DNetwork);

            var network = ts.GetObject<PressurePipeNetwork>(oidPressureNetwork, OpenMode.ForWrite);
            if (network is null)
            {
                return;
            }

            // Node-to-pipes map reused for node placement, fitting choice and port indexing. Every
            // synced node and pipe end must have an entry, because the map is read with the
            // dictionary indexer.
            var nodeConnection = ComputeDALSARIONodeConnection;

            var (structureIds, pipeIds, _) = ObtainStructureInfos(ts, oidPressureNetwork);

            var filteredNodeList = FilteredNodeList(networkGroupInfo, nodeConnection);
            var structureTwoWaySync = new TwoWaySyncWorker<INode, ObjectId>(filteredNodeList, structureIds, (dalsarioNode, c3dNode) => NodeEquality(c3dNode, dalsarioNode), (source, target) => UpdateNodeAction(ts, source, target, nodeConnection), source => CreateNodeFunc(ts, network, nodeConnection, source));
            var structureModifiedList = structureTwoWaySync.UpdateTarget();

            var pipeTwoWaySync = new TwoWaySyncWorker<Pipe, ObjectId>(FilterPipeList(networkGroupInfo), pipeIds, (edge, id) => PipeEquality(id, edge), (source, target) => UpdateTargetAction(ts, source, target, nodeConnection), source => CreateEdgeFunc(ts, network, source, nodeConnection));

            var pipeModifiedList = pipeTwoWaySync.UpdateTarget();

            Cleanup(ts, oidPressureNetwork, structureModifiedList, pipeModifiedList);
        }

        /// <summary>
        /// Chooses a pipe part size from the network's parts list. It takes the first size whose
        /// inner diameter equals the project diameter, or else the first pipe size of any diameter,
        /// in which case UpdatePipeSize later reports the mismatch. With no pipe sizes at all, it
        /// logs an error, clears the pipe's XData so it holds no CAD link, and returns
        /// ObjectId.Null.
        /// </summary>
        private ObjectId CreateEdgeFunc(Transaction ts, PressurePipeNetwork network, Pipe source, Dictionary<INode, List<Pipe>> nodeConnection)
        {
            bool PressurePipePartSizeMatchesInnerDiameter(PressurePartSize pp)
            {
                return pp.IsInnerDiameterEqual(source.Diameter.InnerDiameter);
            }

            var availableParts = ts.GetObject<PressurePartList>(network.GetPartsListIdRobust(), OpenMode.ForRead).GetParts(PressurePartDomainType.Pipe);

            var selectedPartSize = availableParts.FirstOrDefault(PressurePipePartSizeMatchesInnerDiameter);
            if (selectedPartSize != null)
            {
                return AbleToCreateEdge(selectedPartSize);
            }

            selectedPartSize = availableParts.FirstOrDefault();
            if (selectedPartSize != null)
            {
                return AbleToCreateEdge(selectedPartSize);
            }

            GetActionMessages.Add(new VerificationOutput()
            {
                CivilType = CivilType,
                VerificationTypeEnum = VerificationTypeEnum.EWaterPipeNotInCatalog,
                Type = VerificationOutput.Level.Error,
                Mark = source.Mark,
                Message = $"The pipe {source.Mark} diameter {source.Diameter.InnerDiameter} mm doesn't exist in Pressure Part list {network.PartsListName}",
                Suggestion = $"Please add the pressure part size manually to  Pressure Part list {network.PartsListName} in Civil3D",
            });

            source.XData.Clear();
            return ObjectId.Null;

            // The handle is written to XData before UpdateTargetAction runs, because that method
            // names the Civil 3D pipe from it.
            ObjectId AbleToCreateEdge(PressurePartSize partSize)
            {
                var oid = network.AddLinePipe(source.ToLineSegment3d(CivilDoc), partSize);
                source.XData[OtherSoftwareType.CAD] = oid.Handle.Value;
                UpdateTargetAction(ts, source, oid, nodeConnection);
                return oid;
            }
        }

        /// <summary>
        /// Attaches one end of a Civil 3D pipe to the fitting or appurtenance linked to the
        /// matching project node, at port pipeIndexInNodeConnection, which is the pipe's position
        /// in that node's connection list. It does nothing on Civil 3D 2022 exactly, or when the
        /// node has no CAD link. A fitting with the handle is tried first, then an appurtenance.
        /// </summary>
        private void ConnectToPipe(Transaction ts, ObjectId pipeTarget, int pipeIndexInNodeConnection, Pipe pipe, bool isStart)
        {
            if (Civil3DVersions.ExactVersion == C3DVersions.ver2022)
            {
                return;
            }

            var node = isStart ? pipe.StartNode : pipe.EndNode;
            if (!node.XData.ContainsKey(OtherSoftwareType.CAD))
            {
                return;
            }

            var handleValue = node.XData[OtherSoftwareType.CAD];

            var fitting = ts.GetObject<PressureFitting>(ACADDatabase, new Handle(handleValue), OpenMode.ForRead);
            if (fitting != null)
            {
                // The last argument picks the pipe end: 0 for the start, 1 for the end.
                ConnectPressurePipeToFunc(fitting, () => fitting.ConnectToPipe(pipeIndexInNodeConnection, pipeTarget, isStart ? 0 : 1));
                return;
            }

            var appurtenance = ts.GetObject<PressureAppurtenance>(ACADDatabase, new Handle(handleValue), OpenMode.ForRead);
            ConnectPressurePipeToFunc(appurtenance, () => appurtenance.ConnectToPipe(pipeIndexInNodeConnection, pipeTarget, isStart ? 0 : 1));

            // Returns early when any port already holds this pipe, so repeated syncs do not
            // reconnect it. For a node with three pipes where this is the third (index 2), a part
            // with only two ports gets the error asking for three openings. Otherwise the port at
            // that index is disconnected and reconnected, and any exception becomes a warning
            // instead of stopping the sync.
            void ConnectPressurePipeToFunc(PressurePart pressurePart, Action connectToPipeAction)
            {
                for (var i = 0; i < pressurePart.ConnectionCount; i++)
                {
                    if (pressurePart.GetConnectionAt(i).ConnectedId == pipeTarget)
                    {
                        return;
                    }
                }

                if (pipeIndexInNodeConnection >= pressurePart.ConnectionCount)
                {
                    GetActionMessages.Add(new VerificationOutput()
                    {
                        CivilType = CivilType,
                        VerificationTypeEnum = VerificationTypeEnum.EPressureFittingDontFit,
                        HighlightedEntity = pressurePart.ObjectId,
                        Mark = node.Mark,
                        Message =
                            "Unable to find fittings with enough opening port for this connection. Either API not supported or related fitting catalog doesn't exist",
                        Suggestion = $"Define fitting that has at least {pipeIndexInNodeConnection + 1} port opening " + "in Pressure Part Catalog, and resync again, or add in the fitting manually. " + ContactC3DSupportMessage.OnSwapPressurePart(),
                        Type = VerificationOutput.Level.Error
                    });
                }
                else
                {
                    try
                    {
                        pressurePart.DisconnectAt(pipeIndexInNodeConnection);
                        connectToPipeAction();
                    }
                    catch
                    {
                        GetActionMessages.Add(new VerificationOutput()
                        {
                            CivilType = CivilType,
                            VerificationTypeEnum = VerificationTypeEnum.WPressureFittingDontUpdate,
                            HighlightedEntity = pressurePart.ObjectId,
                            Mark = node.Mark,
                            Message = "The Pressure Fitting connection at " + node.Mark + " is not updated automatically, most likely because there are open port before real port connection",
                            Suggestion = "Real port connection must always come first before open port in the connection ordering. You may want use the 'Disconnect from all pressure parts' command on " + node.Mark + ", and retry to synch again",
                            Type = VerificationOutput.Level.Warning
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Brings a new or existing Civil 3D pipe in line with the project pipe. It names the pipe
        /// from the CAD handle and checks its size without changing it. For each end it attempts
        /// the connection and then sets that end point on the centre line for the project invert
        /// level. Finally it puts the pipe on the pipe layer and checks the end connections.
        /// </summary>
        private void UpdateTargetAction(Transaction ts, Pipe source, ObjectId target, Dictionary<INode, List<Pipe>> nodeConnection)
        {
            var pipeC3DTarget = ts.GetObject<PressurePipe>(target, OpenMode.ForWrite);
            pipeC3DTarget.Name = source.XData[OtherSoftwareType.CAD].ToString();
            UpdatePipeSize(source, pipeC3DTarget);

            // The port index is this pipe's position in the From node's connection list.
            ConnectToPipe(ts, target, nodeConnection[source.From].FindIndex(pp => pp == source), source, true);
            // The start point is assigned after the connection attempt, so the final position
            // follows the project invert level converted to drawing units.
            pipeC3DTarget.StartPoint = pipeC3DTarget.GetCenterLinePt(ts, CivilDoc, source.StartILToCADUnits(CivilDoc));

            ConnectToPipe(ts, target, nodeConnection[source.To].FindIndex(pp => pp == source), source, false);
            pipeC3DTarget.EndPoint = pipeC3DTarget.GetCenterLinePt(ts, CivilDoc, source.EndILToCADUnits(CivilDoc));

            SetLayer(ts, pipeC3DTarget, ThreeDLayers.LayerNames.Pipe.ToString());

            EndFittingVerification(ts, source, pipeC3DTarget, source.From, () => pipeC3DTarget.GetStartStructureId(), "start");
            EndFittingVerification(ts, source, pipeC3DTarget, source.To, () => pipeC3DTarget.GetEndStructureId(), "end");

            CurvePipeVerification(source, target);
        }

        /// <summary>
        /// Reports, without changing anything, when a pipe end does not sit on the part the project
        /// expects. If the project node has no CAD link (handle 0) but the Civil 3D end is attached
        /// to some structure, an info message asks for a manual connection. Otherwise the end's
        /// structure id is compared with the id resolved from the node's handle.
        /// </summary>
        private void EndFittingVerification(Transaction ts, Pipe source, PressurePipe pipeC3DTarget, INode sourceNode, Func<ObjectId> nodeStructureId, string nodePosition)
        {
            var handle = sourceNode.GetHandleValue();
            if (handle.Value == 0)
            {
                if (nodeStructureId() != ObjectId.Null)
                {
                    GetActionMessages.Add(new VerificationOutput()
                    {
                        CivilType = CivilType,
                        VerificationTypeEnum = VerificationTypeEnum.IPressurePipeNotUpdate,
                        HighlightedEntity = pipeC3DTarget.ObjectId,
                        Mark = source.Mark,
                        Message = $"Pressure Pipe {sourceNode.Mark}'s {nodePosition} node is not updated",
                        Suggestion = "Please manually connect it to the correct Pressure Fitting nearby. Or use Civil 3D 2022.1 or newer",
                        Type = VerificationOutput.Level.Info
                    });
                }

                return;
            }

            var pipeAtAppurtenanceId = ACADDatabase.GetObjectId(false, handle, 0);

            if (nodeStructureId() != pipeAtAppurtenanceId)
            {
                GetActionMessages.Add(new VerificationOutput()
                {
                    CivilType = CivilType,
                    HighlightedEntity = pipeC3DTarget.ObjectId,
                    Mark = source.Mark,
                    Message =
                        $"The Pressure Fitting connection at {nodePosition} node of Pressure Pipe {sourceNode.Mark} is not updated automatically. You need to do it manually",
                    Suggestion =
                        $"Please manually connect it to Pressure Fitting {sourceNode.Mark} as per DALSARIO layout. Also contact C3D support to enable Swapping Pressure Part Support ",
                    Type = VerificationOutput.Level.Info,
                    VerificationTypeEnum = VerificationTypeEnum.IPressurePipeNotUpdate
                });
            }
        }


        /// <summary>
        /// Gives the structure sync worker its creation callback.
        /// </summary>
        private ObjectId CreateNodeFunc(Transaction ts, PressurePipeNetwork network, Dictionary<INode, List<Pipe>> nodeConnection, INode source)
        {
            return AbleToCreateNode(ts, network, nodeConnection, source);
        }

        /// <summary>
        /// Chooses the fitting size for a new Civil 3D part. A hydrant node takes the first
        /// Hydrant-type size if the catalog has one. Otherwise the pipe count decides: up to two
        /// gives an end cap, three a wye and four a cross, each falling back to the catalog's first
        /// size, as does any higher count. For example, a non-hydrant node with three pipes gets
        /// the first Wye size. First throws on an empty catalog, and the node must be in
        /// nodeConnection.
        /// </summary>
        private PressurePartSize GetAppropriatePressurePartSize(Transaction ts, PressurePipeNetwork network, Dictionary<INode, List<Pipe>> nodeConnection, INode source)
        {
            var fittingCatalogs = network.GetFittingPartSizes(ts);
            if (source.IsHydrant)
            {
                var fitting = fittingCatalogs.FirstOrDefault(fit => fit.PartType is PartType.Hydrant);
                if (fitting != null)
                {
                    return fitting;
                }
            }

            var connectionCount = nodeConnection[source].Count;
            if (connectionCount <= 2)
            {
                return fittingCatalogs.FirstOrDefault(fit => fit.PartType == PartType.PipeEndCap) ?? fittingCatalogs.First();
            }

            if (connectionCount == 3)
            {
                return fittingCatalogs.FirstOrDefault(fit => fit.PartType == PartType.Wye) ?? fittingCatalogs.First();
            }

            if (connectionCount == 4)
            {
                return fittingCatalogs.FirstOrDefault(fit => fit.PartType == PartType.Cross) ?? fittingCatalogs.First();
            }

            return fittingCatalogs.First();
        }

        /// <summary>
        /// Places a new fitting at the node's position, with its elevation taken from
        /// NetworkAnalysis.MinIL over the node's pipes. It records the new handle in the node's
        /// XData, then runs UpdateNodeAction, which needs that handle to name the part.
        /// </summary>
        private ObjectId AbleToCreateNode(Transaction ts, PressurePipeNetwork network, Dictionary<INode, List<Pipe>> nodeConnection, INode source)
        {
            var selectedPartSize = GetAppropriatePressurePartSize(ts, network, nodeConnection, source);
            var il = NetworkAnalysis<INode, Pipe>.MinIL(nodeConnection, source);
            var position = source.NodePositionToDbUnits(il, CivilDoc);
            var oidFitting = network.AddFitting(position, selectedPartSize);
            source.XData[OtherSoftwareType.CAD] = oidFitting.Handle.Value;
            UpdateNodeAction(ts, source, oidFitting, nodeConnection);
            return oidFitting;
        }

        private ObjectId UnableToCreateNode(INode source)
        {
            GetActionMessages.Add(new VerificationOutput()
            {
                CivilType = CivilType,
                Mark = source.Mark,
                Message = "Here's a water node position from DALSARIO, Can consider adding a pressure fitting manually",
                Suggestion = "Upgrade to Civil3D 2022.1 or later so that the pressure fitting can be created automatically",
                Type = VerificationOutput.Level.Info,
                VerificationTypeEnum = VerificationTypeEnum.IPressurePipeNotUpdate
            });

            source.XData.Clear();
            return ObjectId.Null;
        }

        /// <summary>
        /// Updates a Civil 3D fitting or appurtenance from a project node: it sets the name from
        /// the node's CAD handle, recomputes the position from MinIL and applies the node layer. It
        /// adds an info message when a hydrant node sits on a part whose type is not Hydrant. The
        /// node must already have its CAD entry.
        /// </summary>
        private void UpdateNodeAction(Transaction ts, INode source, ObjectId target, Dictionary<INode, List<Pipe>> nodeConnection)
        {
            var part = ts.GetObject<PressurePart>(target, OpenMode.ForWrite);
            UpdateNodeActionLocal(part);

            void UpdateNodeActionLocal(PressurePart pressurePart)
            {
                // ReSharper disable once PossibleInvalidOperationException
                pressurePart.Name = source.XData[OtherSoftwareType.CAD].ToString();
                var il = NetworkAnalysis<INode, Pipe>.MinIL(nodeConnection, source);
                pressurePart.Position = source.NodePositionToDbUnits(il, CivilDoc);
                SetLayer(ts, pressurePart, ThreeDLayers.LayerNames.LoopWin_Node.ToString());

                if (source.IsHydrant && pressurePart.PartType != PartType.Hydrant)
                {
                    GetActionMessages.Add(new VerificationOutput()
                    {
                        CivilType = CivilType,
                        VerificationTypeEnum = VerificationTypeEnum.IPressurePipeHydrantNotDefine,
                        Type = VerificationOutput.Level.Info,
                        Mark = source.Mark,
                        HighlightedEntity = pressurePart.ObjectId,
                        Message = $"A DALSARIO hydrant node at {source.Mark} is not indicated properly with 'Hydrant' PressurePartType in Civil 3D",
                        Suggestion = "You may define the hydrant node with the pressure fitting of 'Hydrant' PressurePartType"
                    });
                }
            }
        }


        /// <summary>
        /// Only compares diameters: the project inner diameter against the Civil 3D inner diameter
        /// converted to millimetres, both rounded to Limits.NSignificantDigit. A difference is
        /// logged as an error, and the pipe size is left unchanged.
        /// </summary>
        private void UpdatePipeSize(Pipe pipe, PressurePipe pipeC3D)
        {
            if (Math.Round(pipe.Diameter.InnerDiameter, (int)Limits.NSignificantDigit) !=
                Math.Round(pipeC3D.InnerDiameter.ToMM(CivilDoc), (int)Limits.NSignificantDigit))
            {
                GetActionMessages.Add(new VerificationOutput()
                {
                    CivilType = CivilType,
                    VerificationTypeEnum = VerificationTypeEnum.EPressurePipeDiameterUpdateFail,
                    Type = VerificationOutput.Level.Error,
                    Mark = pipe.Mark,
                    HighlightedEntity = pipeC3D.ObjectId,
                    Message =
                        $"DALSARIO PIpe {pipe.Mark} has a different diameter, {pipe.Diameter.InnerDiameter} mm than Civil3D pipe diameter, {pipeC3D.InnerDiameter} {CivilDoc.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits}",
                    Suggestion =
                        $"Pipe size can't synched because there is no API support, so please manually update the Pressure Pipe {pipe.Mark} diameter to match DALSARIO diameter " +
                        $"{pipe.Diameter.InnerDiameter}mm. {ContactC3DSupportMessage.OnSwapPressurePart()}"
                });
            }
        }

        /// <summary>
        /// Equality used both for merging nodes and for the node map. Instances of different
        /// runtime types never match. When both handles are default, nodes match on millimetre
        /// positions truncated to the configured digits; otherwise only equal handles match, so a
        /// linked node never equals a handle-less one at the same spot.
        /// </summary>
        private class C3DNodeTempEqualityClass : IEqualityComparer<C3DLWNodeTemp2>
        {
            private readonly int _nSigDigits;
            /// <summary>
            /// Civil document used only to convert positions to millimetres.
            /// </summary>
            private readonly CivilDocument _database;

            public C3DNodeTempEqualityClass(int nSignificantDigit, CivilDocument db)
            {
                _nSigDigits = nSignificantDigit;
                _database = db;
            }

            public bool Equals(C3DLWNodeTemp2 x, C3DLWNodeTemp2 y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x == null)
                {
                    return false;
                }

                if (y == null)
                {
                    return false;
                }

                if (x.GetType() != y.GetType())
                {
                    return false;
                }

                if (x.Handle == default && y.Handle == default)
                {
                    var xPosition = x.Position.ToMM(_database).Truncate(_nSigDigits);
                    var yPosition = y.Position.ToMM(_database).Truncate(_nSigDigits);
                    return xPosition.Equals(yPosition);
                }

                return x.Handle == y.Handle;
            }

            /// <summary>
            /// Hashes the handle alone. This agrees with Equals, because handle-less nodes all
            /// share the default handle's hash and are then told apart by position, though they all
            /// land in the same bucket.
            /// </summary>
            public int GetHashCode(C3DLWNodeTemp2 obj)
            {
                return obj.Handle.GetHashCode();
            }
        }
    }
}
