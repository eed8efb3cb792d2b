using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry.LinearAlgebra;

namespace DALSARIO.Geometry
{
    /// <summary>
    /// Maps a planar 3D polygon to 2D coordinates in its own plane and back, using the first vertex
    /// as origin.
    /// </summary>
    public class Polygon3DOrthonomal
    {
        public  Polygon3D Poly { get; }
        /// <summary>
        /// Requires at least two vertices and distinct first and second points, or the basis is
        /// NaN.
        /// </summary>
        public Point3D FirstBasisVector=> (Poly[1] - Poly[0]).Normalize();
        /// <summary>
        /// Perpendicular to both the first edge and the normal, so the two vectors form an
        /// orthonormal frame in the plane.
        /// </summary>
        public Point3D SecondBasisVector=> Point3D.Cross(FirstBasisVector, Normal()).Normalize();
        public Point3D StartPoint => Poly[0];

        public Polygon3DOrthonomal(List<Point3D> point3Ds) : this(point3Ds.ToArray())
        {
        }

        public Polygon3DOrthonomal(params Point3D[] point3Ds) : this(new Polygon3D(point3Ds))
        {
        }

        public Polygon3DOrthonomal(Polygon3D polygon3D)
        {
            Poly = polygon3D;
        }
       

        private class SinThetaSortComparer : IComparer<KeyValuePair<int,double>>
        {
            public int Compare(KeyValuePair<int,double> x, KeyValuePair<int,double> y)
            {
                if (x.Value == y.Value) return 0;
                // Reversed comparison so sorting puts the largest sine first.
                return x.Value < y.Value ? 1 : -1;
            }
        }

        private static double[] MirrorVector(double[] unitVector)
        {
            /*
             * Construct two homogenous transformation
             *  T1= 1 0 0 0
             *      0 1 0 0
             *      0 0 1 0
             *      0 0 0 0
             *
             *  T2= I-2*Utranspose*U / |U|
             *
             *  Then Unit Vector transfrom mirror about passpoint is T2T1X 
             */


            //for a degenerated vector (0,0,-1). by mirroring it. it actually prefers to select z axis first.
            if (unitVector[0] > 0) return new[] { unitVector[0] + 1, unitVector[1], unitVector[2] };
            // Shifting the first component by ±1 keeps the vector away from zero, so the
            // reflection below stays defined.
            return new[] { unitVector[0] - 1, unitVector[1], unitVector[2] };
        }
        /// <summary>
        /// Builds a reflection matrix from the shifted vector; its second and third rows are
        /// returned as two vectors offset by passPt.
        /// </summary>
        public static Point3D[] BasisVector(Point3D unitVector, Point3D passPt)
        {
            var u = unitVector.Normalize();
            //Since A = -A does not work for vector(0,0,-1),so manually make them different
            var shiftedVector = MirrorVector(new[] { u.X, u.Y, u.Z });


            //T2 = I-2*Utranspose*U / |U|
            var rowVector = new[,] { { shiftedVector[0] }, { shiftedVector[1] }, { shiftedVector[2] } };
            var colVector = new[,] { { shiftedVector[0], shiftedVector[1], shiftedVector[2] } };
            var shiftedLengthSquared = shiftedVector[0] * shiftedVector[0] + shiftedVector[1] * shiftedVector[1] + shiftedVector[2] * shiftedVector[2];
            var matrix = new double[3, 3];

            matrix[0, 0] = rowVector[0, 0] * colVector[0, 0] / shiftedLengthSquared;
            matrix[0, 1] = rowVector[0, 0] * colVector[0, 1] / shiftedLengthSquared;
            matrix[0, 2] = rowVector[0, 0] * colVector[0, 2] / shiftedLengthSquared;
            matrix[1, 0] = rowVector[1, 0] * colVector[0, 0] / shiftedLengthSquared;
            matrix[1, 1] = rowVector[1, 0] * colVector[0, 1] / shiftedLengthSquared;
            matrix[1, 2] = rowVector[1, 0] * colVector[0, 2] / shiftedLengthSquared;
            matrix[2, 0] = rowVector[2, 0] * colVector[0, 0] / shiftedLengthSquared;
            matrix[2, 1] = rowVector[2, 0] * colVector[0, 1] / shiftedLengthSquared;
            matrix[2, 2] = rowVector[2, 0] * colVector[0, 2] / shiftedLengthSquared;

            var matrix2 = new double[3, 3];
            for (var i = 0; i < matrix2.GetLength(0); i++)
                for (var j = 0; j < matrix2.GetLength(1); j++)
                {
                    var identity = i == j ? 1 : 0;
                    matrix2[i, j] = identity - 2 * matrix[i, j];
                }

            var vec1 = new Point3D(matrix2[1, 0], matrix2[1, 1], matrix2[1, 2]);
            var vec2 = new Point3D(matrix2[2, 0], matrix2[2, 1], matrix2[2, 2]);

            return new[] { vec1 + passPt, vec2 + passPt };
        }

