/*
 * Translates network edges into Civil 3D terms: a description string, a part shape, a utility
 * type, 3D geometry in drawing units, and a lookup of the pipe-type mapping that applies to the
 * edge. Every switch handles only Sewer, the LoopWin water supply Pipe and Drain, and any other
 * edge type throws NotImplementedException. Mapping lookups go through FindC3DPipeTypeMapping,
 * which FindPartFamily and ContainsMapping both reuse, so all three agree on which mapping
 * matches.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.DraNet.Data;
using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Networks.Data;
using DALSARIO.SewNet.Data.Entities;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using INode = DALSARIO.Networks.Data.INode;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    public static class EdgeExtension
    {
        /// <summary>
        /// The text is built from the concrete edge type. For example, a sewer with family "PVC SDR
        /// 35" and inner diameter 150 gives "PVC SDR 35-150 mm", with no spaces around the hyphen.
        /// </summary>
        public static string DimensionInfo<N>(this IEdge<N> edge) where N : INode
        {
            //Example: Sewer: PVC SDR 35 - 150 mm 
            //Example: WaterSupply: DIP (Ductile Iron Pipe) - C900 - 150 mm
            //Example: Pond: drain_140.008.050 - Rectangular-mm-2-1.27
            //Example: Drain: DPLCI - drain_140.008.050 - Circular - 300 mm
            switch (edge)
            {
                case Sewer sewer:
                    return $"{sewer.PartFamilyName}-{sewer.Diameter.InnerDiameter} mm";
                case LoopWin.Data.Entities.Pipe waterSupply:
                    return $"{waterSupply.PartFamilyName}-{waterSupply.Diameter.InnerDiameter} mm";
                case Drain drain:
                    // For drains, the visitor turns the drain's dimension object into text, which
                    // is placed between the family name and the "mm" suffix.
                    string drainDimText = new DimensionOnlyStringVisitor().Process(drain.Dimension);
                    return $"{drain.DrainType.ID}-{drain.PartFamilyName}-{drainDimText} mm";
                default:
                    throw new NotImplementedException();
            }
        }

        public static PartsShape GetPartShape(this DrainTypes.ID drainTypeID)
        {
            // Only PipeCulvert maps to Circular. Every other drain type is treated as Box.
            return drainTypeID == DrainTypes.ID.PipeCulvert ? PartsShape.Circular : PartsShape.Box;
        }

        public static PartsShape GetPartShape<N>(this IEdge<N> edge) where N : INode
        {
            //Example: Sewer: PVC SDR 35 - 150 mm 
            //Example: WaterSupply: DIP (Ductile Iron Pipe) - C900 - 150 mm
            //Example: Pond: drain_140.008.050 - Rectangular-mm-2-1.24

            switch (edge)
            {
                // Sewers and water supply pipes are always circular, while drains take their shape
                // from their drain type ID.
                case Sewer: case LoopWin.Data.Entities.Pipe:
                    return PartsShape.Circular;
                case Drain drain:
                    return drain.DrainType.ID.GetPartShape();
                default:
                    throw new NotImplementedException();
            }
        }

        public static string GetUtilityType<N>(this IEdge<N> edge) where N : INode
        {
            switch (edge)
            {
                case Sewer sewer:
                    return sewer.PipeType.Type;
                case LoopWin.Data.Entities.Pipe waterSupply:
                    return waterSupply.PipeType.Type;
                case Drain drain:
                    // For drains, the enum name of the drain type is returned, not a pipe type
                    // string.
                    return drain.DrainType.ID.ToString();
                default:
                    throw new NotImplementedException();
            }
        }

        public static LineSegment3d ToLineSegment3d<N>(this IEdge<N> edge, CivilDocument civilDocument) where N : INode
        {
            // This builds a straight segment from the start node at the start invert level to the
            // end node at the end invert level. Any intermediate vertices are ignored, unlike
            // ToPolyline3d.
            return new LineSegment3d(edge.StartILToCADUnits(civilDocument), edge.EndILToCADUnits(civilDocument));
        }

        public static PolylineCurve3d ToPolyline3d<N>(this IEdge<N> edge, CivilDocument civilDocument) where N : INode
        {
            // Every point of Shape3D is converted from millimetres to database units, in order, to
            // form the polyline.
            return new PolylineCurve3d(new Point3dCollection(edge.Shape3D.Select(pt => pt.MMtoDbUnits(civilDocument)).ToArray()));
        }

        public static Point3d StartILToCADUnits<N>(this IEdge<N> edge, CivilDocument civilDocument) where N : INode
        {
            return edge.From.NodePositionToDbUnits(edge.StartInvertLevel, civilDocument);
        }

        public static Point3d EndILToCADUnits<N>(this IEdge<N> edge, CivilDocument civilDocument) where N : INode
        {
            return edge.To.NodePositionToDbUnits(edge.EndInvertLevel, civilDocument);
        }

        public static EntityC3DInfo FindPartFamily<N, E, PM>(this E edge, ObservableCollection<PM> mappingInfo) where N : INode where E : IEdge<N> where PM : PipeMapping
        {
            PipeMapping p = edge.FindC3DPipeTypeMapping<N, E, PM>(mappingInfo);
            // Returns null when no mapping matches.
            return p?.C3DPartFamily;
        }

        public static bool ContainsMapping<N, E, PM>(this E edge, ObservableCollection<PM> mappingInfo) where N : INode where E : IEdge<N> where PM : PipeMapping
        {
            return edge.FindC3DPipeTypeMapping<N, E, PM>(mappingInfo) != null;
        }

        public static PM FindC3DPipeTypeMapping<N, E, PM>(this E edge, ObservableCollection<PM> mappingInfo) where N : INode where E : IEdge<N> where PM : PipeMapping
        {
            // Mappings are scanned in collection order and the first match wins, so later
            // duplicates are never returned. When nothing matches, the result is default (null).
            foreach (PM pipeMapping in mappingInfo)
            {
                if (IsTheSameType<N, E, PM>(edge, pipeMapping))
                {
                    return pipeMapping;
                }
            }
            return default;
        }

        private static bool IsTheSameType<N, E, PM>(E edge, PM pipeMapping) where N : INode where E : IEdge<N> where PM : PipeMapping
        {
            switch (pipeMapping)
            {
                // A drain mapping matches only when both the drain type ID and the family name
                // agree. The edge must be a Drain here, since it is cast with as and then
                // dereferenced.
                case DrainPipeMapping drainPipeMapping:
                    Drain drain = (object)edge as Drain;

                    return drainPipeMapping.DrainShape == drain.DrainType.ID && drainPipeMapping.PipeType_DALSARIO == drain.PartFamilyName;
                case PipeMapping pipeMapping1:
                    Sewer sewer = (object)edge as Sewer;

                    // Other mappings compare the family name only. It comes from the edge as a
                    // Sewer if it is one, otherwise from the edge taken as a water supply Pipe.
                    return pipeMapping1.PipeType_DALSARIO == (sewer != null ? sewer.PartFamilyName : ((object)edge as LoopWin.Data.Entities.Pipe).PartFamilyName);
                default:
                    // Because PM derives from PipeMapping, any non-null entry matches an earlier
                    // case, so this branch is reached only for a null entry in the collection.
                    throw new NotImplementedException("Conversion for " + edge.Mark + " type is not yet fully done");
            }
        }
    }
}
