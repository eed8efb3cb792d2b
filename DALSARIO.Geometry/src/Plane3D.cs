/*
 * Represents a plane through three points that also bound a triangle, and derives the normal, D
 * and coefficients from them on every call. Height queries solve the plane equation for z. Line,
 * segment and plane intersections use the same normal. Point tests solve for in-plane coordinates
 * and then check either the infinite plane or the triangle Pt1–Pt3. The point order fixes the
 * normal's direction and therefore the sign PointLocation returns. Serialize and Deserialize write
 * and read a version number followed by the three points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Utilities.Extension;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using DALSARIO.Geometry.LinearAlgebra;
using DALSARIO.Geometry;

namespace DALSARIO.Geometry
{
    public class Plane3D : DALSARIO.Utilities.Interface.IMESSerialize, IGetZer
    {
        #region Private Fields

        private Point3D _pt1 = Point3D.Empty;
        public Point3D Pt1
        {
            get { return _pt1; }
            set { _pt1 = value; }
        }
        private Point3D _pt2 = Point3D.Empty;
        public Point3D Pt2
        {
            get { return _pt2; }
            set { _pt2 = value; }
        }
        private Point3D _pt3 = Point3D.Empty;
        public Point3D Pt3
        {
            get { return _pt3; }
            set { _pt3 = value; }
        }
        


        #endregion


        #region Class Methods

        /// <summary>
        /// Compares points position by position, so the same triangle listed in another vertex
        /// order is not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var p = obj as Plane3D;
            if (p == null)
                return false;

            return Equals(Pt1, p.Pt1)
                && Equals(Pt2, p.Pt2)
                && Equals(Pt3, p.Pt3);
        }

        public override int GetHashCode()
        {
            // XOR ignores order, so planes whose points are merely reordered also share a hash.
            return Pt1.GetHashCode() ^ Pt2.GetHashCode() ^ Pt3.GetHashCode();
        }

       

        #endregion

        public Plane3D() : this(Point3D.Empty,Point3D.Empty,Point3D.Empty)
        {
            
        }
        public Plane3D(Point3D pt1,Point3D pt2,Point3D pt3)
        {
            Pt1 = pt1;
            Pt2 = pt2;
            Pt3 = pt3;
        }

        public double GetZ(PointD pt)
        {
            return GetZ(pt.X, pt.Y);
        }

        /// <summary>
        /// Solves n·(x, y, z) = n·Pt1 for z using the unnormalized normal. Example: Pt1 (0,0,0),
        /// Pt2 (1,0,1) and Pt3 (0,1,0) give n = (−1,0,1), so GetZ(2,5) = (0 + 2)/1 = 2. When
        /// normal.Z is 0 (a vertical plane), the double division gives infinity or NaN.
        /// </summary>
        public double GetZ(double x,double y)
        {
            var normal = Normal();

            var res1 = Point3D.Dot(normal, Pt1) - (normal.X * x + normal.Y * y);
            var res2 = normal.Z;

            return res1 / res2;
                
        }

        public List<double> Interpolate3DPoint(List<PointD> pt)
        {
            return pt.Select(p => GetZ(p)).ToList();
        }

        /// <summary>
        /// Casts each point to PointD, then rebuilds it with the plane height as z, keeping list
        /// order.
        /// </summary>
        public List<Point3D> Interpolate(List<Point3D> pts)
        {
            return Interpolate(pts.Select(pt => (PointD)pt).ToList());
        }

        public List<Point3D> Interpolate(List<PointD> pts)
        {
            var zValues = Interpolate3DPoint(pts);

            // Index i pairs each point with the z computed for it, relying on Interpolate3DPoint
            // keeping the same order.
            return pts
                .Select((pt, i) => new Point3D(pt.X, pt.Y, zValues[i]))
                .ToList();
        }

        public double Area()
        {
            var poly = new Polygon3D(PointList);
            return poly.Area();
        }

        /// <summary>
        /// Angle in radians between this plane and the XY plane, measured between its normal and
        /// +Z.
        /// </summary>
        public double Angle => AngleBetweenNormals(new Point3D(0,0,1));

        public double AngleBetween(Plane3D plane)
        {
            return AngleBetweenNormals(plane.Normal().Normalize());
        }
         /// <summary>
         /// Uses |cos| of the unit normals, so the result lies in [0, π/2] whichever way either
         /// normal faces. planeNormal must already be unit length.
         /// </summary>
         private double AngleBetweenNormals(Point3D planeNormal)
        {
            var norm1 = Normal().Normalize();
            var cosAngle = Math.Abs(Point3D.Dot(norm1, planeNormal));
            return Math.Acos(cosAngle);
        }

        public List<Point3D> PointList => new List<Point3D>() { Pt1, Pt2 , Pt3 };

        public Point3D Centroid
        {
            get
            {
                var poly = new Polygon3D(new Point3D[] {Pt1, Pt2 , Pt3 });
                return poly.Centroid();
            }
        }

        public Polygon3D ConvertToPoly()
        {
            return new Polygon3D( new Point3D[] {Pt1, Pt2 , Pt3 } );
        }

        public bool Intersect(Line3D l1,Plane3DSegmentIntersectionType intersectionType)
        {
            Point3D point;
            return Intersect(l1, intersectionType, out point, Epsilon.Value);
        }

        public bool Intersect(Line3D l1, Plane3DSegmentIntersectionType intersectionType, double tol)
        {
            Point3D point;
            return Intersect(l1, intersectionType, out point, tol);
        }

        public bool Intersect(Line3D l1,Plane3DSegmentIntersectionType intersectionType,out Point3D interesectedPoints)
        {
            return Intersect(l1, intersectionType, out interesectedPoints,Epsilon.Value);
        }

        /// <summary>
        /// Returns the parameter u of the crossing along l1, with u = 0 at StartPoint and u = 1 at
        /// EndPoint, or null when the segment is exactly parallel. Example: plane z = 0 and segment
        /// (0,0,−1)→(0,0,1) give u = 1/2 = 0.5.
        /// </summary>
        public double? Intersect2(Line3D l1)
        {
            var normalP1 = Normal().Normalize();
            var b = Point3D.Dot(l1.EndPoint - l1.StartPoint, normalP1);
            // Only an exact zero counts as parallel, so nearly parallel segments give very large
            // u.
            if (b == 0)
            {
                return null;
            }
            else
            {
                var a = Point3D.Dot(Pt1 - l1.StartPoint, normalP1);
                var u = a / b;
                return u;
            }
        }

        /// <summary>
        /// Computes u as Intersect2 does and the point from l1.Interpolate(u), then tests by type.
        /// OnAnyway accepts any non-parallel line and OnPlane needs the point inside the triangle.
        /// OnSegment needs u in [−tol, 1 + tol], and OnBoth needs u in [0, 1] with no tolerance
        /// plus the point inside the triangle. Both triangle checks use Epsilon.Value rather than
        /// tol.
        /// </summary>
        public bool Intersect(Line3D l1, Plane3DSegmentIntersectionType intersectionType, out Point3D interesectedPoints,double tol)
        {
            // The out point stays Point3D.Empty when the line is parallel.
            interesectedPoints = Point3D.Empty;
            var normal = Normal();
            var b = Point3D.Dot(l1.EndPoint - l1.StartPoint, normal);
            if (b == 0)
            {
                return false;
            }
            else
            {
                var a = Point3D.Dot(Pt1 - l1.StartPoint, normal);
                var u = a / b;
                interesectedPoints = l1.Interpolate(u);

                if (intersectionType == Plane3DSegmentIntersectionType.OnAnyway)
                {
                    return true;
                }
                else if (intersectionType == Plane3DSegmentIntersectionType.OnPlane)
                {
                    return IsPointOnPlane(interesectedPoints, Epsilon.Value);
                }
                else if (intersectionType == Plane3DSegmentIntersectionType.OnSegment)
                {
                    return (u >= -tol && u <= 1 + tol);
                }
                else if (intersectionType == Plane3DSegmentIntersectionType.OnBoth)
                {
                    var condition1 = u >= 0 && u <= 1;
                    var condition2 = IsPointOnPlane(interesectedPoints, Epsilon.Value);
                    return condition2 && condition1;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Intersects the two infinite planes: direction is the cross product of the unit normals
        /// and point is one point on the shared line. Example: normals (0,0,1) with D = 0 and
        /// (1,0,0) with D = 1 give direction (0,1,0) and point (1,0,0).
        /// </summary>
        public bool Intersect(Plane3D plane, out Point3D point,out Point3D direction)
        {
            Point3D p1 = Normal().Normalize();
            Point3D p2 = plane.Normal().Normalize();

            direction = Point3D.Cross(p1, p2);
            point = Point3D.Empty;
            var dot = Point3D.Dot(direction,direction);
            // dot is sin² of the angle between the normals. Below 1e-10 (about 1e-5 radians) the
            // planes count as parallel and false is returned.
            if (dot < 1E-10) return false;

            point = Point3D.Cross((D * p2 - plane.D * p1),direction)/dot;

            return true;
        }

        /// <summary>
        /// Signed distance of the plane from the origin along the unit normal, so n̂·X = D for
        /// every point X on the plane.
        /// </summary>
        public double D
        {
            get
            {
                var normal = Normal().Normalize();
                return Point3D.Dot(normal, Pt1);
            }
        }

        /// <summary>
        /// Only coincident points are detected; three distinct collinear points are not reported.
        /// </summary>
        public bool IsDegenerate()
        {
            if (Pt1 == Pt2 || Pt1 == Pt3 || Pt2 == Pt3)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Unnormalized, with a length of twice the triangle's area; its direction follows the
        /// order Pt1→Pt2→Pt3.
        /// </summary>
        public Point3D Normal()
        {
            return Point3D.Cross( Pt2 - Pt1 , Pt3 - Pt1);
        }

        /// <summary>
        /// Sets up ptInit − Pt1 = a·(Pt2 − Pt1) + c·(Pt3 − Pt1) as three equations in two unknowns.
        /// It returns true only when the solver reports a unique solution within tol, with no
        /// bounds placed on a or c.
        /// </summary>
        public bool IsPointOnPlaneInfinite(Point3D ptInit, double tol)
        {
            var pt = ptInit - Pt1;
            var p2 = Pt2 - Pt1;
            var p3 = Pt3 - Pt1;

            var A = new double[,]
            {
                { p2.X,p3.X},
                {p2.Y,p3.Y },
                { p2.Z,p3.Z}
            };
            var b = new double[] { pt.X, pt.Y, pt.Z };

            var l = new LinearDegenerateEquation(A, b);
            l.Solve(tol);
            if (l.Status == LinearEquationSolverStatus.HasUniqueSolution)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same system, then keeps only points inside the triangle: a ≥ −tol, c ≥ −tol and a + c ≤
        /// 1 + tol. With Pt1 at the origin, Pt2 (1,0,0) and Pt3 (0,1,0), the point (0.25,0.25,0)
        /// gives a = c = 0.25 and passes, while (1,1,0) gives a + c = 2 and fails.
        /// </summary>
        public bool IsPointOnPlane(Point3D ptInit, double tol)
        {
            var pt = ptInit - Pt1;
            var p2 = Pt2 - Pt1;
            var p3 = Pt3 - Pt1;

            var A = new double[,]
            {
                { p2.X,p3.X},
                {p2.Y,p3.Y },
                { p2.Z,p3.Z}
            };
            var b = new double[] { pt.X, pt.Y, pt.Z };

            var l = new LinearDegenerateEquation(A, b);
            l.Solve(tol);

            if (l.Status != LinearEquationSolverStatus.HasUniqueSolution )
                return false;

            var a = l.X[0];
            var c = l.X[1];

            if (a >= -tol && c >= -tol && a + c <= 1+tol )
                return true;
            else
                return false;
        }

        /// <summary>
        ///  pos : 1,neg:-1,zero:0
        ///  epsilon : zero region,plane || point (region)
        /// </summary>
        public int PointLocation(Point3D point, double epsilon=0)
        {
            // t is the signed distance from the plane. It is positive on the side the normal
            // points to, and |t| ≤ epsilon returns 0, so the default of 0 returns 0 only for an
            // exact hit.
            var t = Point3D.Dot( Normal().Normalize() , point ) - D;
            if (t > epsilon) return 1;
            if (t < -epsilon) return -1;
            return 0;
        }

        /// <summary>
        /// 已知三点平面,求通过该三点平面的系数,用到AC上
        /// </summary>
        /// <returns></returns>
        public double[] SetPs()
        {
            // Points the same way as Normal(), since both cross the edges at one vertex in the
            // same cyclic order.
            var normPs = Point3D.Cross(Pt3 - Pt2, Pt1 - Pt2);//各系数 
            normPs = normPs.Normalize();
            // Scaling the unit normal by R makes (psa, psb, psc) length 5, so psa·x + psb·y +
            // psc·z + psd is 5 times the signed distance; psd puts Pt1 at zero.
            double R = 5.0; // 搜索球体半径
            var psa = normPs.X * R;
            var psb = normPs.Y * R;
            var psc = normPs.Z * R;
            var psd = -(psa * Pt1.X + psb * Pt1.Y + psc * Pt1.Z);

            return new double[] { psa, psb, psc, psd};
        }


        /// <summary>
        /// Builds a new list each access with three edges that close the triangle from Pt3 back to
        /// Pt1.
        /// </summary>
        public List<Line3D> Lines
        {
            get
            {
                var res = new List<Line3D>();
                res.Add(new Line3D(Pt1, Pt2));
                res.Add(new Line3D(Pt2, Pt3));
                res.Add(new Line3D(Pt3, Pt1));
                return res;
            }
        }

        #region Serialize / Deserialize

        public void Serialize(BinaryWriter writer)
        {
            // Version 1 is an int32 followed by the three points in order, and Deserialize must
            // read them the same way.
            var version = 1;
            writer.Write(version);

            Pt1.Serialize(writer);
            Pt2.Serialize(writer);
            Pt3.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Any version other than 1 throws SerializeVersionNotFound.
            var version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    deserialize1(reader);
                    break;

                default:
                    throw new SerializeVersionNotFound();
            }
        }

        /// <summary>
        /// Reads the points into the backing fields in the order Serialize wrote them.
        /// </summary>
        private void deserialize1(BinaryReader binaryReader)
        {
            _pt1.Deserialize(binaryReader);
            _pt2.Deserialize(binaryReader);
            _pt3.Deserialize(binaryReader);
        }

        #endregion
    }
}
