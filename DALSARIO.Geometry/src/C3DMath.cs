/*
 * Static geometry helpers over Point3D and PointD. They cover difference vectors, triangle
 * normals, plane offsets and line–plane intersections, angles between vectors, polar angles,
 * orientation frames written into a 4×4 matrix, 2D segment intersection and a point-in-polygon
 * test. Normal is the shared first step of the plane methods: InterpolateTri, DistancePlane,
 * IntersectedPlane and IntersectPointPlane all take the plane from the first three points they are
 * given. InsidePolygon casts a vertical line through the test point and calls InsidePolygonTest on
 * every edge, which in turn uses GetRangeX, GetIntersectPoint, SplitEnclosingArea, CariSudut and
 * InverseVek. The only static state is the public theMatrix array; the other methods keep no state
 * between calls.
 */
using System;
using System.Collections.Generic;
namespace DALSARIO.Geometry
{
    public class C3DMath
    {
        public C3DMath()
        {
        }

       
        /// <summary>
        /// Untuk menghitung vektor antar 2 titik
        /// </summary>
        public static Point3D Vector(Point3D vPoint1, Point3D vPoint2)
        {
            // The result points from vPoint2 towards vPoint1, so argument order sets the direction
            // of every vector built here.
            return vPoint1 - vPoint2;
        }
        /// <summary>
        /// cari vektor normal dalam bentuk Point
        /// </summary>
        public static Point3D Normal(Point3D[] vTriangle)
        {
            // Both edge vectors start at vertex 1. Swapping the winding of the three vertices
            // flips the sign of the normal that Cross returns.
            Point3D v1 = Vector(vTriangle[2], vTriangle[1]);
            Point3D v2 = Vector(vTriangle[0], vTriangle[1]);
            Point3D vNormal = Point3D.Cross(v1,v2);
            vNormal = vNormal.Normalize();
            return vNormal;
            
        }
        
        /// <summary>
        /// cari z interpolate
        /// </summary>
        public static double InterpolateTri(double x, double y, Point3D[] vTriangle) 
		{	
            // Solves the plane equation n·(p − v1) = 0 for z. Example with vertices (0,0,0),
            // (1,0,1), (0,1,0), which lie in the plane z = x: at (2,5), temp = nx·1, and −temp/nz
            // + 1 = 2. The sign of the normal cancels out.
            Point3D vNormal = Normal(vTriangle);
			double temp=vNormal.X*(x-vTriangle[1].X)+vNormal.Y*(y-vTriangle[1].Y);
			
			// nz is the divisor, so the triangle must not be vertical (its normal must not lie in
			// the XY plane).
			double interpolate=-(temp/vNormal.Z)+vTriangle[1].Z;
			return interpolate;
		}

        /// <summary>
        /// untuk mencari distance dari plane
        /// </summary>
        public static double PlaneDistance(Point3D Normal, Point3D Point)
        {
            double distance = 0.0f;
            // Returns D in n·x + D = 0, so the plane through Point is the set of points where the
            // dot product with Normal plus D equals zero.
            distance = -(Normal.X * Point.X + Normal.Y * Point.Y + Normal.Z * Point.Z);
            return distance;
        }
        /// <summary>
        /// untuk perkalian titik dot product
        /// </summary>
        public static double Dot(Point3D vVector1, Point3D vVector2 )
        {
            return(vVector1.X * vVector2.X + vVector1.Y * vVector2.Y + vVector1.Z * vVector2.Z);
        }

        public static double Dot2D(PointD vVector1, PointD vVector2)
        {
            return (vVector1.X * vVector2.X + vVector1.Y * vVector2.Y);
        }
        /// <summary>
        /// untuk mencari jarak titik ke plane
        /// </summary>
        public static double DistancePlane(Point3D[] vPoly, Point3D point)
        {
            double distance = 0;

            Point3D vNormal = Normal(vPoly);
            double dist = PlaneDistance(vNormal, vPoly[0]);

            // Normal returns a normalized vector, so this is the signed distance: positive on the
            // side the normal points to, negative on the other side, zero on the plane.
            distance = vNormal.X * point.X + vNormal.Y * point.Y + vNormal.Z * point.Z + dist; 

            return distance;
        }

