/*
 * Holds a bounding box as a flat array of up to six doubles in the order left, bottom, right, top,
 * near Z, far Z, and tests whether points lie inside it. Constructors take a raw array, an object
 * that must be a double array, or a library Box whose six extents are copied in that order.
 */
using System;
using DALSARIO.Geometry;
namespace DALSARIO.VectorDrawUtilities.Entity
{

    public struct VBoundBox
    {
        /// <summary>
        /// Shared with the caller: the array constructors keep the passed array and ToArray hands
        /// it back, so changes on either side show in the box. In a default-constructed struct it
        /// is null.
        /// </summary>
        private double[] bbarray;
        public VBoundBox(object BBox)
        {
            if (!(BBox is double[])) throw (new System.ArgumentException("BBox is not an array of doubles."));
            // Arrays shorter than six are accepted, but reading a property whose index lies past
            // their end throws; a four-element array serves the 2D members, but NearZ throws.
            if ((BBox as double[]).Length > 6) throw (new System.ArgumentOutOfRangeException("BBox expects six elements or less."));
            bbarray = (double[])BBox;
        }
        public VBoundBox(double[] BBox)
        {
            if (BBox.Length>6) throw (new System.ArgumentOutOfRangeException("BBox expects six elements or less."));
            bbarray = BBox;
        }
        public VBoundBox(VectorDraw.Geometry.Box BBox)
        {
            bbarray = new double[6];
            bbarray[0] = BBox.Left;
            bbarray[1] = BBox.Bottom;
            bbarray[2] = BBox.Right;
            bbarray[3] = BBox.Top;
            bbarray[4] = BBox.ZMin;
            bbarray[5] = BBox.ZMax;
        }
        public PointD LowerLeft
        {
            get { return new PointD(bbarray[0], bbarray[1]); }
        }
        public double LowerLeftX
        {
            get { return bbarray[0]; }
        }
        public double LowerLeftY
        {
            get { return bbarray[1]; }
        }
        public PointD UpperRight
        {
            get { return new PointD(bbarray[2], bbarray[3]); }
        }
        public double UpperRightX
        {
            get { return bbarray[2]; }
        }
        public double UpperRightY
        {
            get { return bbarray[3]; }
        }
        public double NearZ
        {
            get { return bbarray[4]; }
        }
        public double FarZ
        {
            get { return bbarray[5]; }
        }
        public double[] ToArray()
        {
            return bbarray;
        }
        /// <summary>
        /// Copies into the existing array from index 0, so the source must not be longer than the
        /// held array.
        /// </summary>
        public void FromArray(double[] da)
        {
            da.CopyTo(bbarray, 0);
        }
        public void FromArray(object da)
        {
            // Anything that is not a double array is ignored without error.
            if (da is double[]) FromArray(da as double[]);
        }
        /// <summary>
        /// Comparisons are strict, so points on an edge count as outside: with box (0,0)-(10,10),
        /// (10,5) gives false and (9,5) gives true. Z is not tested.
        /// </summary>
        public bool Contains2D(PointD pt)
        {
            if (bbarray[0]< pt.X    && bbarray[2] > pt.X && bbarray[1] < pt.Y && bbarray[3]>pt.Y)
                return true ;
            return false;
        }
        public bool Contains2D(Point3D pt)
        {
            if (bbarray[0] < pt.X && bbarray[2] > pt.X && bbarray[1] < pt.Y && bbarray[3] > pt.Y)
                return true;
            return false;
        }
        public bool Contains(PointD pt)
        {
            if (bbarray[0] < pt.X && bbarray[2] > pt.X && bbarray[1] < pt.Y && bbarray[3] > pt.Y)
                return true;
            return false;
        }
        /// <summary>
        /// Also requires Z to lie strictly between index 4 and index 5.
        /// </summary>
        public bool Contains(Point3D pt)
        {
            if (bbarray[0] < pt.X && bbarray[2] > pt.X && bbarray[1] < pt.Y && bbarray[3] > pt.Y && bbarray[4] < pt.Z && bbarray[5] > pt.Z)
                return true;
            return false;
        }
    }
}
