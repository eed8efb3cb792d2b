/*
 * Converts a Civil 3D pressure pipe into lightweight branch and node objects for network
 * computation. Each pipe yields one branch holding its name, start and end invert levels, diameter
 * and handle. Its two nodes come from the connected structures, or from the pipe end point itself
 * where a pipe end has no structure. Every node also records the ground level sampled from the
 * given surface at its plan position and whether that sample succeeded.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.Civil3DIntegrator.Data
{
    public class C3DLWNodeTemp2 : INode
    {
        public string Mark { get; set; }
        public Point2d Position { get; set; }

        public Handle Handle { get; set; }
        public double SurfaceLevel { get; set; }

        public bool SurfacePointExists { get; set; }
    }
    
    public class MESLWNodeDummy : MiTS.Data.LoopWinNode
    {
        public MiTS.Data.LoopWinNode Convert()
        {
            return new MiTS.Data.LoopWinNode(this);
        }
    }

    public class C3DWaterPipeTemp2 : IBranch<C3DLWNodeTemp2>
    {
        INode IBranch.EndNode => EndNode;
        public string Mark { get; set; }

        /// <summary>
        /// Returns the start node for any node that is not the start, including nodes not on this
        /// branch; only the start node itself yields the end node.
        /// </summary>
        public C3DLWNodeTemp2 GetNextNode(C3DLWNodeTemp2 oneNode)
        {
            if (!oneNode.Equals(StartNode)) return StartNode;
            return EndNode;
        }

        public C3DLWNodeTemp2 StartNode { get; set; }
        INode IBranch.StartNode => StartNode;
        public C3DLWNodeTemp2 EndNode { get; set; }
        public long Handle { get; set; }

        public double StartIL { get; set; }
        public double EndIL { get; set; }
        public double DiameterMM { get; set; }
    }

    public static class WaterTempExtension
    {

        public static C3DWaterPipeTemp2 ToTempEntities(this PressurePipe pp, Transaction ts, CivilDocument civilDocument, Surface surface)
        {
            // StartPoint_IL and EndPoint_IL are each called twice, once for the level and once for
            // the node position.
            return new C3DWaterPipeTemp2
            {
                Mark = pp.Name,
                StartIL = pp.StartPoint_IL(ts, civilDocument).Z,
                EndIL = pp.EndPoint_IL(ts, civilDocument).Z,
                StartNode = CreateNodeTemp(pp.GetStartStructureId(), surface, pp.StartPoint_IL(ts, civilDocument), ts),
                EndNode = CreateNodeTemp(pp.GetEndStructureId(), surface, pp.EndPoint_IL(ts, civilDocument), ts),
                Handle = pp.Handle.Value,
                DiameterMM = pp.GetDiameterMM(civilDocument)
            };
        }

        private static C3DLWNodeTemp2 CreateNodeTemp(ObjectId objectId, Surface surface, Point3d pipeIL, Transaction ts)
        {
            // A pipe end with no structure gets an unnamed node at that end's plan position, with
            // a default handle.
            if (objectId == ObjectId.Null)
            {
                Tuple<bool, double> getEGAtPipe = surface.GetSurfacePoint(pipeIL.ToPoint2D());
                return new C3DLWNodeTemp2()
                {
                    SurfacePointExists = getEGAtPipe.Item1,
                    SurfaceLevel = getEGAtPipe.Item2,
                    Mark = null,
                    Position = pipeIL.ToPoint2D(),
                    Handle = new Handle()
                };
            }

            // When a structure is present, it is opened through the transaction as a PressurePart,
            // and its own position, not the pipe end, is used for the surface sample and the node
            // position.
            PressurePart node = ts.GetObject<PressurePart>(objectId);
            Tuple<bool, double> getEG = surface.GetSurfacePoint(node.Position.ToPoint2D());
            return new C3DLWNodeTemp2()
            {
                SurfacePointExists = getEG.Item1,
                SurfaceLevel = getEG.Item2,
                Mark = node.Name,
                Position = node.Position.ToPoint2D(),
                Handle = node.Handle
            };
        }
    }
}