        /// <summary>
        /// untuk mengecek 2 buah titik yang dipotong plane
        /// </summary>
        public static bool IntersectedPlane(Point3D[] vPoly, Point3D[] vLine, 
                                    ref Point3D vNormal, ref double originDistance)
        {
            double distance1 = 0.0f, distance2 = 0.0f;
            
            // The ref outputs are filled before the test, so the caller gets the plane even when
            // false is returned.
            vNormal = Normal(vPoly);
            originDistance = PlaneDistance(vNormal, vPoly[0]);
            
            distance1 = ((vNormal.X * vLine[0].X) + (vNormal.Y * vLine[0].Y) +
 				(vNormal.Z * vLine[0].Z) + originDistance);
			distance2 = ((vNormal.X * vLine[1].X) + (vNormal.Y * vLine[1].Y) +
 				(vNormal.Z * vLine[1].Z) + originDistance);
            // The result is true only when the endpoints lie strictly on opposite sides. A zero
            // product (an endpoint exactly on the plane) or both endpoints on one side gives
            // false.
            if (distance1 * distance2 >= 0)
                return false;
            else
                return true;
        }
        /// <summary>
        /// s Mencari sudut antar 2 buah vektor
        /// </summary>
        public static double GetAngleBetween2Vec(Point3D vek1, Point3D vek2)
        {
            double l1 = vek1.Length();
            double l2 = vek2.Length();
            double Xlxl =(Dot(vek1, vek2) / (l1 * l2));
            // Rounding can push the cosine slightly past ±1, where Acos returns NaN, so it is
            // clamped first. A zero-length vector still gives NaN, because every comparison with
            // NaN is false.
            if (Xlxl > 1) Xlxl = 1;
            else if (Xlxl < -1) Xlxl = -1;
            double sudut = (double)Math.Acos(Xlxl);
            sudut = (double)(sudut * 180.0 / Math.PI);
            return sudut;

        }

        /// <summary>
        /// s Mencari sudut antar 2 buah vektor
        /// </summary>
        public static double GetAngleBetween2Vec2D(
        PointD vek1, PointD vek2)
        {
            // Same computation as GetAngleBetween2Vec, done in 2D with PointD.Norm and PointD.Dot.
            double l1 = (double)vek1.Norm();
            double l2 = (double)vek2.Norm();
            double Xlxl = (PointD.Dot(vek1, vek2) / (l1 * l2));
            if (Xlxl > 1) Xlxl = 1;
            else if (Xlxl < -1) Xlxl = -1;
            double sudut = (double)Math.Acos(Xlxl);
            sudut = (double)(sudut * 180.0 / Math.PI);
            return sudut;

        }
        /// <summary>
        /// untuk mengubah dari system koordinat sudut ke  radian
        /// </summary>
        public static double Toradians(double a) 
        {
              return  a/180.0*Math.PI;          
        }

