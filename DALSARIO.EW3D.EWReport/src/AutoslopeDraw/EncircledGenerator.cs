/*
 * Splits a sub-platform's footprint by the arcs the platform produces. The outline is made
 * counter-clockwise and intersected with each arc's segment polygon, and every resulting piece
 * goes into one list. With no arcs, the footprint alone is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWReport.AutoslopeDraw
{
    /// <summary>
    /// 說明:產生Subplatform，護欄的多邊形物件
    /// </summary>
    public class EncircledGenerator
    {
        public ISubPlatform SubPlatform { get; private set; }

        public EncircledGenerator(ISubPlatform subPlatform)
        {
            SubPlatform = subPlatform;
        }

        public List<PolygonD> CirclesPoly()
        {
            var arcs = GetArcs();

            var poly = new PolygonD(SubPlatform.PtList.Select(pt => (PointD)pt).ToList()).ReturnCounterClockWise();

            if (arcs.Count() == 0)
            {
                return new List<PolygonD>() { poly };
            }

            List<PolygonD> polys = new List<PolygonD>();

            foreach (var arc in arcs)
            {

                var arcPoly = new PolygonD(arc.GetSegment());
                // IntersectGpc may return several pieces for one arc, and all of them are kept.
                var p = poly.IntersectGpc(arcPoly, Epsilon.Value);
                polys.AddRange(p);
            }

            return polys;
        }

        IEnumerable<Arc> GetArcs()
        {
            var arcs = new List<Arc>();

            // A SubPlatform gets its arcs from CircleLineGenerator2 under the 原始地型 condition. Any
            // other type is cast to SubPlatform2 and generates its own arcs.
            if (SubPlatform is SubPlatform)
            {
                var circleLineGenerator = new CircleLineGenerator2();

                arcs = circleLineGenerator.Generate(PlatFormCondition.原始地型, SubPlatform as SubPlatform);
            }
            else
            {
                arcs = (SubPlatform as SubPlatform2).GenerateArc();
            }

            return arcs;
        }
    }
}
