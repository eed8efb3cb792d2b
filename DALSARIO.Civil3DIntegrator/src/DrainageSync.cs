/*
 * Gives BaseSync drainage-specific behaviour, mapping Civil 3D pipes and part families onto the
 * project's drains, drain types and running networks. The overrides supply the layers, the node
 * and pipe factories, part size comparison and creation, gradient recomputation and part family
 * syncing. When an edge is updated, the base update runs first. Then the pipe's family is mapped
 * to a drain type, a matching dimension is chosen, and the H1 of half-round and block drains is
 * derived.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.DraNet.Data;
using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DrainNode = DALSARIO.MiTS.Data.DrainNode;
using LayerNames = DALSARIO.MiTS.Data.Parameters.ThreeDLayers.LayerNames;
using RunningNetwork = DALSARIO.Networks.Data.RunningNetwork;

namespace DALSARIO.Civil3DIntegrator
{
    public class DrainageSync : BaseSync<INode, Drain, DrainPipeMapping>
    {
        private readonly Project _proj;

        public DrainageSync(Project proj, IUtilityParameter utilityParameter, Limits limits, Database database, CivilDocument civilDocument)
            : base(proj, utilityParameter, limits, database, civilDocument)
        {
            _proj = proj;
        }

        public override CivilEntityType CivilType => CivilEntityType.Drainage;

        protected override string NodeLayer => LayerNames.Drain_Node.ToString();

        protected override string PipeLayer => LayerNames.Drain.ToString();

        /// <summary>
        /// Adds a running network only when none already has the group's name. The comparison is
        /// ordinal and case-sensitive, so an exact duplicate name is never added.
        /// </summary>
        protected override void AddRNToDALSARIO(INetworkGroupInfo networkGroupInfo)
        {
            var runningNetworks = _proj.Parameters.Input.RunningNetworks;
            if (runningNetworks.Any(rn => string.Equals(rn.Name, networkGroupInfo.DALSARIORunningNetwork)))
            {
                return;
            }
            runningNetworks.Add(new RunningNetwork(networkGroupInfo.DALSARIORunningNetwork));
        }

        protected override bool CheckIsTheSamePartSize(PartSize partSize, Drain newDALSARIOPipe, Limits limits)
        {
            return DrainUtils.IsTheSame(partSize, newDALSARIOPipe, limits);
        }

        protected override void UpdateInverseGradient(Drain pipe)
        {
            // Divides the length by the invert drop. For example, length 50 with invert levels
            // 1200 and 1000 gives 50 / 200 = 0.25, and a rise gives a negative value.
            pipe.InverseGradient = pipe.Length / (pipe.StartInvertLevelMM - pipe.EndInvertLevelMM);
        }

        protected override void SyncPartFamily(NetworkGroupInfo<DrainPipeMapping> networkGroupInfo, DrainPipeMapping mappingInfo, PartFamily source)
        {
            // The indexer needs the mapped shape to have an entry in the drain type dictionary. A
            // missing shape throws.
            var drainTypes = _proj.Parameters.DrainTypes.Dictionary[mappingInfo.DrainShape];
            var drainType = drainTypes.FirstOrDefault(pf => pf.Category.Name == mappingInfo.PipeType_DALSARIO);
            // If the shape has no drain type of this category, one is built from the category of
            // the same name, filled with the shape's defaults and registered so later lookups find
            // it. First throws if no such category exists.
            if (drainType == null)
            {
                var category = _proj.Parameters.Categories.Categories.First(cat => cat.Name == mappingInfo.PipeType_DALSARIO);
                drainType = new DrainType(mappingInfo.DrainShape, category);
                DrainTypesDefault.LoadDefault(mappingInfo.DrainShape, drainType);
                drainTypes.Add(drainType);
            }

            // This stays null when no family is given and is passed on as null.
            List<PartSize> partSizes = source != null ? source.GetPartSizes().ToList() : null;

            if (networkGroupInfo.SyncMaterialCoefficient && source != null)
            {
                // Material coefficients are only taken when a family is given.
                var materialProperties = source.GetMaterialProperties();
                DrainTypesDefault.SetManningCoefficients(drainType, materialProperties.Manning);
            }

            DrainUtils.SyncPartInformation(mappingInfo, _proj.Parameters.DrainTypes, drainType, partSizes, Limits);
        }

        protected override SizeFilterRecord CreatePartSize(Transaction ts, PartFamily partFamily, Drain pipeDALSARIO)
        {
            return DrainUtils.CreatePartSizeFromDALSARIO(partFamily, pipeDALSARIO);
        }

        protected override INode CreateNode()
        {
            return new DrainNode();
        }

        /// <summary>
        /// First throws unless a running network with the group's name exists, and AddRNToDALSARIO
        /// is what adds one.
        /// </summary>
        protected override Drain CreatePipe(INetworkGroupInfo networkGroupInfo)
        {
            return new Drain
            {
                IntermediatePoints = new List<PointD>(),
                IterateDimension = false,
                RunningNetwork = _proj.Parameters.Input.RunningNetworks.First(rn => string.Equals(rn.Name, networkGroupInfo.DALSARIORunningNetwork))
            };
        }

        /// <summary>
        /// Returns the first drain type whose PartFamilyName and ID match a mapping for the pipe's
        /// part family. A mapping with no matching drain type lets the search go on to later
        /// mappings. Null means there is no family or no match.
        /// </summary>
        private DrainType FindDALSARIOPipeType(Transaction ts, NetworkGroupInfo<DrainPipeMapping> mappingInfo, Pipe pipec3D)
        {
            var partFamily = pipec3D.FindPartFamilyInfo(ts);
            if (partFamily == null)
            {
                return null;
            }

            foreach (var mapping in mappingInfo.PipeMaterialMapping)
            {
                if (partFamily.IsEqual(mapping.C3DPartFamily))
                {
                    foreach (var drainType in _proj.Parameters.DrainTypes.AllDrainTypes)
                    {
                        if (drainType.PartFamilyName == mapping.PipeType_DALSARIO && drainType.ID == mapping.DrainShape)
                        {
                            return drainType;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Picks the first dimension that DrainUtils.IsTheSame judges equal to the pipe within the
        /// limits, and otherwise the first dimension in the list. An empty list makes First throw.
        /// </summary>
        private static DimensionsBase SetSelectedDimension(Pipe pipeC3D, ObservableCollection<DimensionsBase> dims, Limits limits)
        {
            foreach (var dim in dims)
            {
                if (DrainUtils.IsTheSame(pipeC3D, dim, dim.DrainTypeID, limits))
                {
                    return dim;
                }
            }
            return dims.First();
        }

        /// <summary>
        /// Only half-round and block drains get an H1, set to the start invert minus half of W2.
        /// For example, a start invert of 1500 with W2 400 gives 1300. Because it casts Dimension,
        /// it must run after a dimension of that type is assigned.
        /// </summary>
        private static void SetH1Dimension(Drain pipeMe)
        {
            if (pipeMe.DrainType.ID == DrainTypes.ID.HalfRound)
            {
                var halfRound = (HalfRound)pipeMe.Dimension;
                halfRound.H1 = pipeMe.StartInvertLevelMM - halfRound.W2 / 2d;
            }
            if (pipeMe.DrainType.ID == DrainTypes.ID.Block)
            {
                var block = (Block)pipeMe.Dimension;
                block.H1 = pipeMe.StartInvertLevelMM - block.W2 / 2d;
            }
        }

        /// <summary>
        /// The order of steps matters here. The drain type decides which dimensions are offered,
        /// and SetH1Dimension reads the dimension chosen from them.
        /// </summary>
        protected override void UpdateEdgeAction(Transaction ts, NetworkGroupInfo<DrainPipeMapping> networkGroupInfo, ObjectId pipeObjectId, Drain target)
        {
            base.UpdateEdgeAction(ts, networkGroupInfo, pipeObjectId, target);
            var pipeC3D = ts.GetObject<Pipe>(pipeObjectId, OpenMode.ForRead);
            // With no family or no mapping for it the drain keeps its type; a new drain takes the
            // project's default drain type.
            target.DrainType = FindDALSARIOPipeType(ts, networkGroupInfo, pipeC3D) ?? target.DrainType ?? _proj.Parameters.DrainTypes[_proj.Parameters.DrainTypes.DefaultDrainType].First();
            target.Dimension = SetSelectedDimension(pipeC3D, target.DrainType.Dimensions, Limits);
            SetH1Dimension(target);
        }
    }
}