        /// <summary>
        /// Mengecek dua vektor dalam satu garis lurus
        /// </summary>
        public static bool IsStraighLine(Point3D a, Point3D b) 
        {
            // True only for vectors pointing in opposite directions, within 0.001 degrees of 180.
            // Parallel vectors at 0 degrees give false.
            double d=GetAngleBetween2Vec(a,b);
            if (Math.Abs(d - 180.0) < 0.001) 
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Menghapus point pada driving curve yang tidak diperlukan
        /// </summary>
        public static void RemoveStraigtLine(List<Point3D> Vs,List<Point3D> Vd) 
        {


            // Treats Vs as a closed ring and appends to Vd, without clearing it, every vertex that
            // is not collinear between its two neighbours, keeping their order. At least two
            // points are needed, since Vs[1] is read.
            int i = 0, n = Vs.Count; //bil.Jum titik
            // The first vertex uses the last vertex as its previous neighbour. Example: for
            // (0,0),(1,0),(2,0),(2,2),(0,2), vertex (1,0) sees (−1,0) and (1,0), which are 180
            // degrees apart, so it is dropped.
            if (!IsStraighLine(Vs[n - 1] - Vs[0], Vs[1] - Vs[0])) Vd.Add(Vs[0]);
            for (i = 1; i < n - 1; i++)
            {
                if (!IsStraighLine(Vs[i - 1] - Vs[i], Vs[i + 1] - Vs[i])) Vd.Add(Vs[i]);
            }
            // After the loop i equals n − 1, so this handles the last vertex with Vs[0] as its
            // next neighbour.
            if (!IsStraighLine(Vs[i - 1] - Vs[i], Vs[0] - Vs[i])) Vd.Add(Vs[i]);

        }
        /// <summary>
        /// mengecek titik diambil didalam polygon
        /// </summary>
        /// <param name="testPoint">Titik yang ingin diuji</param>
        /// <param name="poly">Polygon yang akan diuji</param>
        /// <returns>0  = diluar polygon 1 = didalam polygon -1 = pada sisi polygon</returns>
        public static int InsidePolygon(Point3D testPoint, Point3D[] poly, int bilPoint)
		{
			// Buffer of crossing points between the vertical line x = testPoint.X and the polygon
			// edges. At most 100 crossings fit.
			Point3D [] inPoint=new Point3D[100]; //titik perpotongan garis Y=testPoint.Y dengan segmen poly
			Point3D tempPoint;
            for (int k = 0; k < 100; k++) 
            {
                inPoint[k] = new Point3D( 0, 0, 0); 
            }
			// An upward direction vector. InsidePolygonTest also uses its negation, the downward
			// direction, to decide whether a vertex that touches the line counts as a crossing.
			tempPoint = new Point3D(0,10,0);    //inisialisasi untuk arah garis Y
			int bilIn=0;        					//jumlah perpotongan poly dengan Y=x
			double epsilon=0.010;
			//------------------------------------------
			//Mengecek perpotongan titik poly dengan Y=x
			//------------------------------------------
			int i;
			// Each call examines edge poly[i]→poly[i+1], with neighbours poly[i−1] and poly[i+2].
			// The loop covers edges (1,2) through (n−3,n−2), and the three calls after it cover
			// (n−2,n−1), (n−1,0) and (0,1), so each edge is visited once. bilPoint must be at
			// least 3.
			for(i=1;i<bilPoint-2;i++)
			{
				InsidePolygonTest(inPoint,ref bilIn,testPoint,poly[i-1],poly[i],poly[i+1],poly[i+2],tempPoint);
				// −100 is the marker InsidePolygonTest sets when the test point lies on a vertical
				// edge, which means it is on the boundary.
				if(bilIn==-100)								
					return -1;
			}	
			InsidePolygonTest(inPoint,ref bilIn,testPoint,poly[i-1],poly[i],poly[i+1],poly[0],tempPoint);
			i++;
			if(bilIn==-100)
				return -1;
			InsidePolygonTest(inPoint,ref bilIn,testPoint,poly[i-1],poly[i],poly[0],poly[1],tempPoint);
			i++;	
			if(bilIn==-100)
				return -1;
			InsidePolygonTest(inPoint,ref bilIn,testPoint,poly[i-1],poly[0],poly[1],poly[2],tempPoint); 
			i++;
			if(bilIn==-100)
				return -1;
			//------------------------------------------
			//Mengurut titik2 perpotongan
			//------------------------------------------
			//variabel2 bantu
			Point3D temp;
			//proses pengurutan
			for(i=1;i<bilIn;i++)       
			{
				// Bubble sort by Y ascending, so the crossings pair up as consecutive entry/exit
				// points along the vertical line.
				for (int j= 0;j<bilIn-1;j++)
				{
					if (inPoint[j].Y>inPoint[j+1].Y) 
					{
						temp=inPoint[j];
						inPoint[j]=inPoint[j+1];
						inPoint[j+1]=temp;
					}
				}
			}

			if(bilIn==-100)
				return -1;
			// Fewer than two crossings means the line misses the interior, so the point is
			// outside.
			if(bilIn<2)	// bukan polygon dan salah satu sisi poly= (x,Y)
				return 0;
			//------------------------------------------
			//Mengecek inside polygon
			//------------------------------------------
			i=0;
			while(i<bilIn)
			{
				// Consecutive pairs (0,1), (2,3)… bound the inside stretches. Example: square
				// (0,0),(4,0),(4,4),(0,4) with test point (2,1) gives crossings at Y=0 and Y=4,
				// and 1 lies strictly between them, so the result is 1. Being within 0.01 of a
				// crossing returns −1.
				if(testPoint.Y>inPoint[i].Y+epsilon && testPoint.Y<inPoint[i+1].Y-epsilon)
				{
					return 1;
				}
				else
					if (Math.Abs(testPoint.Y-inPoint[i].Y)<epsilon ||Math.Abs(testPoint.Y-inPoint[i+1].Y)<epsilon)	//titik pas di poligon
						return -1;
				  i=i+2;
			}
			return 0;
		}

        /// <summary>
        /// //mencari normal yang tegak lurus x,y,z
        /// </summary>
        public static void GetMatrixNor(Point3D N, double[,] MatrixForm)
        {
            Point3D Ay = new Point3D(0, 1, 0);
            Point3D Az = new Point3D(0, 0, 1);
            Point3D Ax = new Point3D(0, 1, 0);
            Point3D N1 = new Point3D(1, 0, 0);
            N = N.Normalize();
            // When N is within this tolerance of the Z axis, the cross product with Az would be
            // near zero, so Ay is used as the helper axis instead.
            const double eps=0.0156250000;
            //defence vector N parallel with Az
            if (Math.Abs(N.X) < eps && Math.Abs(N.Y) < eps)
            {
                N1 = Point3D.Cross(Ay,N);
            }
            else
            {
                N1 = Point3D.Cross(Az,N);
            }

            // Rows 0 and 1 are both perpendicular to N and to each other, and N becomes row 2.
            // Only the upper 3×3 block is overwritten after the identity is set.
            Ax = Point3D.Cross(N,N1);

            MatrixOperation Mo = new MatrixOperation();
            Mo.matrix4x4SetIdentity(MatrixForm);
            MatrixForm[0, 0] = N1.X;
            MatrixForm[0, 1] = N1.Y;
            MatrixForm[0, 2] = N1.Z;
            MatrixForm[1, 0] = Ax.X;
            MatrixForm[1, 1] = Ax.Y;
            MatrixForm[1, 2] = Ax.Z;
            MatrixForm[2, 0] = N.X;
            MatrixForm[2, 1] = N.Y;
            MatrixForm[2, 2] = N.Z;

        }

        //mencari normal yang tegak lurus x,y,z
        public static void GetMatrixNor(ref Point3D N, double[,] MatrixForm)
        {
            Point3D Ay = new Point3D(0, 1, 0);
            Point3D Az = new Point3D(0, 0, 1);
            Point3D Ax = new Point3D(0, 1, 0);
            Point3D N1 = new Point3D(1, 0, 0);
            // Same as the overload above, but because N is passed by ref, the caller's variable
            // receives the normalized normal.
            N=N.Normalize();
            const double eps = 0.0156250000;
            //defence vector N parallel with Az
            if (Math.Abs(N.X) < eps && Math.Abs(N.Y) < eps)
            {
                N1 = Point3D.Cross(Ay,N);
            }
            else
            {
                N1 = Point3D.Cross(Az,N);
            }
            
            Ax = Point3D.Cross(N,N1);
            
            MatrixOperation Mo = new MatrixOperation();
            Mo.matrix4x4SetIdentity(MatrixForm);
            MatrixForm[0, 0] = N1.X;
            MatrixForm[0, 1] = N1.Y;
            MatrixForm[0, 2] = N1.Z;
            MatrixForm[1, 0] = Ax.X;
            MatrixForm[1, 1] = Ax.Y;
            MatrixForm[1, 2] = Ax.Z;
            MatrixForm[2, 0] = N.X;
            MatrixForm[2, 1] = N.Y;
            MatrixForm[2, 2] = N.Z;

        }
        public static void GetMatrixNew(Point3D N, Point3D Ay, double[,] MatrixForm)
        {
            
            Point3D Ax = new Point3D();
            N = N.Normalize();
            Ay = Ay.Normalize();
            // Ay is kept as given, only normalized, so the three rows are mutually perpendicular
            // only if the caller's Ay is already perpendicular to N.
            Ax= Point3D.Cross(Ay,N);
            Ax = Ax.Normalize();

            MatrixOperation Mo = new MatrixOperation();
            Mo.matrix4x4SetIdentity(MatrixForm);
            MatrixForm[0, 0] = Ax.X;
            MatrixForm[0, 1] = Ax.Y;
            MatrixForm[0, 2] = Ax.Z;
            MatrixForm[1, 0] = Ay.X;
            MatrixForm[1, 1] = Ay.Y;
            MatrixForm[1, 2] = Ay.Z;
            MatrixForm[2, 0] = N.X;
            MatrixForm[2, 1] = N.Y;
            MatrixForm[2, 2] = N.Z;
        }

        public static void GetMatrixNAx(Point3D N, Point3D Ax, double[,] MatrixForm)
        {
            
            Point3D Ay = new Point3D();
            N = N.Normalize();
            Ax=Ax.Normalize();
            // Here Ax is taken as given and Ay is derived as N × Ax, so Ax must already be
            // perpendicular to N for an orthogonal frame.
            Ay = Point3D.Cross(N,Ax);
            Ay = Ay.Normalize();

            MatrixOperation Mo = new MatrixOperation();
            Mo.matrix4x4SetIdentity(MatrixForm);
            MatrixForm[0, 0] = Ax.X;
            MatrixForm[0, 1] = Ax.Y;
            MatrixForm[0, 2] = Ax.Z;
            MatrixForm[1, 0] = Ay.X;
            MatrixForm[1, 1] = Ay.Y;
            MatrixForm[1, 2] = Ay.Z;
            MatrixForm[2, 0] = N.X;
            MatrixForm[2, 1] = N.Y;
            MatrixForm[2, 2] = N.Z;
        }

        public static void GetMatrixAxAy(Point3D Ax, Point3D Ay, double[,] MatrixForm)
        {
            Point3D N = new Point3D();
            Ax = Ax.Normalize();
            Ay = Ay.Normalize();
            // The third row is derived as Ax × Ay. Ax and Ay are not adjusted against each other.
            N = Point3D.Cross(Ax,Ay);
            N = N.Normalize();

            MatrixOperation Mo = new MatrixOperation();
            Mo.matrix4x4SetIdentity(MatrixForm);
            MatrixForm[0, 0] = Ax.X;
            MatrixForm[0, 1] = Ax.Y;
            MatrixForm[0, 2] = Ax.Z;
            MatrixForm[1, 0] = Ay.X;
            MatrixForm[1, 1] = Ay.Y;
            MatrixForm[1, 2] = Ay.Z;
            MatrixForm[2, 0] = N.X;
            MatrixForm[2, 1] = N.Y;
            MatrixForm[2, 2] = N.Z;
        }

        /// <summary>
        /// untuk mencari nilai x
        /// </summary>
        private static double GetRangeX(double minx,double x1,double x2)
		{
			double epsilon=0.001;
			// Returns the segment parameter u at which the vertical line x = minx meets x1→x2.
			// Example: minx=2, x1=0, x2=4 gives 0.5. A nearly vertical segment returns 100, a
			// value callers test for.
			if(Math.Abs(x2-x1)<epsilon) return 100.0;	// x1,x2 segmen vertikal
			else return (minx-x1)/(x2-x1);			// x1,x2 bukan segmen vertikal
		}
        /// <summary>
        /// untuk mencari titik potong
        /// </summary>
		private static Point3D GetIntersectPoint(double u,Point3D a,Point3D b,double minx)
		{
			// X is set to the test line's x and Y is interpolated by u. Z is copied from a and not
			// interpolated.
			return new Point3D(minx,a.Y+(b.Y-a.Y)*u,a.Z);		// x pd titik potong diganti dg titik uji
		}
		/// <summary>
        /// untuk mencari inverse vektor
		/// </summary>
        public static void InverseVek(Point3D vek, Point3D Inversevek)
		{	Inversevek.X=-vek.X;
			// Writes the negated components into the second argument rather than returning a new
			// point.
			Inversevek.Y=-vek.Y;
			Inversevek.Z=-vek.Z;
		}
        /// <summary>
        /// untuk mencari sudut vektor
        /// </summary>
		public static double CariSudut(PointD vektor)
		{
			// Returns the polar angle in degrees in [0, 360), with exact axis directions handled
			// first. Example: (−1,−1) gives 180 + 45 = 225, and (1,−1) gives 360 − 45 = 315. The
			// zero vector falls through to the last branch, where 0/0 yields NaN.
			if(vektor.X==0.0 && vektor.Y>0.0) //vektor =(0,1)
			{
				return 90.0;
			}
			else if(vektor.X==0.0 && vektor.Y<0.0) //vektor =(0,-1)
			{
				return 270.0;
			}
			else if(vektor.X<0.0 && vektor.Y==0.0) ////vektor =(-1,0)
			{
				return 180.0;
			}
			else if(vektor.X>0.0 && vektor.Y==0.0) //vektor =(1,0)
			{
				return 0.0;
			}
			//pada kuadran I atau IV
			else if(vektor.X>0.0 && vektor.Y>0.0)
			{
				return XMath.Rad2Deg(Math.Atan(vektor.Y/vektor.X));
			}
			else if(vektor.X<0.0 && vektor.Y<0.0)
			{
				return 180.0+System.Math.Abs(XMath.Rad2Deg(Math.Atan(vektor.Y/vektor.X)));
			}
			else if(vektor.X<0.0 && vektor.Y>0.0)
			{
				return 180.0-System.Math.Abs(XMath.Rad2Deg(Math.Atan(vektor.Y/vektor.X)));
			}
			else
			{
				return 360.0-System.Math.Abs(XMath.Rad2Deg(Math.Atan(vektor.Y/vektor.X)));
			}		 
		}
		/// <summary>
		/// Same quadrant logic for Point3D using ToDegree. Z is ignored, so this is the angle of
		/// the XY projection.
		/// </summary>
		public static double CariSudut(Point3D vektor)
		{
			if(vektor.X==0.0 && vektor.Y>0.0) //vektor =(0,1)
			{
				return 90.0;
			}
			else if(vektor.X==0.0 && vektor.Y<0.0) //vektor =(0,-1)
			{
				return 270.0;
			}
			else if(vektor.X<0.0 && vektor.Y==0.0) ////vektor =(-1,0)
			{
				return 180.0;
			}
			else if(vektor.X>0.0 && vektor.Y==0.0) //vektor =(1,0)
			{
				return 0.0;
			}
			//pada kuadran I atau IV
			else if(vektor.X>0.0 && vektor.Y>0.0)
			{
				return ToDegree(Math.Atan(vektor.Y/vektor.X));
			}
			else if(vektor.X<0.0 && vektor.Y<0.0)
			{
				return 180.0+System.Math.Abs(ToDegree(Math.Atan(vektor.Y/vektor.X)));
			}
			else if(vektor.X<0.0 && vektor.Y>0.0)
			{
				return 180.0-System.Math.Abs(ToDegree(Math.Atan(vektor.Y/vektor.X)));
			}
			else
			{
				return 360.0-System.Math.Abs(ToDegree(Math.Atan(vektor.Y/vektor.X)));
			}		 
		}

        /// <summary>
        /// Untuk mengubah radian menjadi derajat
        /// </summary>
        public static double ToDegree(double radian)
		{
			return radian*180/Math.PI;
		}
        /// <summary>
        /// untuk membagi area menjadi 2 bagian
        /// </summary>
		public static int SplitEnclosingArea
			(Point3D vek1, Point3D vek2, Point3D vek3)
		{
			double epsilon=0.000001;
			double sudut1=CariSudut(vek1);
			double sudut2=CariSudut(vek2);
			double sudut3=CariSudut(vek3);
			// A sudut2 of zero is moved to 360 so the sweep from vek1 ends at a full turn rather
			// than at zero.
			if(Math.Abs(sudut2)<epsilon) sudut2+=360.0;
			// Unwraps the angles so the sweep runs counter-clockwise from sudut1 to sudut2, with
			// sudut3 measured on the same scale. The 0.001 slack stops a sudut3 just below sudut1
			// from jumping a full turn.
			if(sudut2<sudut1)
			{
				sudut2+=360;
			}
			if(sudut3<sudut1-0.001)	//0- 360 derajat
			{
				sudut3+=360.0;
			}
			// Returns 2 when vek3 lies on either bounding ray, 1 when it is strictly inside the
			// counter-clockwise sweep, and 0 otherwise. Example: vek1=(1,0), vek2=(0,1) and
			// vek3=(1,1) give 0, 90 and 45, so the result is 1. With vek3=(0,−1), at 270, the
			// result is 0.
			if(Math.Abs(sudut3-sudut1)<epsilon || Math.Abs(sudut3-sudut2)<epsilon)
			{
				return 2;
			}
			else if(sudut3<sudut2 && sudut3>sudut1)
			{
				return 1;
			}
			else 
			{
				return 0;
			}
		  
		}
        /// <summary>
        /// Public static array shared by every user of the class; a write through it is seen by all
        /// of them.
        /// </summary>
        public static double[,] theMatrix = new double[4, 4];
        /// <summary>
        /// Untuk mencari titik potong 2 buah garis 
        /// </summary>
		public static bool LineIntersection(
		 Point3D a0,  Point3D a1, 
		 Point3D b0,  Point3D b1,
		 Point3D silang)
		{
			// Segments that share an endpoint are reported as not intersecting before any
			// arithmetic is done.
			if(a0==b0 || a0==b1 || a1==b0 || a1==b1)
				return false;
			double A, S;
			
			// A is the parameter along b where the two lines meet in the XY plane. Parallel lines
			// make the denominator zero, so A is infinite or NaN, the range test fails and false
			// is returned.
			A=((b0.Y-a0.Y)*(a1.X-a0.X)-(b0.X-a0.X)*(a1.Y-a0.Y))/
				((b1.X-b0.X)*(a1.Y-a0.Y)-(b1.Y-b0.Y)*(a1.X-a0.X));

			// The crossing is written into silang's fields, with Z interpolated along b.
			silang.X=(b1.X-b0.X)*A+b0.X;
			silang.Y=(b1.Y-b0.Y)*A+b0.Y;
			silang.Z=(b1.Z-b0.Z)*A+b0.Z;
			// S is the parameter along a. It is taken from X, or from Y when a spans less than 0.1
			// in X, or from Z when it spans less than 0.1 in both. Example: a (0,0)→(2,2) and b
			// (0,2)→(2,0) give A=0.5, silang=(1,1) and S=0.5, so the result is true.
			if(Math.Abs(a1.X-a0.X)<0.1) 
			{
				if(Math.Abs(a1.Y-a0.Y)<0.1) 
				{
					S=(silang.Z-a0.Z)/(a1.Z-a0.Z);
				}
				else S=(silang.Y-a0.Y)/(a1.Y-a0.Y);
			}
			else S=(silang.X-a0.X)/(a1.X-a0.X);
			const double eps=0.000;
			
			// With eps at zero, the ends of both segments count as inside the range.
			if(A>=eps && A<=(1-eps) && S>=eps && S<=(1-eps ))
			{	
				return true;
			}
			else
			{
				return false;
			}
				
		 }
		/// <summary>
		/// Same computation as the overload above, taking silang by ref.
		/// </summary>
		public static bool LineIntersection(
			 Point3D a0,  Point3D a1, 
			 Point3D b0,  Point3D b1,
			 ref Point3D silang)
		{
			if(a0==b0 || a0==b1 || a1==b0 || a1==b1)
				return false;
			double A, S;
			
			A=((b0.Y-a0.Y)*(a1.X-a0.X)-(b0.X-a0.X)*(a1.Y-a0.Y))/
				((b1.X-b0.X)*(a1.Y-a0.Y)-(b1.Y-b0.Y)*(a1.X-a0.X));
			silang.X=(b1.X-b0.X)*A+b0.X;
			silang.Y=(b1.Y-b0.Y)*A+b0.Y;
			silang.Z=(b1.Z-b0.Z)*A+b0.Z;
			if(Math.Abs(a1.X-a0.X)<0.1) 
			{
				if(Math.Abs(a1.Y-a0.Y)<0.1) 
				{
					S=(silang.Z-a0.Z)/(a1.Z-a0.Z);
				}
				else S=(silang.Y-a0.Y)/(a1.Y-a0.Y);
			}
			else S=(silang.X-a0.X)/(a1.X-a0.X);
			const double eps=0.000;
			
			if(A>=eps && A<=(1-eps) && S>=eps && S<=(1-eps ))
			{	
				return true;
			}
			else
			{
				return false;
			}
				
		}

        /// <summary>
        /// Method to call buat ngetest diambil di poly
        /// </summary>
		public static void InsidePolygonTest(Point3D []inPoint,ref int bilIn,Point3D testPoint,
			Point3D point0,Point3D point1,Point3D point2,Point3D point3,Point3D tVek)
		{
			double epsilon=0.001;
			// Handles edge point1→point2 against the vertical line x = testPoint.X. A crossing
			// strictly inside the edge records one point.
			double u=GetRangeX(testPoint.X,point1.X,point2.X);
			if(u>0+epsilon && u<1-epsilon)
			{
				inPoint[bilIn++]=GetIntersectPoint(u,point1,point2,testPoint.X);
			}
			else if((u>-epsilon && u<epsilon))
			{
				// point1 lies on the line. v1 and v2 point to its previous and next neighbours,
				// and the up and down directions are each tested against the angular sweep between
				// them. Only point1 is handled here; point2 is handled when it becomes point1 of
				// the next edge.
				Point3D v1;
				v1 =Vector(point0,point1);
				Point3D v2=Vector(point2,point1);
					//cek posisi vek3
				int r1=SplitEnclosingArea(v1,v2,tVek);
				Point3D invTVek=new Point3D();
				InverseVek(tVek,invTVek);
				int r2=SplitEnclosingArea(v1,v2,invTVek);
				// If either direction lies along an edge ray, nothing is recorded. Otherwise each
				// direction that falls inside the sweep adds point1 once.
				if(r1==2 || r2==2) return;
				if(r1==1)
				{
					inPoint[bilIn++]= point1;
						
				}
				if(r2==1)
				{
					inPoint[bilIn++]= point1;
				}
			}
			
			else if(u==100.0 && Math.Abs(point1.X-testPoint.X)<epsilon)
			{
				// The edge lies on the test line. A test Y strictly inside the edge sets the −100
				// boundary marker.
				double big,min;
				if(point1.Y>point2.Y) {big=point1.Y;min=point2.Y;}
				else {big=point2.Y;min=point1.Y;}
				if(testPoint.Y>min+epsilon && testPoint.Y<big-epsilon)
				{
					bilIn=-100;
				}
				else
				{
					Point3D v1;
					v1 =Vector(point0,point1);
					Point3D v2=Vector(point2,point1);
					//cek posisi vek3
					int r1=SplitEnclosingArea(v1,v2,tVek);
					Point3D invTVek=new Point3D();
					InverseVek(tVek,invTVek);
					int r2=SplitEnclosingArea(v1,v2,invTVek);
					// Otherwise both endpoints are recorded, plus an extra copy of each endpoint
					// whose neighbour sweep contains the up or down direction.
					if(r1==1 || r2==1){inPoint[bilIn++]= point1;}
					inPoint[bilIn++]= point1;
					inPoint[bilIn++]= point2;
					v1 =Vector(point1,point2);
					v2=Vector(point3,point2);
					//cek posisi vek3
					r1=SplitEnclosingArea(v1,v2,tVek);
					InverseVek(tVek,invTVek);
					r2=SplitEnclosingArea(v1,v2,invTVek);
					if(r1 == 1 || r2==1){inPoint[bilIn++]= point2;}
				}
			}
			
		}


        /// <summary>
        /// Mencarri titik potong plane dengan 2 buah titik
        /// </summary>
        public static Point3D IntersectPointPlane(Point3D[] vPoly, Point3D[] vLine)
        {
            double distance = 0.0f;

            // The plane is taken from the first three points of vPoly, as in DistancePlane.
            Point3D vNormal = Normal(vPoly);

            distance = PlaneDistance(vNormal, vPoly[0]);

            Point3D interPoint = IntersectionPoint(ref vNormal, vLine, distance);
            return interPoint;
        }

        /// <summary>
        /// untuk mencari titik potong pada bidang
        /// </summary>
        public static Point3D IntersectionPoint(ref Point3D vNormal, Point3D[] vLine, double distance)
        {
            Point3D vPoint = new Point3D();
            Point3D vLineDir = new Point3D();
            
            double Numerator = 0.0f, Denominator = 0.0f, dist = 0.0f;
            // The direction is normalized, so dist below is the Euclidean distance from vLine[0].
            // The result can lie beyond either endpoint, since the segment is not enforced.
            vLineDir = Vector(vLine[1],vLine[0]);
            vLineDir = vLineDir.Normalize();
            
            // Solves n·(p0 + t·d) + D = 0 for t. Example: with plane z=0 and line
            // (0,0,2)→(0,0,−2), the numerator is −2 and the denominator is −1, so t=2 and the
            // point is (0,0,0). A zero denominator returns vLine[0].
            Numerator = -(vNormal.X * vLine[0].X + vNormal.Y * vLine[0].Y +
                          vNormal.Z * vLine[0].Z + distance);
            //Verify that the lines and plane are parallel by using the dot product.
            Denominator = Dot(vNormal, vLineDir);
            //If the denominator is zero then that means the line's direction is perpendicular to the normal.
            if (Denominator == 0) return vLine[0];  //no intersection
            //Solve for T (the intersection point).
            dist = Numerator / Denominator;
            //Now that we have "t", let's calculate the intersection point.
            vPoint.X = (double)(vLine[0].X + (vLineDir.X * dist));
            vPoint.Y = (double)(vLine[0].Y + (vLineDir.Y * dist));
            vPoint.Z = (double)(vLine[0].Z + (vLineDir.Z * dist));
            return vPoint;
        }



    }
}