        public double[] PlaneCoefficient()
        {

            //To solve plane coefficient Ax+By+Cz+D=0 with 3 or more points on this plane.
            //equation 1 :   xBase1 yBase1    zBase1   1…1        A1     0
            //               xBase2 yBase2    zBase2   1…1   *    B1     0
            //                 .                .                 C1   =    .
            //                 .                .                 D1.       .
            //               xBaseN yBaseN    zBaseN   1…1] A1    0
            //Solve for A1  by decompose xBase yBase zBase 1

            //equation 2 : xBase * A1 + yBase * A2 + zBase *A3 + D1 = 0;
            //b is 0 vector because equation 2 is degenerated
             var Ab = new double[Poly.Count(),4];
            for (var i = 0; i < Ab.GetLength(0); i++)
            {
                Ab[i, 0] = Poly[i].X;
                Ab[i, 1] = Poly[i].Y;
                Ab[i, 2] = Poly[i].Z;
                Ab[i, 3] = 1;
            }
            var b = new double[Poly.Count()];
            var leq = new LinearDegenerateEquation(Ab,b);
            leq.Solve(0.01);
            // A failed solve returns all zeros, which the caller must tell apart from a real
            // plane.
            if (leq.Status != LinearEquationSolverStatus.HasUniqueSolution) return new double[4];
           return leq.X;
        }

        /// <summary>
        /// Find 3 point circuit and gives out a starting plane. If no trival plane found, return null
        /// </summary>
        /// <returns></returns>
        private Plane3D ComputePlane()
        {
            var aPoly = Poly.PtList.ToList();
            for (var i = 0; i < aPoly.Count; i++)
            {
                //find next available start
                
                var initialList = GenerateSecondNonTrivalPointList(new Polygon3D(aPoly));
                if (initialList.Any())
                {
                    initialList.Sort(new SinThetaSortComparer());
                    // The third point is the one most off the first edge, giving the
                    // best-conditioned plane.
                    return new Plane3D(aPoly[0], aPoly[1], aPoly[initialList.First().Key]);
                }

                aPoly = aPoly.Skip(1).Append(aPoly[0]).ToList();
            }

            return null;//cannot find suitable plane
        }

        public bool IsDegenerated() => ComputePlane() == null;

