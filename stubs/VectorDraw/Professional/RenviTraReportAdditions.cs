// Stand-ins for VectorDraw (VectorDraw.Professional) that the road report part (037) calls: a
// throwaway block used as a figure container, the inserts that use a block, an insert tied to a
// document, adding several figures at once and the infinite construction line that cuts curves.
// Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Professional.vdPrimaries
{
    public partial class vdBlock : IDisposable
    {
        /// <summary>Nothing is held outside the block, so there is nothing to release.</summary>
        public void Dispose() { }

        /// <summary>The inserts of the document (model, layouts and blocks) that place this block.</summary>
        public vdFigure[] GetReferenceObjects()
        {
            if (Document == null) return new vdFigure[0];
            var containers = new List<vdEntities> { Document.Model.Entities };
            containers.AddRange(Document.LayOuts.Select(l => l.Entities));
            containers.AddRange(Document.Blocks.Select(b => b.Entities));
            return containers.SelectMany(c => c).OfType<vdFigures.vdInsert>().Where(i => i.Block == this && !i.Deleted).ToArray<vdFigure>();
        }
    }
}

namespace VectorDraw.Professional.vdCollections
{
    public partial class vdEntities
    {
        public void AddItems(vdFigure[] figures)
        {
            foreach (var figure in figures) AddItem(figure);
        }
    }
}

namespace VectorDraw.Professional.vdFigures
{
    public partial class vdInsert
    {
        public vdInsert(vdDocument document) { SetUnRegisterDocument(document); setDocumentDefaults(); }
    }

    /// <summary>A line through BasePoint along Direction, without ends.</summary>
    public class vdInfinityLine : vdFigure
    {
        public vdInfinityLine() { }
        public vdInfinityLine(gPoint basePoint, Vector direction) { BasePoint = basePoint; Direction = direction; }

        public gPoint BasePoint { get; set; } = new gPoint();
        public Vector Direction { get; set; } = new Vector(1, 0, 0);

        /// <summary>
        /// Adds the points (in x and y) where the line crosses the figure's curve; the line has no
        /// ends, so the option changes nothing. False when the figure is not a curve or is missed.
        /// </summary>
        public override bool IntersectWith(vdFigure pEntity, VdConstInters intersectOption, gPoints intPoints)
        {
            if (!(pEntity is vdCurve curve)) return false;
            var pts = curve.GetCurvePoints();
            int found = 0;
            for (int i = 1; i < pts.Count; i++)
            {
                var a = pts[i - 1];
                var b = pts[i];
                double sa = Side(a), sb = Side(b);
                if (sa * sb > 0 || (sa == 0 && sb == 0)) continue;
                // A point shared by two segments is counted once, at the segment it ends.
                if (sa == 0 && i > 1) continue;
                double t = sa / (sa - sb);
                intPoints.Add(a + (b - a) * t);
                found++;
            }
            return found > 0;
        }

        private double Side(gPoint p) => Direction.x * (p.y - BasePoint.y) - Direction.y * (p.x - BasePoint.x);
    }
}
