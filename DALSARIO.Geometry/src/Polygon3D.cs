/*
 * Holds a closed 3D polygon as a vertex list, with the last vertex joined back to the first.
 * Normal, Plane and the degeneracy test use Polygon3DOrthonomal's plane search. Intersection,
 * concavity, bounding rectangle, triangulation and the fallback centroid project the vertices onto
 * a 2D frame in the polygon's plane, run the PolygonD operation there, and map the results back to
 * 3D. GetZ fits a plane through a long edge and a well-spread vertex to find a height. Split sorts
 * the vertices by the side of a plane they lie on. Serialize and Deserialize must read and write
 * the same version-first layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry.LinearAlgebra;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Geometry
{
    public class Polygon3D : IEnumerable<Point3D>, IMESSerialize, IGetZer
    {
        /// <summary>
        /// Written as the first Int32 by Serialize; Deserialize reads it back to choose a reader.
        /// </summary>
        public int Version => 1;

        public List<Point3D> PtList { get; private set; }

        public Polygon3D() : this(new List<Point3D>()) { }
        public Polygon3D(params Point3D[] pts) : this(pts.ToList()) { }

        /// <summary>
        /// Reads and writes PtList directly with no index wrapping, so an out-of-range index
        /// throws.
        /// </summary>
        public Point3D this[int index]
        {
            get => PtList[index];
            set => PtList[index] = value;
        }

        /// <summary>
        /// The list is stored by reference, not copied, so later changes the caller makes to it
        /// show up in this polygon.
        /// </summary>
        public Polygon3D(List<Point3D> point3Ds)
        {
            PtList = point3Ds;
        }

        /// <summary>
        /// Returns a new list, closed by repeating the first vertex unless first and last already
        /// compare equal, e.g. [A,B,C] becomes [A,B,C,A]; an empty PtList makes First() throw.
        /// </summary>
        public  List<Point3D> GetCloseList()
        {
            if(PtList.First() == PtList.Last()) return  PtList.ToList();

            return   PtList.Concat((PtList.First()).Yield()).ToList();
        }

        
        /// <summary>
        /// Because it works on the closed list, the pairs include the closing edge from the last
        /// vertex back to the first.
        /// </summary>
        public IEnumerable<Tuple<Point3D, Point3D>> CloseLoopPair()
        {
            var closeLoop = GetCloseList();
            return closeLoop.Pairwise();
        }

        /// <summary>
        /// Throws InvalidOperationException from Polygon3DOrthonomal when no three vertices span a
        /// plane.
        /// </summary>
        public Point3D Normal()
        {
           var polyOrt = new Polygon3DOrthonomal(PtList);
           return polyOrt.Normal();
        }
        /// <summary>
        /// The modulo wraps the last edge, so n vertices give n edges: 4 vertices give 0-1, 1-2,
        /// 2-3 and 3-0.
        /// </summary>
        public List<Line3D> ConstructPolyLines()
        {
            var lines = new List<Line3D>();
            for (int i = 0; i < PtList.Count; i++)
            {
                var line = new Line3D(PtList[i], PtList[(i + 1)%PtList.Count]);
                lines.Add(line);
            }

            return lines;
        }

        public PolygonD ToPolygonD()
        {
            var polyD = new PolygonD();
            foreach (var pt in PtList)
            {
                polyD.Add((PointD)pt);
            }

            return polyD;
        }

        public double GetZ(double x, double y)
        {
            return GetZ(new PointD(x,y));
        }

        /// <summary>
        /// Vertices whose Z is double.MaxValue, double.MinValue or infinite are left out of the
        /// plane fit.
        /// </summary>
        public double GetZ(PointD pt2D)
        {
           var pts = PtList.Where(pt=> pt.Z != double.MaxValue && pt.Z!= double.MinValue && !double.IsInfinity(pt.Z)).ToList();
          

            return GetZ2(pts,pt2D);
        }

        private double GetZ1(List<Point3D> pts, PointD pt2D)
        {
            int startIndex = -1;
            var normal = Point3D.Empty;
            do
            {
                startIndex++;
                var vector1 = pts[(startIndex + 1) % pts.Count] - pts[startIndex];
                var vector2 = pts[(startIndex + 2) % pts.Count] - pts[startIndex];
                normal = Point3D.Cross(vector1, vector2);

            } while (Math.Abs(normal.Length()) < 1e-6 || normal.Z==0);

            var planeD = Point3D.Dot(normal, pts[startIndex]);
            return (planeD - normal.X * pt2D.X - normal.Y * pt2D.Y) / normal.Z;
        }

        /// <summary>
        /// If the polygon fails IsAValidPlane, an exact XY match among the vertices returns that
        /// vertex's Z. Otherwise the plane through the longest edge and the vertex chosen by
        /// FurthestIndex is solved for z = (d - nx*x - ny*y) / nz. An index of -1 or an empty list
        /// throws, and the catch turns that into NaN. A vertical plane (nz = 0) gives infinity or
        /// NaN from the division rather than an exception.
        /// </summary>
        private double GetZ2(List<Point3D> pts, PointD pt2D)
        {
            double z;
            try
            {
                if (!IsAValidPlane())
                {
                    var matchPt = pts.Where(pt3D => (PointD) pt3D == pt2D).FirstOrDefault();
                    if (!matchPt.IsEmpty)
                    {
                        z = matchPt.Z;
                        return z;
                    }
                }

                // For the rectangle (0,0),(10,0),(10,5),(0,5) the edge lengths are 10,5,10,5, and
                // the strict comparison keeps index 0.
                var longestIndex = GetLongestIndex(pts);

                //Find the point furthest away from this index.

                var furthestIndex = FurthestIndex(pts, longestIndex);
 

                var vector1 = pts[(longestIndex + 1) % pts.Count] - pts[longestIndex];
                var vector2 = pts[(furthestIndex )% pts.Count] - pts[longestIndex];
                var normal = Point3D.Cross(vector1, vector2);
                var planeD = Point3D.Dot(normal, pts[longestIndex]);
                // Worked case: with pts[0]=(0,0,0), edge vector (10,0,0) and far vector (0,10,5),
                // normal=(0,-50,100) and d=0, so at (2,4) z = (0+200)/100 = 2.
                z = (planeD - normal.X * pt2D.X - normal.Y * pt2D.Y) / normal.Z;
            }
            catch
            {
                z = double.NaN;
            }

            return z;
        }

        /// <summary>
        /// Returns the index i of the longest edge pts[i]→pts[(i+1)%n], the first one on ties, or
        /// -1 if the list is empty or every edge has zero length.
        /// </summary>
        private int GetLongestIndex(List<Point3D> pts)
        {
            var maxLength = 0.0;
            var longestIndex = -1;
            for (int i = 0; i < pts.Count; i++)
            {
                var startPt = pts[i];
                var endPt = pts[(i + 1) % pts.Count];
                var line = new Line3D(startPt, endPt);
                if (line.Length > maxLength)
                {
                    maxLength = line.Length;
                    longestIndex = i;
                }
            }

            return longestIndex;
        }

        /// <summary>
        /// Checks every vertex except the edge's two ends, walking forward from startIndex+2 with
        /// wraparound. The length of the cross product of unit vectors is the sine of the angle at
        /// seg1Start, and the largest sine wins. For the rectangle above with start 0, vertex
        /// (10,5) gives about 0.447 and (0,5) gives 1, so index 3 is returned. A candidate whose
        /// cross has Z exactly 0 would give a vertical plane, so it is skipped. Returns -1 if
        /// nothing qualifies.
        /// </summary>
        private int FurthestIndex(List<Point3D> pts, int startIndex)
        {
            var seg1Start = pts[startIndex];
            var seg1End = pts[(startIndex + 1) % pts.Count];
            var seg1Line = new Line3D(seg1Start, seg1End);

            var Maxlength = 0.0;
            var FurthestIndex = -1;
            for (int i = 0; i < pts.Count - 2; i++)
            {
                
                var seg2End = pts[(startIndex + i + 2) % pts.Count];
                var seg2Line = new Line3D(seg1Start, seg2End);
                var seg3 = Point3D.Cross(seg2Line.UnitVector(),seg1Line.UnitVector());

                if(seg3.Z == 0)
                {
                    continue;
                }
                if (seg3.Length() > Maxlength)
                {
                    Maxlength = seg3.Length();
                    FurthestIndex = (startIndex + i + 2) % pts.Count;
               
                }
            }

            return FurthestIndex;
        }


        /// <summary>
        /// The Z is NaN whenever GetZ cannot fit a plane.
        /// </summary>
        public Point3D GetPoint3D(PointD pt2D)
        {
            return new Point3D(pt2D.X, pt2D.Y, GetZ(pt2D));
        }

        /// <summary>
        /// A triangle uses its own vertices. Otherwise the plane is built from the first vertex and
        /// the two in-plane basis vectors, which throws for a degenerate polygon.
        /// </summary>
        public Plane3D Plane()
        {
            if (this.PtList.Count == 3)
                return new Plane3D(this.PtList[0], this.PtList[1], this.PtList[2]);

            var polyOrt = new Polygon3DOrthonomal(PtList);
            return new Plane3D(PtList[0], PtList[0] + polyOrt.FirstBasisVector, PtList[0] + polyOrt.SecondBasisVector);
        }

        /// <summary>
        /// Fewer than three vertices are never valid. For more than three, each window of four
        /// vertices starting at i (wrapping at the end) takes the normal from the two diagonals
        /// from vertex i and requires the first edge to be perpendicular to it within tolerance.
        /// Windows with a near-zero cross or a near-zero edge are skipped, and if every window is
        /// skipped the result is false. Example: (0,0,0),(1,0,0),(1,1,0),(0,1,0.5) gives |dot| ≈
        /// 0.32 &gt; 0.001, so the result is false.
        /// </summary>
        public bool IsAValidPlane(double customTolerance = double.NaN)
        {
            if (!(this.PtList.Count > 2)) return false;
            if (this.PtList.Count == 3)
            {
                var line1 = new Line3D(this.PtList[1], this.PtList[0]);
                var line2 = new Line3D(this.PtList[2], this.PtList[0]);
                var cross = Point3D.Cross(line1.UnitVector(), line2.UnitVector());
                return Math.Abs(cross.Length()) > 1e-16;
            }
            
            var valid = false;
            for (int i = 0; i < this.PtList.Count - 2; i++)
            {
                var line1 = new Line3D(this.PtList[i + 1], this.PtList[i]);
                var line2 = new Line3D(this.PtList[i + 2], this.PtList[i]);
                var line3 = new Line3D(this.PtList[(i + 3) % PtList.Count], this.PtList[i]);

                var cross = Point3D.Cross(line2.UnitVector(), line3.UnitVector());
                var defaultTolerance = 0.001; //the default is too small = double.Epsilon.
                var tolerance = double.IsNaN(customTolerance) ? defaultTolerance : customTolerance;
                if (Math.Abs(cross.Length()) < tolerance || Math.Abs(line1.Length) < tolerance) continue;
                var dot = Point3D.Dot(cross, line1.UnitVector());
                if (Math.Abs(dot) > tolerance) return false;

                valid = true;
            }

            return valid;
        }

        /// <summary>
        /// True when Polygon3DOrthonomal finds no vertex triple that spans a plane.
        /// </summary>
        public bool IsDenegerated()
        {
            var polyOrth = new Polygon3DOrthonomal(PtList);
            return polyOrth.IsDegenerated();
        }

        public Polygon3D Translate(double x, double y, double z)
        {
            return Translate(new Point3D(x, y, z));
        }

        /// <summary>
        /// Returns a new polygon; this one's vertices are unchanged.
        /// </summary>
        public Polygon3D Translate(Point3D point3D)
        {
            var newPoints = PtList.Select(pt => pt + point3D).ToList();
            return new Polygon3D(newPoints);
        }


        /// <summary>
        /// Uses only X and Y. For (0,0),(1,0),(1,1),(0,1) SignedArea gives -2/2 = -1, which maps to
        /// CounterClockwise; zero area maps to Undefined.
        /// </summary>
        public PolyDirection Direction
        {
            get
            {
                var area = this.SignedArea();
                if (area > 0) return PolyDirection.Clockwise;
                return area < 0 ? PolyDirection.CounterClockwise : PolyDirection.Undefined;
            }
        }

        /// <summary>
        /// Always returns a new polygon: reversed when Clockwise, copied in the same order when
        /// CounterClockwise or Undefined.
        /// </summary>
        public Polygon3D ReturnCounterClockWise()
        {
            // For clockwise polys, reverse the order of vertices.
            var p1 = new Polygon3D();
            if (this.Direction == PolyDirection.Clockwise)
            {
                for (var i = PtList.Count - 1; i >= 0; --i)
                    p1.PtList.Add(this[i]);

                return p1;
            }

            p1.PtList.AddRange(PtList);
            return p1;
        }

        /// <summary>
        /// The projected polygon is put into counter-clockwise order before the concavity test is
        /// run on it.
        /// </summary>
        public bool IsConcave()
        {
            var polyOrth = new Polygon3DOrthonomal(this);
            return polyOrth.FindOrthornomalPoly().ReturnCounterClockWise().IsConCave;
        }

        /// <summary>
        /// Projecting the line's endpoints onto the polygon's frame drops their distance from the
        /// plane, so the returned points lie in the polygon's plane.
        /// </summary>
        public List<Point3D> IntersectOnSegment(Line3D line3D, double tol)
        {
            var polyOrth = new Polygon3DOrthonomal(this);
            var polyD = polyOrth.FindOrthornomalPoly();

            var line2D = new LineD(polyOrth.FindOrthornomalPt(line3D.StartPoint), polyOrth.FindOrthornomalPt(line3D.EndPoint));
            var pts = polyD.IntersectOnSegment(line2D, tol);
            return polyOrth.RecoverPtInOriginalSpace(pts);

        }

        public List<Point3D> Intersect(Line3D line3D, double tol)
        {
            var polyOrth = new Polygon3DOrthonomal(this);
            var polyD = polyOrth.FindOrthornomalPoly();
            var line2D = new LineD(polyOrth.FindOrthornomalPt(line3D.StartPoint), polyOrth.FindOrthornomalPt(line3D.EndPoint));
            var pts = polyD.Intersect(line2D, tol);
            return polyOrth.RecoverPtInOriginalSpace(pts);

        }

        /// <summary>
        /// The rectangle is axis-aligned in the in-plane frame, whose first axis runs along the
        /// first edge, and its four corners are mapped back into 3D.
        /// </summary>
        public List<Point3D> CreateRectBoundOnProjection()
        {
            var polyOrth = new Polygon3DOrthonomal(this);
            var polyD = polyOrth.FindOrthornomalPoly();
            var polyDRect = polyD.RectBound().Rect2Poly();

            var polyRect = polyOrth.RecoverPtInOriginalSpace(polyDRect.PointList);

            return polyRect;

        }

        /// <summary>
        /// A triangle returns itself. Otherwise the 2D projection is triangulated and each
        /// triangle's three corners are mapped back into 3D.
        /// </summary>
        public List<Plane3D> BreakIntoTriangles()
        {
            if (this.PtList.Count == 3) return new List<Plane3D> { new Plane3D(PtList[0], PtList[1], PtList[2]) };
            var polyOrth = new Polygon3DOrthonomal(this);
            var polyD = polyOrth.FindOrthornomalPoly();
            var triangleDList = polyD.BreakIntoTriangles();

            var planeList = new List<Plane3D>();
            foreach (var pointDs in triangleDList)
            {
                var pt1 = polyOrth.RecoverPtInOriginalSpace(pointDs[0]);
                var pt2 = polyOrth.RecoverPtInOriginalSpace(pointDs[1]);
                var pt3 = polyOrth.RecoverPtInOriginalSpace(pointDs[2]);

                planeList.Add(new Plane3D(pt1, pt2, pt3));
            }

            return planeList;
        }

        /// <summary>
        /// Returns (null, null) if there are fewer than three vertices or every vertex lies on the
        /// plane. lastPoint starts at the last vertex, so the closing edge is handled on the first
        /// pass. whereLast holds the side of the most recent off-plane vertex, and on-plane
        /// vertices join that side. Example: square (0,0),(2,0),(2,2),(0,2) cut by x=1, with x&lt;1
        /// negative: positives (1,0),(2,0),(2,2),(1,2) and negatives (0,0),(1,0),(1,2),(0,2).
        /// </summary>
        public Tuple<Polygon3D, Polygon3D> Split(Plane3D plane)
        {
            if (PtList.Count < 3) return new Tuple<Polygon3D, Polygon3D>(null, null);
            //看看最后一点在平面的哪送
            var eps = Epsilon.Value;
            var lastPoint = PtList.Last();
            var wherePt = plane.PointLocation(lastPoint,eps);
            var wherePtLst = PtList.Select(p=>plane.PointLocation(p,eps)).Where(l=>l!=0);
            if (!wherePtLst.Any()) return new Tuple<Polygon3D, Polygon3D>(null, null);

            var whereLast = wherePtLst.Last();
            var positives = new List<Point3D>();
            var negatives = new List<Point3D>();
            for (var i = 0; i < PtList.Count; ++i)
            {
                var point = PtList[i];
                var where = plane.PointLocation(point,eps);
                if (where > 0)
                {
                    if (wherePt < 0)
                    {
                        // A strict crossing from one side to the other adds the crossing point to
                        // both halves, so each half is closed along the cut.
                        plane.Intersect(new Line3D(lastPoint, point), Plane3DSegmentIntersectionType.OnPlane, out var splittingPt);
                        positives.Add(splittingPt);
                        negatives.Add(splittingPt);
                    }
                    else if (wherePt == 0 && whereLast < 0)
                    {
                        // The previous vertex was on the plane and came after a negative run, so
                        // it is also added here to start the positive half.
                        positives.Add(lastPoint);
                    }

                    positives.Add(point);

                    whereLast = where;
                }
                else if (where < 0)
                {
                    if (wherePt > 0)
                    {
                        plane.Intersect(new Line3D(lastPoint, point), Plane3DSegmentIntersectionType.OnPlane, out var splittingPt);
                        positives.Add(splittingPt);

                        negatives.Add(splittingPt);
                    }
                    else if (wherePt == 0 && whereLast > 0)
                    {
                        negatives.Add(lastPoint);
                    }

                    negatives.Add(point);

                    whereLast = where;
                }
                else
                {
                    // An on-plane vertex goes to the side of the last off-plane vertex seen.
                    if (whereLast > 0)
                        positives.Add(point);
                    else
                        negatives.Add(point);
                }

                lastPoint = point;
                wherePt = where;
            }

            return new Tuple<Polygon3D, Polygon3D>(
                positives.Count != 0 ? new Polygon3D(positives) : null,
                negatives.Count != 0 ? new Polygon3D(negatives) : null);
        }

        /// <summary>
        /// 创建一个平行于自己，距离为x的收缩平面
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public Polygon3D CreateParallelPlane(double length)
        {
            // Throws through Normal() for a degenerate polygon; each vertex is placed along the
            // line from itself toward vertex + normal by Interpolate_Abs(length).
            var normal = this.Normal();
            var newStartPts = new List<Point3D>();
            for (int i = 0; i < this.PtList.Count; i++)
            {
                var line = new Line3D(PtList[i], PtList[i] + normal);
                newStartPts.Add(line.Interpolate_Abs(length));
            }

            return new Polygon3D(newStartPts);
        }

        /// <summary>
        /// Lifts the 2D area centroid of the projection back into 3D; Centroid falls back to it
        /// when its weights sum to zero.
        /// </summary>
        internal Point3D OldCentroid()
        {
            var polyOrth = new Polygon3DOrthonomal(this);
            var polyD = polyOrth.FindOrthornomalPoly();
            var ptD = polyD.Centroid;
            var pt3D = polyOrth.RecoverPtInOriginalSpace(ptD);

            return pt3D;
        }

        /// <summary>
        /// Fans triangles (P0, previous, current) from the first vertex and weights each triangle's
        /// centroid by its area. The area is made negative when its normal opposes the first
        /// non-zero normal, so reflex parts subtract. This needs at least two vertices. Example:
        /// square (0,0,0),(2,0,0),(2,2,0),(0,2,0) gives two triangles of area 2 with centroids
        /// (4/3,2/3) and (2/3,4/3), so the result is (1,1,0).
        /// </summary>
        public Point3D Centroid()
        {
            var pts = this.Select(pt => new Point3D(pt.X, pt.Y,pt.Z)).ToList();
            var cTri = new Point3D();
            double sum = 0;
            var pt = pts[0];
            var lastpt = pts[1];
            var dir = Point3D.Empty;
            for (int i = 2; i < pts.Count; i++)
            {

                Point3D curPt = pts[i];
                var vec1 = curPt - pt;
                var vec2 = curPt - lastpt;
                var cross = Point3D.Cross(vec1, vec2);
                if (dir == Point3D.Empty && cross != Point3D.Empty) dir = cross;
                var area = cross.Norm() / 2;

                //Orientation of the pick.
                if (Point3D.Dot(dir, cross) < 0) area *= -1.0;

                cTri.X += area * (pt.X + lastpt.X + curPt.X) / 3;
                cTri.Y += area * (pt.Y + lastpt.Y + curPt.Y) / 3;
                cTri.Z += area * (pt.Z + lastpt.Z + curPt.Z) / 3;
                sum += area;
                lastpt = curPt;
            }

            if (sum == 0)
            {
                return OldCentroid();
            }

            var newPt = new Point3D() { X = cTri.X / sum, Y = cTri.Y / sum, Z = cTri.Z / sum };

            return newPt;


        }

        /// <summary>
        /// Returns null for null input.
        /// </summary>
        public static explicit operator Polygon3D(PolygonD polygonD)
        {
            if (polygonD == null) return null;

            return new Polygon3D(polygonD.Select(pt => (Point3D)pt).ToList());
        }

        /// <summary>
        /// Keeps X and Y and drops Z; null input returns null.
        /// </summary>
        public static explicit operator PolygonD(Polygon3D polygon3D)
        {
            if (polygon3D == null) return null;
            var pts = polygon3D.PtList.Select(pt => new PointD(pt.X, pt.Y)).ToList();
            return new PolygonD(pts);
        }

        /// <summary>
        /// It is a 2D poly's Area; returns negative area, if the polygon is counter clockwise
        /// </summary>
        /// <returns></returns>
        public double Area2D()
        {
            return ((PolygonD)this).Area;
        }



        /// <summary>
        /// It is a 3D polygon's Area;
        /// </summary>
        /// <returns></returns>
        public double Area()
        {
            // Half the sum of the cross products of consecutive position vectors is the vector
            // area, and its length is the area whatever the orientation. For the unit square in
            // z=0 the terms are 0,1,1,0, so the area is 2/2 = 1.
            int n = this.PtList.Count;
            var area = Point3D.Empty;
            for (int i = 0; i < n; i++)
            {
                int j = (i + 1) % n;
                area += Point3D.Cross(this.PtList[i], this.PtList[j]);
            }

            area /= 2;
            return Point3D.Distance(area, Point3D.Empty);
        }

        /// <summary>
        /// A shoelace variant over X and Y only; each term is edge width times summed heights, and
        /// the sum is halved.
        /// </summary>
        private double SignedArea()
        {
            var area = 0.0;
            for (int i = 0; i < PtList.Count; i++)
            {
                var next = PtList[(i + 1) % PtList.Count];
                area += (next.X - PtList[i].X) * (next.Y + PtList[i].Y);
            }

            return area / 2;
        }

        #region IEnumerable

        public IEnumerator<Point3D> GetEnumerator()
        {
            return PtList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IMESSerialize

        /// <summary>
        /// Serialize this instance to writer.
        /// Version Number has to be the first element in order to be detected
        /// when deserializing.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            writer.Write(Version);
            switch (Version)
            {
                case 1:
                {
                    SerializeVer1(writer);
                    break;
                }
                default:
                    throw new SerializeVersionNotFound(Version);
            }
        }


        private void SerializeVer1(System.IO.BinaryWriter writer)
        {
            this.PtList.SerializeWithTypes(writer);
        }


        private void DeserializeVer1(System.IO.BinaryReader reader)
        {
            // Replaces PtList with a new list, so any list previously handed to the constructor no
            // longer follows this polygon.
            this.PtList = reader.DeserializeListWithTypes<Point3D>();
        }



        /// <summary>
        /// Deserialize the reader.
        /// </summary>
        public void Deserialize(System.IO.BinaryReader reader)
        {
            // Reads the Int32 that Serialize wrote first and dispatches on it; an unknown version
            // throws SerializeVersionNotFound.
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                {
                    this.DeserializeVer1(reader);
                    break;
                }
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        #endregion

        /// <summary>
        /// Goes through ToPolygonD, so Z is dropped.
        /// </summary>
        public PolyLineD GetPolyLineD()
        {
            return this.ToPolygonD().GetPolyLineD();
        }

        /// <summary>
        /// Get polyLines out of this polygon.
        /// </summary>
        /// <returns></returns>
        public List<Line3D> GetPolyLines()
        {
            // Uses the same wraparound as ConstructPolyLines: n vertices give n edges.
            var lines = new List<Line3D>();
            for (int i = 0; i < PtList.Count; i++)
            {
                var line = new Line3D(PtList[i], PtList[(i + 1) % PtList.Count]);
                lines.Add(line);
            }

            return lines;
        }

    }
}
