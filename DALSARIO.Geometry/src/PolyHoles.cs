/*
 * PolyHoles models a planar region as one outer polygon plus a list of hole polygons. It keeps the
 * outer ring counter-clockwise and the holes clockwise by re-orienting them when they are built or
 * assigned. It offers area and centroid, rotation, translation and distance queries against the
 * outer ring, and versioned binary serialization. Difference, union and intersection convert both
 * shapes to Gpc contours with the opposite winding and clip them. The resulting contours are then
 * split by their hole flag, and each hole is attached to the smallest outer contour that fully
 * contains it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LumenWorks.Framework.IO.Csv;
using System.Collections;

using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using DALSARIO.Geometry.Gpc;

namespace DALSARIO.Geometry
{
    /// <summary>
    /// Polygon with holes, Exterior is CCW, interiors are CW
    /// </summary>
    public class PolyHoles : IMESSerialize, IMESCopy<PolyHoles>
    {
        private PolygonD exterior;
        private List<PolygonD> interiors;

        /// <summary>
        /// Winding is not re-checked here: the copy keeps whatever direction the source polygons
        /// already have.
        /// </summary>
        public PolyHoles(PolyHoles py)
        {
            this.exterior = new PolygonD(py.exterior.PointList);
            // Each hole polygon is copied, so changing a hole in place affects only this shape.
            this.interiors = py.interiors.Select(p => new PolygonD(p.PointList)).ToList();
        }

        /// <summary>
        /// An empty outer polygon and no holes; the constructor's PCount check skips the winding
        /// test for the empty exterior.
        /// </summary>
        public PolyHoles() : this(new PolygonD(), Array.Empty<PolygonD>())
        {
        }

        public PolyHoles(IPolygonD outerpts, params PolygonD[] innterPolys)
            : this(outerpts, innterPolys.ToList())
        {
        }

        /// <summary>
        /// Both the outer ring and the holes are copied from their point lists, so later edits to
        /// the caller's polygons do not reach this shape.
        /// </summary>
        public PolyHoles(IPolygonD outerpts, List<PolygonD> holes)
        {
            PolygonD outer = new PolygonD(outerpts.PointList);
            //If the exterior is clockwise, reverse the direction.
            if (outer.PCount != 0 && outer.Direction == PolyDirection.Clockwise)
                this.exterior = outer.ReturnCounterClockWise();
            else
                this.exterior = new PolygonD(outerpts.PointList);

            AddToInteriors(holes);
        }

        /// <summary>
        /// The getter returns the field itself, so holes added through it bypass the winding
        /// normalization that the setter and constructors apply.
        /// </summary>
        public List<PolygonD> Interiors
        {
            get
            {
                return interiors;
            }
            // The setter replaces the current list with the assigned holes.
            set
            {
                // Assigning null makes the foreach throw; unlike AddToInteriors, holes with no
                // points still go through the direction test.
                List<PolygonD> holes = value;
                interiors = new List<PolygonD>();
                foreach (PolygonD pol in holes)
                {
                    //Create a new polygon in a reversed direction if it is counter clockwise.
                    if (pol.Direction == PolyDirection.CounterClockwise)
                        interiors.Add(pol.ReturnClockWise());
                    else
                        interiors.Add(new PolygonD(pol.PointList));
                }
            }
        }

        public PolygonD Exterior
        {
            get
            {
                return exterior;
            }
            set
            {
                // A counter-clockwise value is stored as the same instance the caller passed, so
                // the caller and this shape share it; a clockwise value is replaced by its
                // reversal.
                exterior = value;
                //If the exterior is clockwise, reverse the direction.
                if (exterior.Direction == PolyDirection.Clockwise)
                    exterior = exterior.ReturnCounterClockWise();
            }
        }


        /// <summary>
        /// Re-applies the winding rules to the current polygons, skipping empty ones; holes that
        /// are already clockwise stay as the same instances rather than copies.
        /// </summary>
        public void Verification()
        {
            if (this.exterior.PCount != 0 && this.exterior.Direction == PolyDirection.Clockwise)
                this.exterior = this.exterior.ReturnCounterClockWise();

            List<PolygonD> holes = new List<PolygonD>();
            foreach (PolygonD hole in this.interiors)
            {
                //Create a new polygon in a reversed direction if it is counter clockwise.
                if (hole.PCount != 0 && hole.Direction == PolyDirection.CounterClockwise)
                    holes.Add(hole.ReturnClockWise());
                else
                    holes.Add(hole);
            }

            this.interiors = holes;
        }


        public double Area
        {
            get
            {
                // Example: a 10 by 10 exterior (100) with one 2 by 2 hole (4) gives 100 - 4 = 96.
                double area = exterior.Area;
                foreach (PolygonD int_ in interiors)
                    area -= Math.Abs(int_.Area);
                return area;
            }
        }

        public PointD Centroid
        {
            get
            {
                // Area-weighted centroid: holes are taken out by subtracting their area times
                // their centroid. Area is never negative, whatever the winding; with no holes this
                // reduces to the exterior centroid.
                PointD pd = exterior.Centroid * exterior.Area;
                // Example: a 10 by 10 square at the origin, centroid (5,5), with a 2 by 2 hole at
                // the origin, centroid (1,1), gives (500,500) - (4,4) = (496,496); divided by 96
                // this is about (5.167, 5.167). If the holes cancel the whole exterior area, the
                // divisor is zero.
                double area = exterior.Area;
                foreach (PolygonD int_ in interiors)
                {
                    area -= int_.Area;
                    pd -= int_.Centroid * int_.Area;
                }
                return pd / area;
            }
        }

        public void RotateR(PointD refPt, double angleR)
        {
            // Rotate returns polygons that replace the current ones, and the hole list is also a
            // new list, so references taken earlier from Exterior or Interiors no longer follow
            // this shape.
            exterior = exterior.Rotate(refPt, angleR);
            List<PolygonD> rotatedinter = new List<PolygonD>();
            foreach (PolygonD poly in interiors)
                rotatedinter.Add(poly.Rotate(refPt, angleR));
            interiors = rotatedinter;
        }

        public void RotateD(PointD refPt, double angleD)
        {
            // Converts degrees to radians and delegates, so both overloads share one rotation
            // path.
            RotateR(refPt, XMath.Deg2Rad(angleD));
        }


        public void RotateR(double angleR)
        {
            // The centroid is evaluated once, before any point moves, so every polygon turns about
            // the same pivot.
            RotateR(this.Centroid, angleR);
        }

        public void RotateD(double angleD)
        {
            RotateD(this.Centroid, angleD);
        }


        public double GetFarthestPtOnLeftSideOfLine(LineD l1)
        {
            // The initial value is discarded because the overload always assigns the out point.
            PointD placeHolder = new PointD(0, 0);
            return GetFarthestPtOnLeftSideOfLine(l1, out placeHolder);
        }

        /// <summary>
        /// Gets the side of line of a polygon.
        /// </summary>
        public double GetFarthestPtOnLeftSideOfLine(LineD l1, out PointD pt)
        {
            // Only exterior vertices are scanned. If no vertex is on the left side, or all lie on
            // the line, the result is 0 with pt at (0,0). The strict comparison keeps the first of
            // several equally distant vertices.
            double max = 0;
            pt = new PointD(0, 0);
            for (int i = 0; i < this.exterior.PCount; i++)
            {
                PointD p1 = this.exterior.PointList[i];
                if (l1.IsPtOnLeftSide(p1))
                {
                    double d = l1.PendDistToLine(p1);
                    if (Math.Abs(d) > max)
                    {
                        max = Math.Abs(d);
                        pt.X = p1.X;
                        pt.Y = p1.Y;
                    }
                }
            }
            return max;
        }
        
        /// <summary>
        /// Gets the side of line of a polygon.
        /// </summary>
        public double GetFurthesPt(LineD l1, out PointD temp)
        {
            // Same scan as the left-side version but without the side test, so the farthest
            // exterior vertex on either side wins; hole vertices are never considered.
            double max = 0;
            temp = new PointD(0, 0);
            for (int i = 0; i < this.exterior.PCount; i++)
            {
                double d = l1.PendDistToLine(this.exterior[i]);
                if (Math.Abs(d) > max)
                {
                    max = Math.Abs(d);
                    temp.X = this.exterior[i].X;
                    temp.Y = this.exterior[i].Y;
                }
            }
            return max;
        }

        /// <summary>
        /// Gets the side of line of a polygon.
        /// </summary>
        public double GetFurthesPt(LineD l1)
        {
            // The Empty value is only a placeholder; the out parameter is always overwritten.
            PointD temp = PointD.Empty;
            return GetFurthesPt(l1, out temp);

        }

        public bool IsPointInPolygonOutline(PointD point)
        {
            bool strictly;
            // Only the exterior is tested, so a point inside a hole still counts as inside. When
            // Contains returns false, the result is whatever Contains wrote to its out flag.
            if (Exterior.Contains(point, out strictly))
                return true;
            else
                return strictly;
        }

        public bool IsPointsInPolygonOutline(List<PointD> points)
        {
            // Returns true for an empty list and stops at the first point that fails.
            foreach (PointD point in points)
            {
                if (!IsPointInPolygonOutline(point))
                {
                    return false;
                }
            }

            return true;
        }

        public RectangleD GetExpandedBound(double expand)
        {
            // The bound comes from the exterior alone, since the holes lie within it; Inflate then
            // grows it by expand.
            RectangleD rect = exterior.RectBound();
            rect.Inflate(expand, expand);
            return rect;
        }

        public RectangleD RectBound()
        {
            return exterior.RectBound();
        }

        public void Translate(double xTranslate, double yTranslate)
        {
            Translate(new PointD(xTranslate, yTranslate));
        }

        public void Translate(PointD vector)
        {
            // Unlike rotation, translation moves the existing point lists in place, so the polygon
            // instances are kept.
            exterior.PointList.Translate(vector);
            foreach (PolygonD poly in interiors)
                poly.PointList.Translate(vector);
        }

        #region helper functions

        private void AddToInteriors(List<PolygonD> holes)
        {
            // Replaces the hole list with fresh copies: counter-clockwise holes are reversed, and
            // the others, including empty ones, are copied unchanged.
            this.interiors = new List<PolygonD>();
            foreach (PolygonD pol in holes)
            {
                //Create a new polygon in a reversed direction if it is counter clockwise.
                if (pol.PCount != 0 && pol.Direction == PolyDirection.CounterClockwise)
                    this.interiors.Add(pol.ReturnClockWise());
                else
                    this.interiors.Add(new PolygonD(pol.PointList));
            }
        }

        #endregion

        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            // The layout is a version int, then the exterior, then the typed hole list;
            // Deserialize reads back in this order.
            writer.Write(version);
            exterior.Serialize(writer);
            interiors.SerializeWithTypes(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // Only version 1 is understood; any other value throws after just the version int has
            // been read.
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    return;
                default:
                    throw new SerializeVersionNotFound(GetType().ToString() + " version not found!!");
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            // The data is taken as written, with no winding normalization on load.
            exterior = new PolygonD();
            exterior.Deserialize(reader);
            interiors = SerializeHelper.DeserializeListWithTypes<PolygonD>(reader);
        }

        public void CopyTo(PolyHoles target)
        {
            // Copy direction: this instance is the source and target receives the values; CopyFrom
            // below reverses the roles.
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(PolyHoles source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }

        public PolyHoles Round(int decimalPlace)
        {
            // The result is built through the main constructor, so winding rules are applied again
            // to the rounded polygons.
            PolygonD ext = Exterior.Round(decimalPlace);
            List<PolygonD> interiors = Interiors.Select(inte => inte.Round(decimalPlace)).ToList();
            return new PolyHoles(ext, interiors);
        }

        public void Move(PointD offset)
        {
            // Each polygon moves through its own Move call, keeping the same instances.
            Exterior.Move(offset);
            foreach (var interior in Interiors)
            {
                interior.Move(offset);
            }
        }

        public List<LineD> GetAllOuterLines()
        {
            List<LineD> ret = new List<LineD>();
            // Exterior edges come first, then each hole's edges in list order, so hole boundaries
            // are included too.
            ret.AddRange(Exterior.GetPolyLines());
            foreach (var item in Interiors)
            {
                ret.AddRange(item.GetPolyLines());
            }
            return ret;
        }

        public void Trim()
        {
            // Each polygon is trimmed in place; the rebuilt list holds the same hole instances.
            this.Exterior.Trim();

            List<PolygonD> trimmedInteriors = new();
            foreach (var item in this.interiors)
            {
                item.Trim();
                trimmedInteriors.Add(item);
            }

            // The trimmed holes form the interior list.
            this.interiors = trimmedInteriors;
        }

        #region Geometry Operation

        /// <summary>
        /// Builds one result shape from clipper output. The exterior is forced counter-clockwise
        /// and the holes clockwise, and each polygon gets Round(0) and Trim calls. Holes whose
        /// absolute area is at most Epsilon.Value, or that have fewer than three points, are
        /// dropped before the constructor copies and normalizes everything again.
        /// </summary>
        private static PolyHoles CreatePolyHoles(VertexList exteriorVertex, IEnumerable<VertexList> interiorVertexes, double tolerance)
        {
            PolygonD ext = CreatePolyD(exteriorVertex).ReturnCounterClockWise();
            ext.Round(0);
            ext.Trim();
            List<PolygonD> interior = interiorVertexes.Select(intVert => CreatePolyD(intVert).ReturnClockWise()).ToList();
            interior.ForEach(pol =>
            {
                pol.Round(0);
                pol.Trim();
            });
            interior = interior.Where(pol => Math.Abs(pol.Area) > Epsilon.Value && pol.PCount > 2).ToList();
            return new PolyHoles(ext, interior);
        }

        private static PolygonD CreatePolyD(VertexList vertexList)
        {
            // Vertices are copied in clipper order; the winding is fixed by the caller.
            PolygonD pol = new PolygonD();
            for (int j = 0; j < vertexList.Vertex.Length; j++)
            {
                pol.Add(vertexList.Vertex[j].X, vertexList.Vertex[j].Y);
            }
            return pol;
        }

        private static Polygon CreateGpcPoly(VertexList vertexList)
        {
            // A single contour flagged as a hole; it is used only for the containment test in
            // ComputeEachHoleBelongsWhichExterior.
            Polygon gpcPoly = new Polygon()
            {
                ContourIsHole = new bool[] { true },
                Contour = new VertexList[] { vertexList },
            };
            return gpcPoly;
        }

        /// <summary>
        /// Exterior has false
        /// Interior has true in ContourIsHole
        /// </summary>
        private static Polygon CreateGpcPoly(PolyHoles polyHoles)
        {
            // Contour 0 is the exterior flagged false and reversed to clockwise; contours 1..n are
            // the holes flagged true and reversed to counter-clockwise, the opposite of this
            // class's own convention. Example: two holes give contAmt 3 and flags [false, true,
            // true].
            int contAmt = polyHoles.Interiors.Count + 1;
            Polygon gpcPoly = new Polygon()
            {
                ContourIsHole = Enumerable.Repeat(true, contAmt).ToArray()
            };
            gpcPoly.ContourIsHole[0] = false;
            gpcPoly.Contour = new VertexList[contAmt];
            gpcPoly.Contour[0] = new VertexList(polyHoles.Exterior.ReturnClockWise());
            for (int i = 1; i < gpcPoly.Contour.Count(); i++)
            {
                gpcPoly.Contour[i] = new VertexList(polyHoles.Interiors[i - 1].ReturnCounterClockWise());
            }
            return gpcPoly;
        }

        /// <summary>
        /// this polygon DIFFERENCE polygon
        /// </summary>
        public List<PolyHoles> Substract(PolygonD polygon)
        {
            // The polygon is wrapped as a hole-less shape and this shape is passed as the
            // argument, so by SubstractGpc's order the result is this shape minus polygon.
            return new PolyHoles(polygon, Array.Empty<PolygonD>()).SubstractGpc(this, Epsilon.Value);
        }

        public List<PolyHoles> SubstractMultiplePolies(List<PolygonD> toBeSubtracted)
        {
            //substract polygons one after another
            List<PolyHoles> remainingPolies = this.Substract(toBeSubtracted.First());
            for (int i = 1; i < toBeSubtracted.Count; i++)
            {
                PolygonD substractPoly = toBeSubtracted[i];
                List<PolyHoles> newSubtracts = new List<PolyHoles>();
                foreach (var item in remainingPolies)
                {
                    newSubtracts.AddRange(item.Substract(substractPoly));
                }
                remainingPolies = newSubtracts;
            }

            return remainingPolies;
        }

        /// <summary>
        /// other polygon DIFFERENCE this polygon
        /// </summary>
        public List<PolyHoles> SubstractGpc(PolyHoles polyHoles, double tolerance)
        {
            Polygon otherPoly = CreateGpcPoly(polyHoles);
            Polygon mePoly = CreateGpcPoly(this);
            // The clip yields the argument's shape minus this one, with tolerance passed to the
            // clipper.
            Polygon substractedPoly = otherPoly.Clip(GpcOperation.Difference, mePoly, tolerance);

            // The clipper's hole flag is false for an outer contour, so these are the outer
            // contours' positions, kept in clipper order.
            IEnumerable<int> exteriorPolyIndexes = substractedPoly.ContourIsHole
                .Select((isExteriorBool, i) => (index: i, isExte: isExteriorBool))
                .Where(b => b.isExte == false)
                .Select(c => c.index);

            IEnumerable<int> interiorPolyIndexes = substractedPoly.ContourIsHole
                .Select((isExteriorBool, i) => (index: i, isExte: isExteriorBool))
                .Where(b => b.isExte == true)
                .Select(c => c.index);

            // The index sequences are deferred queries that are re-evaluated on each Contains
            // call.
            IEnumerable<VertexList> exteriorPolyVertexes = substractedPoly.Contour.Where((con, i) => exteriorPolyIndexes.Contains(i));
            IEnumerable<VertexList> interioriPolyVertexes = substractedPoly.Contour.Where((con, i) => interiorPolyIndexes.Contains(i));

            var exteriorInteriorMapping = ComputeEachHoleBelongsWhichExterior(exteriorPolyVertexes, interioriPolyVertexes);

            var substractPolyHoles = exteriorInteriorMapping.Select(keyValue =>
            {
                return CreatePolyHoles(keyValue.Key, keyValue.Value, tolerance);
            });

            // Pieces with fewer than three exterior points or a non-positive exterior area are
            // discarded.
            return substractPolyHoles.Where(r => r.Exterior.PCount > 2 && r.Exterior.Area > 0).ToList();
        }

        public List<PolyHoles> Union(PolyHoles polyHoles, double tolerance)
        {

            Polygon otherPoly = CreateGpcPoly(polyHoles);
            Polygon mePoly = CreateGpcPoly(this);
            // Unlike SubstractGpc, the union pieces are not filtered by point count or area.
            Polygon unionPoly = mePoly.Clip(GpcOperation.Union, otherPoly, tolerance);

            IEnumerable<int> exteriorPolyIndexes = unionPoly.ContourIsHole
                .Select((isExteriorBool, i) => (index: i, isExte: isExteriorBool))
                .Where(b => b.isExte == false)
                .Select(c => c.index);

            IEnumerable<int> interiorPolyIndexes = unionPoly.ContourIsHole
                .Select((isExteriorBool, i) => (index: i, isExte: isExteriorBool))
                .Where(b => b.isExte == true)
                .Select(c => c.index);

            IEnumerable<VertexList> exteriorPolyVertexes = unionPoly.Contour.Where((con, i) => exteriorPolyIndexes.Contains(i));
            IEnumerable<VertexList> interioriPolyVertexes = unionPoly.Contour.Where((con, i) => interiorPolyIndexes.Contains(i));

            var exteriorInteriorMapping = ComputeEachHoleBelongsWhichExterior(exteriorPolyVertexes, interioriPolyVertexes);

            var substractPolyHoles = exteriorInteriorMapping.Select(keyValue =>
            {
                return CreatePolyHoles(keyValue.Key, keyValue.Value, tolerance);
            });

            return substractPolyHoles.ToList();
        }

        public List<PolyHoles> IntersectGpc(PolygonD polyHoles, double tolerance)
        {
            // The plain polygon is wrapped as a shape with no holes.
            return IntersectGpc(new PolyHoles(polyHoles, Array.Empty<PolygonD>()), tolerance);
        }

        /// <summary>
        /// Useful for placing multiple PolyHoles and get valid locations
        /// so that PolyHoles doesn't overlap each other
        /// </summary>
        public List<PolyHoles> IntersectGpc(PolyHoles polyHoles, double tolerance)
        {
            Polygon otherPoly = CreateGpcPoly(polyHoles);
            Polygon mePoly = CreateGpcPoly(this);

            // Intersection is symmetric, so operand order does not change the region; the result
            // is split into pieces the same way as the difference.
            Polygon overlapPoly = otherPoly.Clip(GpcOperation.Intersection, mePoly, tolerance);

            IEnumerable<int> exteriorPolyIndexes = overlapPoly.ContourIsHole
                .Select((isExteriorBool, i) => (index: i, isExte: isExteriorBool))
                .Where(b => b.isExte == false)
                .Select(c => c.index);

            IEnumerable<int> interiorPolyIndexes = overlapPoly.ContourIsHole
                .Select((isExteriorBool, i) => (index: i, isExte: isExteriorBool))
                .Where(b => b.isExte == true)
                .Select(c => c.index);

            IEnumerable<VertexList> exteriorPolyVertexes = overlapPoly.Contour.Where((con, i) => exteriorPolyIndexes.Contains(i));
            IEnumerable<VertexList> interioriPolyVertexes = overlapPoly.Contour.Where((con, i) => interiorPolyIndexes.Contains(i));

            var exteriorInteriorMapping = ComputeEachHoleBelongsWhichExterior(exteriorPolyVertexes, interioriPolyVertexes);

            var substractPolyHoles = exteriorInteriorMapping.Select(keyValue =>
            {
                return CreatePolyHoles(keyValue.Key, keyValue.Value, tolerance);
            });

            return substractPolyHoles.ToList();
        }

        private static Dictionary<VertexList, List<VertexList>> ComputeEachHoleBelongsWhichExterior(IEnumerable<VertexList> exteriorPolyVertexes, IEnumerable<VertexList> interioriPolyVertexes)
        {
            Dictionary<VertexList, List<VertexList>> exteriorInteriorMapping = new Dictionary<VertexList, List<VertexList>>();
            foreach (var exteriorPolyVertex in exteriorPolyVertexes)
            {
                // Every outer contour gets an entry, even one with no holes, so each becomes its
                // own result shape.
                exteriorInteriorMapping[exteriorPolyVertex] = new List<VertexList>();
            }

            foreach (var interioriPolyVertex in interioriPolyVertexes)
            {
                // When several exteriors contain the hole, the smallest one, the innermost, owns it.
                var exteriorMapping = exteriorPolyVertexes.Where(vert =>
                {
                    Polygon exteriorPoly = CreateGpcPoly(vert);
                    Polygon interiorPoly = CreateGpcPoly(interioriPolyVertex);
                    // Subtracting the exterior from the hole leaves no contour only when the hole
                    // lies wholly inside it, within a tolerance of 100 times Epsilon.Value.
                    Polygon residual = interiorPoly.Clip(GpcOperation.Difference, exteriorPoly, 100 * Epsilon.Value);
                    return residual.NofContours == 0;
                }).OrderBy(vert => Math.Abs(CreatePolyD(vert).Area)).FirstOrDefault();
                // A hole that fits inside no outer contour is dropped from the result.
                if (exteriorMapping == null)
                {
                    continue;
                }
                exteriorInteriorMapping[exteriorMapping].Add(interioriPolyVertex);
            }
            return exteriorInteriorMapping;
        }

        #endregion
    }
}