        /// <summary>
        /// Given point 1 and point 2, to generate a vector V1. Do the same to ther others points in this polygon (starting from pt3)
        /// and find the sin(theta) in cross product |A*B| = |A||B| sin(theta)  
        /// Sort the thetas by descending.
        /// </summary>
        /// <param name="poly"></param>
        /// <returns></returns>
        private static List<KeyValuePair<int,double>> GenerateSecondNonTrivalPointList(Polygon3D poly)
        {
            var initialList = new List<KeyValuePair<int, double>>();
            var vector1 = (poly[1] - poly[0]).Normalize();
            var count = poly.PtList.Count;
            var originalPolyDirection = poly.Direction;
            // Self-intersection is tested with a near-zero epsilon so that nearly touching edges
            // count.
            var isSelfIntersect = Epsilon.WithValue<bool>(1e-20, ((PolygonD)poly).IsSelfIntersect);

            for (var i = 2; i < count; i++)
            {
                // For simple polygons only triangles with the polygon's own winding are kept, so
                // the normal follows its orientation.
                if(!isSelfIntersect)
                {
                    var triangle = new Polygon3D(poly[0], poly[1], poly[i]);
                    if (triangle.Direction != originalPolyDirection) continue;
                }

                var vector2 = (poly[i] - poly[1]).Normalize();
                var cross = Point3D.Cross(vector1, vector2);
                
                var sinTheta = Point3D.Norm(cross) / (Point3D.Norm(vector1) * Point3D.Norm(vector2));

                //Well, (poly[1]-poly[0] == nan.nan)
                if (double.IsNaN(sinTheta) || sinTheta == 0) continue;

                initialList.Add(new KeyValuePair<int, double>(i, sinTheta));
            }

            return initialList;
        }

        public Point3D Normal()
        {
            var plane = ComputePlane();
            // Throws for degenerate polygons, so Normal, Plane and the projection methods all
            // throw on collinear input.
            if (plane == null) throw new InvalidOperationException("Cannot compute normal on degenerated polygon.");
            return plane.Normal();
        }

  

        private Point3D FindNextNonTrivalPoint2(int nextStartIndex, Line3D line3D)
        {
            var dictionary = new Dictionary<int, double>();
            for (int i = nextStartIndex; i < Poly.PtList.Count; i++)
            {
                var nextLine = new Line3D(line3D.StartPoint, Poly[i]);
                var nextLineVector = nextLine.UnitVector();
                var lineVector = line3D.UnitVector();

                var cross = Point3D.Cross(nextLineVector, lineVector) / (nextLineVector.Norm() * lineVector.Norm());

                var theta = Math.Abs(Math.Asin(cross.Norm()));
                dictionary.Add(i, theta);
            }

            var maxKeyValuePair = dictionary.Aggregate((pt1, pt2) => pt1.Value > pt2.Value ? pt1 : pt2);
            return Poly.PtList[maxKeyValuePair.Key];
        }

        private Point3D FindNextNonTrivalPoint(int nextStartIndex, Line3D line3D)
        {
            for (int i = nextStartIndex; i < Poly.PtList.Count; i++)
            {
                var newLine = new Line3D(line3D.EndPoint, Poly[i]);
                var cross = Point3D.Cross(newLine.UnitVector(), line3D.UnitVector()).Normalize();
                if (cross.Length() != 0) return Poly[i];
            }


            return Point3D.Empty;

        }

        /// <summary>
        /// Given a 3D poly. Find a offset original, A positive X vector, and a vector orthonormal with it.
        /// Compare new vector againt X, Y plane respectively, to find if they are colinear.
        /// If not, they must contain X or Y;if they contain X, it is a new X component otherwise is new Y component.
        /// finally compare with Z axis, whichever contains in Z axis, is Z component. reorder these components accordingl.
        /// where x,y,z vector is the identity matrix.
        /// </summary>
        /// <returns></returns>
        public PolygonD FindOrthornomalPoly()
        {
            var pts = Poly.Select(pt3D => FindOrthornomalPt(pt3D)).ToList();
            return new PolygonD(pts);
        }

        public PointD FindOrthornomalPt(Point3D pt)
        {
            // Coordinates are the offsets from the first vertex along each basis vector; points
            // off the plane lose their normal part.
            var x = Point3D.Dot(pt - StartPoint, FirstBasisVector);
            var y = Point3D.Dot(pt - StartPoint, SecondBasisVector);
            return new PointD(x, y);
        }

        public List<Point3D> RecoverPtInOriginalSpace(List<PointD> ptList)
        {
            return ptList.Select(pointD => RecoverPtInOriginalSpace(pointD)).ToList();
        }

        public Point3D RecoverPtInOriginalSpace(PointD pt)
        {
            // Exact inverse of FindOrthornomalPt for points in the plane.
            return StartPoint + pt.X * FirstBasisVector + pt.Y * SecondBasisVector;
        }
    }
}
