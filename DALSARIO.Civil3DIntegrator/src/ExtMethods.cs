/*
 * Converts between the drawing's own units and millimetres, and between AutoCAD point types and
 * the project's PointD, Point3D and SurveyPoint types. Every unit conversion reads the drawing
 * units from the CivilDocument settings at call time and goes through MMMultiplier, which gives
 * millimetres per drawing unit. MMultiplier divides that by 1000 to give metres per unit. ToMM
 * methods multiply by the factor and MMtoDbUnits methods divide, so for the same document the two
 * undo each other. The pipe helpers use these conversions to move between invert-level and
 * centre-line points.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.Settings;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Geometry;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace DALSARIO.Civil3DIntegrator
{
    public static class ExtMethods
    {
        public static List<ObjectId> ToList(this ObjectIdCollection collection)
        {
            var list = new List<ObjectId>();
            foreach (ObjectId obj in collection) list.Add(obj);

            return list;
        }

        /// <summary>
        /// Lifts an invert-level point by half the pipe height to the pipe's centre line. The
        /// getter's height is added to the millimetre Z, so it is taken as millimetres. For
        /// example, in a metre drawing, invert Z 10.0 with height 300 gives 10000 + 150 = 10150 mm,
        /// which is returned as Z 10.15.
        /// </summary>
        public static Point3d GetCenterLinePt(Func<Transaction, CivilDocument, double> pipeHeightGetter,
            Transaction ts, Point3d invertLevel, CivilDocument civilDocument)
        {
            var invertLevelMm = invertLevel.ToMM(civilDocument);
            var pipeHeight = pipeHeightGetter(ts, civilDocument);
            return new DALSARIO.Geometry.Point3D(invertLevelMm.X, invertLevelMm.Y, invertLevelMm.Z + pipeHeight / 2)
                .MMtoDbUnits(civilDocument);
        }

        /// <summary>
        /// Does the reverse of GetCenterLinePt by dropping a centre-line point by half the pipe
        /// height, so with the same getter result the two calls round-trip a point.
        /// </summary>
        public static Point3d ILFuncGetter(Point3d pipePoint, Func<Transaction, CivilDocument, double> pipeHeightGetter,
            Transaction ts, CivilDocument db)
        {
            var pipePt = pipePoint.ToMM(db);
            var pipeHeight = pipeHeightGetter(ts, db);
            return new DALSARIO.Geometry.Point3D(pipePt.X, pipePt.Y, pipePt.Z - pipeHeight / 2).MMtoDbUnits(db);
        }

        /// <summary>
        /// Distance is in the units of the given points, and a point lying exactly at the radius
        /// counts as in range.
        /// </summary>
        public static bool IsWithinRange(Point2d ptPoint2d1, Point2d point2d2, double radius)
        {
            return ptPoint2d1.GetDistanceTo(point2d2) <= radius;
        }

        public static Point2d ToPoint2d(this PointD pt)
        {
            return new Point2d(pt.X, pt.Y);
        }

        public static PolyFaceMeshVertex ToFaceMeshVertex(this Point3D pt, CivilDocument civilDocument)
        {
            return new PolyFaceMeshVertex(pt.MMtoDbUnits(civilDocument));
        }

        public static PointD ToPointD(this Point2d pt)
        {
            return new PointD(pt.X, pt.Y);
        }

        public static Point3d ToPoint3d(this SurveyPoint surveyPoint, CivilDocument db)
        {
            return new DALSARIO.Geometry.Point3D(surveyPoint.X, surveyPoint.Y, surveyPoint.Z).MMtoDbUnits(db);
        }

        /// <summary>
        /// Math.Round here uses banker's rounding, so a midpoint goes to the even digit: 2.5 at
        /// zero places gives 2, not 3.
        /// </summary>
        public static Point2d Round(this Point2d pt, int decimalPlace)
        {
            return new Point2d(Math.Round(pt.X, decimalPlace), Math.Round(pt.Y, decimalPlace));
        }

        public static Point2d ToPoint2D(this Point3d pt)
        {
            return new Point2d(pt.X, pt.Y);
        }

        public static PointD ToPointD(this Point3d ptPoint3D)
        {
            return new PointD(ptPoint3D.X, ptPoint3D.Y);
        }

        /// <summary>
        ///     Convert from metric to drawing units
        /// </summary>
        public static double MMtoDbUnits(this double level, CivilDocument db)
        {
            // In a feet drawing, 609.6 mm / 304.8 gives 2 drawing units.
            var divideRate = MMMultiplier(db.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits);
            return level / divideRate;
        }

        /// <summary>
        /// Uses the metres-per-unit factor, so in a feet drawing 0.6096 m / 0.3048 gives 2 units,
        /// and in a metre drawing the value is unchanged.
        /// </summary>
        public static double MtoDbUnits(this double level, CivilDocument db)
        {
            var divideRate = MMultiplier(db.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits);
            return level / divideRate;
        }

        public static double ToMM(this double level, CivilDocument db)
        {
            var multiplyRate = MMMultiplier(db.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits);
            return level * multiplyRate;
        }

        /// <summary>
        /// Gives metres, so 2 units in a feet drawing become 2 × 0.3048 = 0.6096 m.
        /// </summary>
        public static double ToM(this double level, CivilDocument db)
        {
            var multiplyRate = MMultiplier(db.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits);
            return level * multiplyRate;
        }

        public static Point2d MMtoDbUnits(this PointD pt, CivilDocument db)
        {
            var divideRate = MMMultiplier(db.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits);
            return new Point2d(pt.X / divideRate, pt.Y / divideRate);
        }

        public static Point3d MMtoDbUnits(this Point3D pt, CivilDocument db)
        {
            var divideRate = MMMultiplier(db.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits);
            return new Point3d(pt.X / divideRate, pt.Y / divideRate, pt.Z / divideRate);
        }

        public static PointD ToMM(this Point2d pt, CivilDocument db)
        {
            var multiplyRate = MMMultiplier(db.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits);
            return new PointD(pt.X * multiplyRate, pt.Y * multiplyRate);
        }

        public static Point3D ToMM(this Point3d pt, CivilDocument db)
        {
            var multiplyRate = MMMultiplier(db.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits);
            return new Point3D(pt.X * multiplyRate, pt.Y * multiplyRate, pt.Z * multiplyRate);
        }

        /// <summary>
        /// Handles only the exact unit strings "mm" and "inch". An inch value is scaled by 25.4,
        /// and any other unit string throws NotImplementedException.
        /// </summary>
        public static double Convert2MM(this PartDataField dataField)
        {
            if (dataField.Units == "mm") return (double)dataField.Value;
            if (dataField.Units == "inch") return (double)dataField.Value * 25.4;

            throw new NotImplementedException();
        }

        /// <summary>
        /// Metres per drawing unit, for example 0.3048 for feet and 1 for metres.
        /// </summary>
        static double MMultiplier(DrawingUnitType units)
        {
            return MMMultiplier(units) / 1000;
        }

        /// <summary>
        /// Millimetres per drawing unit for feet, inches and metres. Any other DrawingUnitType
        /// throws NotImplementedException, so every conversion above fails for such a drawing.
        /// </summary>
        static double MMMultiplier(DrawingUnitType units)
        {
            if (units == DrawingUnitType.Feet) return 304.8;

            if (units == DrawingUnitType.Inches) return 25.4;

            if (units == DrawingUnitType.Meters) return 1000;

            throw new NotImplementedException();
        }
    }
}
