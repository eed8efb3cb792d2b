/*
 * Base wrapper for VectorDraw curves that gives subclasses shared access to curve geometry:
 * lengths, areas, parameter and distance queries, offsets, trimming, breaking and meshing. Points
 * going in are turned into library points through GeometryConvert, and points coming back are
 * turned into Point3D. Collections such as gPoints, vdCurves and selections pass through in
 * library form. Subclasses such as VCircle hide Me with their own narrower type over the same
 * inherited primary.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Serialize;



namespace DALSARIO.VectorDrawUtilities.Entity
{
    using Convertor = DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert;
    public abstract class VCurve : VGeometry
    {
        /// <summary>
        /// Cast with as, so it is null when the wrapped primary is not a curve.
        /// </summary>
        public new  vdCurve Me
        {
            get
            {
                return primary as vdCurve;
            }
        }
        public VCurve(vdCurve m) : base(m) { }
        public Point3D ExtrusionVector
        {
            get
            {
                return Convertor.FromValue (Me.ExtrusionVector);
            }
            set
            {
                // Converts through ToVector rather than ToGPoint, because the library property
                // takes a vector.
                Me.ExtrusionVector = Convertor.ToVector(value);
            }
        }
        public double Thickness
        {
            get
            {
                return Me.Thickness;
            }
            set
            {
                Me.Thickness = value;
            }
        }
        public double Area
        {
            get
            {
                // Area and Length call library methods on each read; no value is cached here.
                return Me.Area();
            }
        }
        public double Length
        {
            get
            {
                return Me.Length();
            }
        }
        /// <summary>
        /// The piece split off comes back through fig as a raw library figure, not a wrapper; the
        /// return value reports whether the break happened.
        /// </summary>
        public bool Break(Point3D p1, Point3D p2, out vdFigure fig)
        {
            return Me.Break(Convertor.ToGPoint(p1), Convertor.ToGPoint(p2), out fig);
        }
        /// <summary>
        /// Returns library points unconverted, unlike the single-point getters.
        /// </summary>
        public VectorDraw.Geometry.gPoints Divide(int numSegments)
        {
            return Me.Divide(numSegments);
        }
        public bool Extend(vdSelection entities, Point3D p1)
        {
            return Me.Extend(entities, Convertor.ToGPoint(p1));
        }
        public Point3D getClosestPointTo(Point3D p1)
        {
            return Convertor.FromValue(Me.getClosestPointTo(Convertor.ToGPoint(p1)));
        }
        public double getDistAtParam(double param)
        {
            return Me.getDistAtParam(param);
        }
        public double getDistAtPoint(Point3D p1)
        {
            return Me.getDistAtPoint(Convertor.ToGPoint(p1));
        }
        public double getStartParam()
        {
            return Me.getStartParam();
        }
        public Point3D getStartPoint()
        {
            return Convertor.FromValue(Me.getStartPoint());
        }
        public double getEndParam()
        {
            return Me.getEndParam();
        }
        public Point3D getEndPoint()
        {
            return Convertor.FromValue(Me.getEndPoint());
        }
        public double getFirstOffsetParam()
        {
            return Me.getFirstOffsetParam();
        }
        /// <summary>
        /// The result is the library curve collection, not wrappers.
        /// </summary>
        public vdCurves getOffsetCurve(double offsetDist)
        {
            return Me.getOffsetCurve(offsetDist);
        }
        public double getParamAtDist(double dist)
        {
            return Me.getParamAtDist(dist);
        }
        public double getParamAtPoint(Point3D p1)
        {
            return Me.getParamAtPoint(Convertor.ToGPoint(p1));
        }
        public Point3D getPointAtDist(double dist)
        {
            return Convertor.FromValue( Me.getPointAtDist(dist));
        }
        public Point3D getPointAtParam(double param)
        {
            return Convertor.FromValue(Me.getPointAtParam(param));
        }
        public VectorDraw.Geometry.gPoints GetGripPoints()
        {
            return Me.GetGripPoints();
        }
        public bool IsParamValid(double param)
        {
            return Me.IsParamValid(param);
        }
        public VectorDraw.Geometry.gPoints Measure(double len)
        {
            return Me.Measure(len);
        }
        /// <summary>
        /// IsInECS is passed through to tell the library which coordinate system pt is in.
        /// </summary>
        public bool PointOnCurve(Point3D pt, bool IsInECS)
        {
            return Me.PointOnCurve(Convertor.ToGPoint(pt), IsInECS);
        }
        public double TestOffsetSide(Point3D pt)
        {
            return Me.TestOffsetSide(Convertor.ToGPoint(pt));
        }
        /// <summary>
        /// newEntity comes back as a raw vdCurve.
        /// </summary>
        public bool Trim(vdSelection selection, Point3D pt, out vdCurve newEntity)
        {
            return Me.Trim(selection, Convertor.ToGPoint(pt), out newEntity);
        }
        /// <summary>
        /// The mesh the library builds is wrapped in a new VPolyface.
        /// </summary>
        public VPolyface ToMesh(int res)
        {
            return new VPolyface( Me.ToMesh(res));
        }
    }
    

}
