using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Networks.Data;

namespace DALSARIO.Civil3DIntegrator
{
    /// <summary>
    /// The pipe half of the gravity network sync: drawing pipes to project edges and back.
    /// </summary>
    public abstract partial class BaseSync<N, E, PM>
    {
        /// <summary>
        /// The project pipes of the group's running network; in CAD mode none are offered.
        /// </summary>
        protected List<E> FilteredPipeList(INetworkGroupInfo networkGroupInfo)
        {
            if (Mode == SyncMode.CAD)
                return new List<E>();

            return PipeList.Where(pipe => pipe.IsSameNetworkGroup(networkGroupInfo)).ToList();
        }

        private N NodeOfStructure(ObjectId structureId)
        {
            return structureId == ObjectId.Null ? default : NodeList.FirstOrDefault(n => NodeEquality(structureId, n));
        }

        /// <summary>
        /// Copies a drawing pipe into the project edge: its end nodes (by the structures it joins),
        /// invert levels, mark and gradient.
        /// </summary>
        protected virtual void UpdateEdgeAction(Transaction ts, NetworkGroupInfo<PM> networkGroupInfo, ObjectId pipeObjectId, E target)
        {
            var pipe = ts.GetObject<Autodesk.Civil.DatabaseServices.Pipe>(pipeObjectId, OpenMode.ForRead);
            target.Mark = pipe.Name;
            target.From = NodeOfStructure(pipe.StartStructureId);
            target.To = NodeOfStructure(pipe.EndStructureId);
            target.StartInvertLevel = ExtMethods.ILFuncGetter(pipe.StartPoint, PipeHeight(pipe), ts, CivilDoc).Z.ToM(CivilDoc);
            target.EndInvertLevel = ExtMethods.ILFuncGetter(pipe.EndPoint, PipeHeight(pipe), ts, CivilDoc).Z.ToM(CivilDoc);
            UpdateInverseGradient(target);
        }

        private static System.Func<Transaction, Autodesk.Civil.ApplicationServices.CivilDocument, double> PipeHeight(Autodesk.Civil.DatabaseServices.Pipe pipe)
        {
            return (ts, doc) => pipe.PartShape() == PartsShape.Circular ? pipe.GetDiameterMM() : pipe.GetBoxDimensionMM().Item2;
        }

        private E CreateEdgeFunc(Transaction ts, NetworkGroupInfo<PM> networkGroupInfo, ObjectId source)
        {
            var edge = CreatePipe(networkGroupInfo);
            edge.XData[OtherSoftwareType.Civil3D] = source.Handle.Value;
            UpdateEdgeAction(ts, networkGroupInfo, source, edge);
            return edge;
        }

        /// <summary>
        /// Copies a project edge into the drawing pipe: name, end points on the pipe centre line,
        /// end structures, size and layer.
        /// </summary>
        private void UpdateTargetAction(Transaction ts, NetworkGroupInfo<PM> networkGroupInfo, E source, ObjectId target)
        {
            var pipe = ts.GetObject<Autodesk.Civil.DatabaseServices.Pipe>(target, OpenMode.ForWrite);
            pipe.Name = source.XData[OtherSoftwareType.Civil3D].ToString();
            UpdatePipeSize(ts, networkGroupInfo, source, pipe);
            pipe.StartPoint = ExtMethods.GetCenterLinePt(PipeHeight(pipe), ts, source.StartILToCADUnits(CivilDoc), CivilDoc);
            pipe.EndPoint = ExtMethods.GetCenterLinePt(PipeHeight(pipe), ts, source.EndILToCADUnits(CivilDoc), CivilDoc);
            ReconnectToStructure(pipe, pipe.StartStructureId, ConnectorPositionType.Start, source.From);
            ReconnectToStructure(pipe, pipe.EndStructureId, ConnectorPositionType.End, source.To);
            SetLayer(ts, pipe, PipeLayer);
            CurvePipeVerification(source, target);
        }

        /// <summary>
        /// Adds a drawing pipe for a project edge, in the mapped part family and a matching size;
        /// an edge whose type has no mapping or no matching size is not created.
        /// </summary>
        private ObjectId CreateEdgeFunc(Transaction ts, NetworkGroupInfo<PM> networkGroupInfo, Autodesk.Civil.DatabaseServices.Network network, E source)
        {
            var partFamilyC3D = source.FindPartFamily<N, E, PM>(networkGroupInfo.PipeMaterialMapping);
            if (partFamilyC3D == null)
                return ObjectId.Null;

            var familySize = GetPartSizeId(ts, partFamilyC3D, source, null);
            ObjectId familyId = familySize.Item1, sizeId = familySize.Item2;
            if (familyId == ObjectId.Null || sizeId == ObjectId.Null)
                return ObjectId.Null;

            var pipeId = ObjectId.Null;
            network.AddLinePipe(familyId, sizeId, source.ToLineSegment3d(CivilDoc), ref pipeId, true);
            source.XData[OtherSoftwareType.Civil3D] = pipeId.Handle.Value;
            UpdateTargetAction(ts, networkGroupInfo, source, pipeId);
            return pipeId;
        }
    }
}
