/*
 * Brings sewage pipe networks between a Civil 3D drawing and a sewer project by filling in the
 * sewer-specific steps of a shared base sync. Project running networks are created on demand so
 * that new sewers can later be attached to them by name. Civil 3D part families are matched to
 * project pipe types through the group's material mapping. A matched type then takes the family's
 * circular diameters and, when asked, its Manning and Hazen-Williams values. Each synced edge gets
 * its pipe type, the gravity sewer type and a listed diameter taken from its drawing pipe.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Geometry;
using DALSARIO.Geometry.Extension;
using DALSARIO.MiTS.Data;
using static DALSARIO.MiTS.Data.Parameters.ThreeDLayers;
using DALSARIO.Networks.Data;
using DALSARIO.SewNet.Data;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.SewerTypes;
using System.Collections.Generic;
using System.Linq;
using static DALSARIO.Civil3DIntegrator.Data.Parameters.PipeMapping;
using DALSARIO.MiTS.Data.Parameters;
using DALSARIO.SewNet.Data.Parameters;
using System;
using static DALSARIO.SewNet.SewNetEngine.Sewer;
using Node = DALSARIO.SewNet.Data.Entities.Node;
using Sewer = DALSARIO.SewNet.Data.Entities.Sewer;
using Pipe = Autodesk.Civil.DatabaseServices.Pipe;
using SewNetProject = DALSARIO.SewNet.Data.Project;

namespace DALSARIO.Civil3DIntegrator
{
    public class SewageSync : BaseSync<Node, Sewer, PipeMapping>
    {
        /// <summary>
        /// Typed view of the same project passed to the base, used here to reach running networks
        /// and pipe types.
        /// </summary>
        private readonly SewNetProject _proj;

        public SewageSync(SewNetProject proj,
            IUtilityParameter utilityParameter,
            Limits limits,
            Database database, CivilDocument civilDocument)
            : base(proj, utilityParameter, limits, database, civilDocument)
        {
            _proj = proj;
        }


        /// <summary>
        /// Reads every size of the family in index order and keeps only its inner diameter in
        /// millimetres; a non-circular family yields an empty list, which makes SyncPartFamily stop
        /// early.
        /// </summary>
        List<DiameterSet> GetAllDiameterSizes(PartFamily partFamily)
        {
            List<DiameterSet> diameters = new List<DiameterSet>();
            for (int i = 0; i < partFamily.PartSizeCount; i++)
            {
                PartSize partSize = (PartSize)partFamily[i].GetObject(OpenMode.ForRead);
                if (partFamily.GetPartShape() == Data.Parameters.PartsShape.Circular)
                {
                    DiameterSet diameter = new DiameterSet();
                    var _diameter = partSize.GetDiameterMM();
                    diameter.InnerDiameter = _diameter;
                    diameters.Add(diameter);
                }
            }
            return diameters;
        }

        protected override void AddRNToDALSARIO(INetworkGroupInfo networkGroupInfo)
        {
            // Names are compared ordinally and case-sensitively, so the add is skipped only for an
            // exact match, and repeated calls for one group add a single running network.
            if (_proj.Parameters.Input.RunningNetworks.Any(rn => string.Equals(rn.Name, networkGroupInfo.DALSARIORunningNetwork))) return;

            _proj.Parameters.Input.RunningNetworks
                .Add(new RunningNetwork(networkGroupInfo.DALSARIORunningNetwork));
        }
        
        protected override string NodeLayer => LayerNames.SewNet_Node.ToString();

        protected override string PipeLayer => LayerNames.Sewer.ToString();

        PipeType FindDALSARIOPipeType(Transaction ts, NetworkGroupInfo<PipeMapping> mappingInfo, Pipe pipec3D)
        {
            var partFamily = pipec3D.FindPartFamilyInfo(ts);
            if (partFamily == null) return null; // there are some pipes that don't have reference to aeccdbmgd which would return partfamily as null

            return FindDALSARIOPipeType(mappingInfo, partFamily);
        }

        /// <summary>
        /// Takes the first mapping whose family equals the given one and whose DALSARIO type name
        /// exists in the project; a mapping naming an unknown type is passed over, and null comes
        /// back when nothing fits.
        /// </summary>
        PipeType FindDALSARIOPipeType(NetworkGroupInfo<PipeMapping> mappingInfo, PartFamily partFamily)
        {
            foreach (var t in mappingInfo.PipeMaterialMapping)
            {
                if ((partFamily).IsEqual(t.C3DPartFamily))
                {
                    foreach (var pipeType in _proj.Parameters.PipeTypes.Types)
                    {
                        if (string.Equals(pipeType.Type, t.PipeType_DALSARIO))
                        {
                            return pipeType;
                        }
                    }
                }
            }

            return null;
        }

        protected override void UpdateInverseGradient(Sewer pipe)
        {
            // to be consistent with EW3D classes
            pipe.InverseGradient = pipe.Length / (pipe.StartInvertLevelMM - pipe.EndInvertLevelMM);
        }

        protected override void SyncPartFamily(NetworkGroupInfo<PipeMapping> networkGroupInfo, PipeMapping mapping, PartFamily source)
        {
            // Sewage sync
            var allDiameters = GetAllDiameterSizes(source);
            if (allDiameters == null || allDiameters.Count == 0) return;

            // A family with no mapped project type is left out, and no pipe type is changed.
            var mappedCommandPipeType = FindDALSARIOPipeType(networkGroupInfo, source);
            if (mappedCommandPipeType == null)
            {
                return;
            }

            //updating sewer coeficient as well to the same type since there is no DN input distinction for now
            if (networkGroupInfo.SyncMaterialCoefficient)
            {
                //coefficient manning
                var materialProps = source.GetMaterialProperties();
                // These writes land on the pipe type object held in the project's type list, not
                // on a separate record.
                mappedCommandPipeType.ManningCoefficients.OldPipe = materialProps.Manning;
                mappedCommandPipeType.ManningCoefficients.NewPipe = materialProps.Manning;
                //coefficient hazem willam
                mappedCommandPipeType.HazenWilliamsCoefficients.OldPipe = materialProps.HazemWilliam;
                mappedCommandPipeType.HazenWilliamsCoefficients.NewPipe = materialProps.HazemWilliam;
            }

            //diameter sizes of the pipe.
            mappedCommandPipeType.Diameters.Clear();
            // Together with the clearing above, the type's diameters become exactly the family's
            // sizes in index order, so sizes dropped from the family also vanish from the type.
            foreach (var d in allDiameters)
            {
                mappedCommandPipeType.Diameters.Add(d);
            }
        }

        protected override SizeFilterRecord CreatePartSize(Transaction ts, PartFamily partFamily, Sewer pipeDALSARIO)
        {
            // The record starts from the family's own size parameters; only the inner diameter at
            // index 0 is then overwritten with the sewer's value.
            var partSizeInfo = new SizeFilterRecord(partFamily);

            // WARNING: Only take the first one which hopefully is the main pipe, since the others could be service pipes
            ((PartDataField)partSizeInfo.GetParamByContextAndIndex(PartContextType.PipeInnerDiameter, 0)).Value = pipeDALSARIO.Diameter.InnerDiameter;

            return partSizeInfo;
        }

        protected override Node CreateNode()
        {
            // New nodes made by this sync are always sewer-network nodes.
            return new SewNetNode();
        }


        /// <summary>
        /// First() throws unless AddRNToDALSARIO has already added the group's running network.
        /// </summary>
        protected override Sewer CreatePipe(INetworkGroupInfo networkGroupInfo)
        {
            // The new sewer starts with an empty intermediate point list and without dimension
            // iteration; its running network is the project one whose name matches the group's
            // exactly.
            return new Sewer()
            {
                IntermediatePoints = new List<PointD>(), // the created sewer needed to have at least a point for intermediate points
                IterateDimension = false,
                RunningNetwork = _proj.Parameters.Input.RunningNetworks
                    .First(rn => string.Equals(rn.Name, networkGroupInfo.DALSARIORunningNetwork))
            };
        }

        public override CivilEntityType CivilType => CivilEntityType.Sewage;

        protected override bool CheckIsTheSamePartSize(PartSize partSize, Sewer newDALSARIOPipe, Limits limits)
        {
            // Both diameters are rounded to limits.NSignificantDigit decimal places before
            // comparing: with 2, 300.004 and 299.996 both become 300.00 and count as the same
            // size. Math.Round accepts only 0 to 15 digits and throws otherwise.
            return Math.Round(partSize.GetDiameterMM(), (int)limits.NSignificantDigit) ==
                   Math.Round(newDALSARIOPipe.Diameter.InnerDiameter, (int)limits.NSignificantDigit);
        }

        protected override void UpdateEdgeAction(
            Transaction ts,
            NetworkGroupInfo<PipeMapping> networkGroupInfo,
            ObjectId pipeObjectId,
            Sewer target)
        {
            // The base step runs first; the lines after it then overwrite the pipe type, sewer
            // type and diameter on the same target.
            base.UpdateEdgeAction(ts, networkGroupInfo, pipeObjectId, target);

            var cadDWGEntity = ts.GetObject<Pipe>(pipeObjectId, OpenMode.ForRead);

            // With no family or no mapping for it the sewer keeps its type; a new sewer takes the
            // project's first type, as a new water pipe does.
            target.PipeType = FindDALSARIOPipeType(ts, networkGroupInfo, cadDWGEntity) ?? target.PipeType ?? _proj.Parameters.PipeTypes.Types.First();
            // Every edge synced here becomes a gravity sewer, whatever its previous sewer type.
            target.SewerType = SewerTypes.Gravity;

            // Example: a drawing diameter of 250.009 and a type size of 250.0 both cut to 250.00
            // and match. If the chosen type lists no diameters at all, First throws.
            var diameterMM = cadDWGEntity.GetDiameterMM();
            // Match on the type's and the drawing's diameters, both cut to two decimals, otherwise
            // the type's first size; SingleOrDefault throws if two sizes share that value.
            target.Diameter =
                target.PipeType.Diameters.SingleOrDefault(d => d.InnerDiameter.Truncate(2) == diameterMM.Truncate(2)) ??
                    target.PipeType.Diameters.First();
        }

    }
}
