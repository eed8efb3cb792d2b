/*
 * Imports entities from an external 3D DWG, whose path comes from the settings, into the current
 * drawing's model space, replacing the entities a previous run imported. SyncToC3D erases
 * destination entities marked with MESCADKey, opens the source file in a side database, and uses
 * the ShouldDoCADSync overloads to pick the source model-space entities that should arrive as
 * plain CAD objects. It then clones those entities, copies layer on/off state, tags, reports and
 * scales each clone, and finally copies the active viewport's visual style. A set of "degraded"
 * source ids is filled during filtering and read during entity processing, so filtering has to run
 * first. GetActionMessages collects the warnings for entities that fell back to CAD.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.MiTS.Data;
using static DALSARIO.MiTS.Data.Parameters.ThreeDLayers;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Utils;
using DALSARIO.Civil3DIntegrator.Extensions;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

using DALSARIO.MiTS.Common.UI.SF.ThreeDView;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace DALSARIO.Civil3DIntegrator
{
    public class CADWaySync : ACADTransaction, ICADIndividualTypeSync
    {
        private readonly ParamSettings _syncSetting;
        private readonly Project _project;
        /// <summary>
        /// Marker written on every cloned entity; the next sync looks for it to find and erase what
        /// the previous sync imported.
        /// </summary>
        private static string MESCADKey = "DALSARIO CAD Key";
        public CADWaySync(Project project, ParamSettings syncSetting, Database database, CivilDocument civilDocument) : base(database, civilDocument)
        {
            _project = project;
            _syncSetting = syncSetting;
            // Created once per instance and never cleared in SyncToC3D, so warnings accumulate if
            // the same instance syncs more than once.
            GetActionMessages = new List<VerificationOutput>();
        }
        public void SyncToC3D()
        {
            // With no source file, nothing is written, so entities imported by an earlier run stay
            // in the drawing.
            if (!File.Exists(_syncSetting.CADSettings.ThreeDDWGPath))
            {
                return;
            }

            Write(tsDest =>
            {
                // Removal runs before cloning, so only the old imports are erased and the new
                // clones, tagged later, survive.
                RemoveMESCADEntities(tsDest);
                // Side database with no default drawing and no document, so the file is read
                // without being opened in the editor.
                using (Database sourceDB = new Database(false, true))
                {
                    sourceDB.ReadDwgFile(_syncSetting.CADSettings.ThreeDDWGPath, FileOpenMode.OpenForReadAndAllShare, false, null);
                    using (OpenCloseTransaction tsSource = sourceDB.TransactionManager.StartOpenCloseTransaction())
                    {
                        HashSet<ObjectId> collection = new HashSet<ObjectId>();
                        BlockTableRecord sourceModelSpace = sourceDB.GetEntitiesModelSpace(tsSource, OpenMode.ForRead);
                        // Besides returning the ids to clone, filtering adds to this set the
                        // source ids of entities that were forced to CAD because their network or
                        // mapping was missing.
                        ObjectIdCollection filteredObjects = FilterObjects(sourceModelSpace, tsSource, collection);
                        IdMapping idMap = new IdMapping();
                        BlockTableRecord destModelSpace = ACADDatabase.GetEntitiesModelSpace(tsDest, OpenMode.ForWrite);
                        // The IdMapping pairs each source id with its clone. With
                        // DuplicateRecordCloning.Ignore, records such as layers that already exist
                        // in the destination keep their destination definition.
                        sourceDB.WblockCloneObjects(filteredObjects, destModelSpace.ObjectId, idMap, DuplicateRecordCloning.Ignore, false);

                        var sourceLayerInfo = GetSourceLayerInfo(tsSource, sourceDB);
                        // Runs after cloning, so layers newly brought in by the clone also get the
                        // source's on/off state.
                        MapLayerVisibilityToSource(tsDest, sourceLayerInfo);
                        // Factor between the source file's insertion units and the Civil drawing
                        // units, applied to every clone in EntityProcessing.
                        double conversion = UnitsConverter.GetConversionFactor(sourceDB.Insunits,
                        CivilDoc.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits.Convert());
                        EntityProcessing(idMap, tsDest, tsSource, collection, conversion);
                        // Makes the drawing's active viewport use the visual style that is active
                        // in the source file.
                        SetVisualStyle(tsSource, sourceDB, tsDest);
                    }
                }
            });
        }

        /// <summary>
        /// Layers are matched by exact name; destination layers that have no counterpart in the
        /// source keep their current on/off state.
        /// </summary>
        private void MapLayerVisibilityToSource(Transaction tsDest, Dictionary<string, bool> sourceLayerInfo)
        {
            foreach (ObjectId layerId in tsDest.GetObject<LayerTable>(ACADDatabase.LayerTableId, OpenMode.ForRead))
            {
                var layer = tsDest.GetObject<LayerTableRecord>(layerId, OpenMode.ForWrite);
                if (sourceLayerInfo.ContainsKey(layer.Name))
                {
                    layer.IsOff = sourceLayerInfo[layer.Name];
                }
            }
        }

        private static Dictionary<string, bool> GetSourceLayerInfo(OpenCloseTransaction tsSource, Database sourceDB)
        {
            var sourceLayerInfo = new Dictionary<string, bool>();
            foreach (ObjectId layerId in tsSource.GetObject<LayerTable>(sourceDB.LayerTableId, OpenMode.ForRead))
            {
                var layer = tsSource.GetObject<LayerTableRecord>(layerId, OpenMode.ForRead);
                sourceLayerInfo.Add(layer.Name, layer.IsOff);
            }

            return sourceLayerInfo;
        }

        /// <summary>
        /// Needs the id map from the clone and the degraded set from filtering. For each cloned
        /// entity it adds the MESCADKey marker, queues a warning if the source entity was degraded,
        /// and scales the entity.
        /// </summary>
        private void EntityProcessing(IdMapping idMap, Transaction tsDest, OpenCloseTransaction tsSource, HashSet<ObjectId> degradedEntities, double conversion)
        {
            foreach (IdPair idPair in idMap)
            {
                Entity destEntity = tsDest.GetObject<Entity>(idPair.Value, OpenMode.ForWrite);
                // The id map also holds pairs for referenced objects such as layers, not only
                // entities; pairs that yield no Entity are skipped.
                if (destEntity == null)
                {
                    continue;
                }

                destEntity.AddXData(tsDest, MESCADKey);
                Entity sourceEntity = tsSource.GetObject<Entity>(idPair.Key, OpenMode.ForRead);
                // The degraded set holds source ids, so the check uses the source entity rather
                // than the clone.
                if (degradedEntities.Contains(sourceEntity.ObjectId))
                {
                    GetActionMessages.Add(GetVerificationOutput(destEntity));
                }

                try
                {
                    // Scaling is about the world origin, so positions scale as well as sizes: with
                    // a factor of 1000, a point at (2,0,0) moves to (2000,0,0). If the transform
                    // throws, the exception is swallowed and that entity keeps its unscaled
                    // geometry.
                    destEntity.TransformBy(Matrix3d.Scaling(conversion, Point3d.Origin));
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Builds a warning for a degraded entity. An entity version of 1 gives the "old version"
        /// warning, and any other version gives the "dimension not in mapping or running network"
        /// warning. A null mark becomes an empty string.
        /// </summary>
        private static VerificationOutput GetVerificationOutput(Entity entity)
        {
            var version = CADEntityResolver.GetEntityVersion(entity);
            var entityType = CADEntityResolver.GetEntityType(entity);
            var mark = CADEntityResolver.GetMark(entity);
            var dimension = CADEntityResolver.GetDimensionInfo(entity);
            if (version == 1)
            {
                return new VerificationOutput()
                {                 
                    CivilType = GetCivilEntityType(entityType),
                    VerificationTypeEnum = VerificationTypeEnum.W3DViewOldVersion,
                    HighlightedEntity = entity.ObjectId,
                    Type = VerificationOutput.Level.Warning,
                    Mark = mark??"",
                    Message = "Your 3D file is older version. ",
                    Suggestion = "Please export the 3D view from MiTS again, and sync again"
                };
            }

            return new VerificationOutput
            {
                VerificationTypeEnum = VerificationTypeEnum.WDimensionNotExist,
                CivilType = GetCivilEntityType(entityType),
                HighlightedEntity = entity.ObjectId,
                Type = VerificationOutput.Level.Warning,
                Mark = mark??"",
                Message = $"DALSARIO pipe {mark} has the type {dimension}, which is not available in the mapping/in a Running Network not defined. This pipe will be synched as a CAD object, instead of a Civil object",
                Suggestion = $"Define the relevant Running network, or define the relevant pipe mapping in Parameters->{entityType} Pipe Sync in order to enjoy Civil sync."
            };
        }

        /// <summary>
        /// Puts the node layer and pipe layer of each network in the same category; any other layer
        /// maps to Others.
        /// </summary>
        private static CivilEntityType GetCivilEntityType(LayerNames layerNames)
        {
            switch (layerNames)
            {
                case LayerNames.Drain: case LayerNames.Drain_Node:
                    return CivilEntityType.Drainage;
                case LayerNames.Sewer: case LayerNames.SewNet_Node:
                    return CivilEntityType.Sewage;
                case LayerNames.LoopWin_Node: case LayerNames.Pipe:
                    return CivilEntityType.WaterRet;
                default:
                    return CivilEntityType.Others;
            }
        }

        public List<VerificationOutput> GetActionMessages { get; }

        /// <summary>
        /// Block names taken from BlockNameEnum; a tagged block reference with one of these names
        /// is left out when no layer group has decided the entity.
        /// </summary>
        private IEnumerable<string> ExcludedBlockNames
        {
            get
            {
                foreach (string item in EnumUtils.GetNames<BlockNameEnum>())
                {
                    yield return item;
                    
                } 
            }
        }

        /// <summary>
        /// Union of the layer names from both layer enums; the set keeps a name that appears in
        /// both only once.
        /// </summary>
        public HashSet<string> AllDALSARIOLayers() {
            string[] listDALSARIO3D = EnumUtils.GetNames<DALSARIO.MiTS.Data.Parameters.ThreeDLayers.LayerNames>();
            string[] listEW3D = EnumUtils.GetNames<DALSARIO.EW3D.Data.Parameters.Layers.ThreeDLayers.LayerNames>();
            HashSet<string> all = new HashSet<string>();
            all.AddRange(listDALSARIO3D);
            all.AddRange(listEW3D);
            return all;
        }

        /// <summary>
        /// Layer groups are compared with entity.Layer using List.Contains, which is an exact,
        /// case-sensitive string match.
        /// </summary>
        public IEnumerable<string> DrainLayers
        {
            get
            {
                yield return LayerNames.Drain.ToString();
                yield return LayerNames.Drain_Node.ToString();
            }
        }

        public IEnumerable<string> PlatformLayers
        {
            get
            {
                yield return DALSARIO.EW3D.Data.Parameters.Layers.ThreeDLayers.LayerNames.Road.ToString();
                yield return DALSARIO.EW3D.Data.Parameters.Layers.ThreeDLayers.LayerNames.Residential.ToString();
                yield return DALSARIO.EW3D.Data.Parameters.Layers.ThreeDLayers.LayerNames.Pond.ToString();
                yield return DALSARIO.EW3D.Data.Parameters.Layers.ThreeDLayers.LayerNames.Others.ToString();
                yield return DALSARIO.EW3D.Data.Parameters.Layers.ThreeDLayers.LayerNames.Slope.ToString();
            }
        }
        public IEnumerable<string> SewerLayers
        {
            get
            {
                yield return LayerNames.SewNet_Node.ToString();
                yield return LayerNames.Sewer.ToString();
            }
        }

        public IEnumerable<string> LWLayers
        {
            get
            {
                yield return LayerNames.Pipe.ToString();
                yield return LayerNames.LoopWin_Node.ToString();
            }
        }

        public IEnumerable<string> OGLLayers
        {
            get
            {
                yield return DALSARIO.EW3D.Data.Parameters.Layers.ThreeDLayers.LayerNames.Terrain.ToString();
                yield return DALSARIO.EW3D.Data.Parameters.Layers.ThreeDLayers.LayerNames.OriginalTerrain.ToString();
            }
        }


        /// <summary>
        /// Running network names are compared ignoring case. Returns null when no group matches,
        /// and SingleOrDefault throws when more than one group matches.
        /// </summary>
        private static INetworkGroupInfo GetBelongNetworkGroup(IUtilityParameter utilityParameter, Entity entity)
        {
            return utilityParameter.NetworkGroupInfos.SingleOrDefault(grp =>
                string.Equals(grp.DALSARIORunningNetwork,
                    CADEntityResolver.GetRunningNetworkName(entity), StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Decides whether a source entity is cloned as a plain CAD object. Entities without XData
        /// depend only on the CAD layer selection. Tagged entities go through the water, drainage,
        /// sewage, surface and platform groups in that order, and the first non-null answer wins.
        /// If every group returns null, excluded block references are dropped and everything else
        /// is kept.
        /// </summary>
        private bool ShouldDoCADSync(Transaction ts, ObjectId objectUnderTest, HashSet<ObjectId> degradedData)
        {
            Entity entity = ts.GetObject<Entity>(objectUnderTest, OpenMode.ForRead);
            if (entity.XData == null)
            {
                // An entity on a layer that has no entry in the CAD layer settings is included.
                var correspondingCADLayer = _syncSetting.CADSettings.Layers.SingleOrDefault(l1 => string.Equals(l1.LayerName, entity.Layer));
                return correspondingCADLayer == null || correspondingCADLayer.IsSelected;
            }

            // The water group uses the lambda overload, which ignores the CAD layer selection.
            // DetermineSyncMode runs only for entities on water layers, because the lambda is
            // invoked only after the layer check.
            var waterReticulationSync = ShouldDoCADSync(LWLayers.ToList(), () => DetermineSyncMode(entity, degradedData), entity);
            if (waterReticulationSync != null)
            {
                return waterReticulationSync.Value;
            }

            // A null group, meaning no running network matched, is passed on, and the mapping
            // lambda then receives a null pipe material mapping.
            var drainageNetworkGroup = (NetworkGroupInfo<DrainPipeMapping>) GetBelongNetworkGroup(_syncSetting.DrainageNetworks, entity);
            var drainageSync = ShouldDoCADSync(DrainLayers.ToList(), drainageNetworkGroup, _syncSetting.DrainageNetworks.Mode, entity, degradedData);
            if (drainageSync != null)
            {
                return drainageSync.Value;
            }

            var sewageNetworkGroup = (NetworkGroupInfo<PipeMapping>) GetBelongNetworkGroup(_syncSetting.SewageNetworks, entity);
            var sewageSync = ShouldDoCADSync(SewerLayers.ToList(), sewageNetworkGroup, _syncSetting.SewageNetworks.Mode, entity, degradedData);
            if (sewageSync != null)
            {
                return sewageSync.Value;
            }

            // The surface mode comes from the mapping for the project's active survey point group.
            // With no such mapping the mode is NoSync, so terrain entities are not cloned.
            var surfaceSync = ShouldDoCADSync(OGLLayers.ToList(), () =>
            {
                var surfaceMapping =
                    _syncSetting.SurfaceSync.SurfaceMappings.SingleOrDefault(sm =>
                        sm.DALSARIOSurface == _project.SurveyPoints.ActiveGroupName);
                if (surfaceMapping == null)
                {
                    return SyncMode.NoSync;
                }

                return surfaceMapping.Mode;
            }, entity);

            if (surfaceSync != null)
            {
                return surfaceSync.Value;
            }

            var platformSync = ShouldDoCADSync(PlatformLayers.ToList(), () => _syncSetting.PlatformMapping.Mode, entity);
            if (platformSync != null)
            {
                return platformSync.Value;
            }

            if (entity is BlockReference br && ExcludedBlockNames.ToList().Contains(br.Name))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Water mode for one entity. NoSync and CAD are returned unchanged, and nodes on the
        /// LoopWin_Node layer keep the network mode. Under any other mode, a pipe whose running
        /// network matches no water group is recorded as degraded and forced to CAD. For example, a
        /// pipe whose running network matches no group returns CAD, so it is cloned and later
        /// reported.
        /// </summary>
        private SyncMode DetermineSyncMode(Entity entity, HashSet<ObjectId> degradedData)
        {
            if (_syncSetting.WaterNetworks.Mode == SyncMode.NoSync ||
                _syncSetting.WaterNetworks.Mode == SyncMode.CAD)
            {
                return _syncSetting.WaterNetworks.Mode;
            }

            if (entity.Layer == LayerNames.LoopWin_Node.ToString())
            {
                return _syncSetting.WaterNetworks.Mode;
            }

            if ((WaterRetNetworkGroupInfo) GetBelongNetworkGroup(_syncSetting.WaterNetworks, entity) == null)
            {
                degradedData.Add(entity.Id);
                return SyncMode.CAD;
            }

            return _syncSetting.WaterNetworks.Mode;
        }

        /// <summary>
        /// Returns null for entities outside the group so the caller tries the next group;
        /// otherwise returns true only when the mode is CAD.
        /// </summary>
        private static bool? ShouldDoCADSync(List<string> relatedLayers, Func<SyncMode> syncMode, Entity entity)
        {
            if (relatedLayers.Contains(entity.Layer))
            {

                if (syncMode() == SyncMode.CAD)
                {
                    return true;
                }

                return false;
            }

            return null;
        }
        /// <summary>
        /// Drainage wrapper: supplies a check against the drainage group's pipe material mapping.
        /// </summary>
        private bool? ShouldDoCADSync(List<string> relatedLayers, NetworkGroupInfo<DrainPipeMapping> networkGroupInfo, SyncMode mode, Entity entity, HashSet<ObjectId> degradedData)
        {
            return ShouldDoCADSync(relatedLayers, mode,
                () => CADEntityResolver.IsDefinedInMappings(entity, networkGroupInfo?.PipeMaterialMapping), entity, degradedData);
        }

        /// <summary>
        /// Checks in a fixed order. A layer with no setting returns null. An unselected layer
        /// returns false, which ends the decision at the first network group even if the layer
        /// belongs to a later one. A layer outside this group returns null. NoSync returns false
        /// and CAD returns true. For other modes, an unresolved node status returns null and nodes
        /// return false. Pipes are then checked against the mapping.
        /// </summary>
        private bool? ShouldDoCADSync(List<string> relatedLayers, SyncMode mode, Func<bool?> mappingFunc, Entity entity, HashSet<ObjectId> degradedData)
        {
            var correspondingCADLayer = _syncSetting.CADSettings.Layers
                .SingleOrDefault(layer => string.Equals(layer.LayerName, entity.Layer));
            if (correspondingCADLayer == null)
            {
                return null;
            }

            if (!correspondingCADLayer.IsSelected)
            {
                return false;
            }

            if (!relatedLayers.Contains(entity.Layer))
            {
                return null;
            }

            if (mode == SyncMode.NoSync)
            {
                return false;
            }

            if (mode == SyncMode.CAD)
            {
                return true;
            }

            var isNode = CADEntityResolver.IsNode(entity);
            if (isNode == null)
            {
                return null;
            }

            if (isNode.Value)
            {
                return false;
            }
             
            var isInMapping = mappingFunc();
            // A pipe missing from the mapping is recorded as degraded and gets true, so it is
            // cloned as CAD and warned about.
            if (isInMapping != null && !isInMapping.Value)
            {
                degradedData.Add(entity.ObjectId);
            }

            // Negating a bool? keeps null, so an undetermined mapping result passes the decision
            // to the next group.
            return !isInMapping;
        }

        /// <summary>
        /// Sewage wrapper: same as the drainage one, but for PipeMapping groups.
        /// </summary>
        private bool? ShouldDoCADSync(List<string> relatedLayers, NetworkGroupInfo<PipeMapping> networkGroupInfo, SyncMode mode, Entity entity, HashSet<ObjectId> degradedData)
        {
            return ShouldDoCADSync(relatedLayers, mode,
                () => CADEntityResolver.IsDefinedInMappings(entity, networkGroupInfo?.PipeMaterialMapping), entity, degradedData);
        }

        /// <summary>
        /// Keeps the source model-space ids that ShouldDoCADSync accepts; as a side effect,
        /// degradedData is filled.
        /// </summary>
        private ObjectIdCollection FilterObjects(BlockTableRecord sourceModelSpace, OpenCloseTransaction ts, HashSet<ObjectId> degradedData)
        {
            var objectIdCollections = new ObjectIdCollection();
            foreach (ObjectId objectId in sourceModelSpace)
            {
                if (ShouldDoCADSync(ts, objectId, degradedData))
                {
                    objectIdCollections.Add(objectId);
                }
            }

            return objectIdCollections;
        }

        /// <summary>
        /// Ids are collected first and erased afterwards, so model space is not changed while it is
        /// being enumerated.
        /// </summary>
        private void RemoveMESCADEntities(Transaction ts)
        {
            BlockTable objectsInDestination = ts.GetObject<BlockTable>(ACADDatabase.BlockTableId, OpenMode.ForRead);
            BlockTableRecord modelSpace = ts.GetObject<BlockTableRecord>(objectsInDestination[BlockTableRecord.ModelSpace], OpenMode.ForRead);
            List<ObjectId> entititesToBeRemoved = new List<ObjectId>();
            foreach (ObjectId id in modelSpace)
            {
                var entity = ts.GetObject<Entity>(id, OpenMode.ForRead);
                if (entity.ContainsKeyInExDictionary(MESCADKey, ts))
                {
                    entititesToBeRemoved.Add(id);
                }
            }

            ACADTransaction.RemoveEntities(ts, entititesToBeRemoved);



        }
        /// <summary>
        /// The style is matched by name: the destination's "*Active" viewport record is pointed at
        /// the destination visual style whose name equals the source's active style.
        /// </summary>
        private void SetVisualStyle(OpenCloseTransaction tsSource, Database sourcedb, Transaction tsDest)
        {
            var sourceViewportTable = tsSource.GetObject<ViewportTable>(sourcedb.ViewportTableId, OpenMode.ForRead);
            var sourceViewportTableRecord = tsSource.GetObject<ViewportTableRecord>(sourceViewportTable["*Active"], OpenMode.ForRead);
            var sourceVisualStyle = tsSource.GetObject<DBVisualStyle>(sourceViewportTableRecord.VisualStyleId, OpenMode.ForRead);

            var destViewportTable = tsDest.GetObject<ViewportTable>(ACADDatabase.ViewportTableId, OpenMode.ForRead);
            ViewportTableRecord destViewportRecord = tsDest.GetObject<ViewportTableRecord>(destViewportTable["*Active"], OpenMode.ForWrite);
            var destVisualStyleDictionary = tsSource.GetObject<DBDictionary>(ACADDatabase.VisualStyleDictionaryId, OpenMode.ForRead);
            destViewportRecord.VisualStyleId = destVisualStyleDictionary.GetAt(sourceVisualStyle.Name);
        }
    }
}
