/*
 * Converts points, segments and planes between the DALSARIO geometry types and the devDept Eyeshot
 * types by copying X, Y and Z. The static constructor unlocks the Eyeshot library once, before the
 * first member of the class is used, so every conversion runs after the unlock.
 */
using devDept.Geometry;
using DALSARIO.Geometry;
using Point3D = devDept.Geometry.Point3D;

namespace DALSARIO.EW3D.EWEngine
{
    public static class EyeshotConvertUtil
    {
        internal const string EyeshotSerialNumber = "<EYESHOT-LICENSE-KEY>";

        static EyeshotConvertUtil()
        {
            UtilityEx.Unlock(EyeshotSerialNumber);
        }

        public static Plane ConvertPlane(Plane3D plane3D)
        {
            // The plane is rebuilt from the input plane's three defining points, Pt1, Pt2 and Pt3,
            // each converted separately.
            return new Plane(ConvertPoint3D(plane3D.Pt1), ConvertPoint3D(plane3D.Pt2), ConvertPoint3D(plane3D.Pt3));
        }

        public static Segment3D ConvertLine3D(Line3D l1)
        {
            return new Segment3D(ConvertPoint3D(l1.StartPoint), ConvertPoint3D(l1.EndPoint));
        }

        public static Point3D ConvertPoint3D(DALSARIO.Geometry.Point3D pt3D)
        {
            return new Point3D(pt3D.X, pt3D.Y, pt3D.Z);
        }

        public static DALSARIO.Geometry.Point3D ConvertPoint3D(Point3D pt3D)
        {
            return new DALSARIO.Geometry.Point3D(pt3D.X, pt3D.Y, pt3D.Z);
        }
    }
}
