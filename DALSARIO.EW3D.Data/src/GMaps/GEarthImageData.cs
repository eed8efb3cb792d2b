/*
 * Places a georeferenced image in model space: GEarthImageData follows the project's active
 * survey-point group, and when that group changes it reads the group's GPS reference to set the
 * image origin, rotation, width and name. StructLatLngExtension supplies versioned read and write
 * helpers for GMap.NET latitude/longitude structs. It also converts them to PointD, with longitude
 * as X and latitude as Y, and estimates flat-earth distances. GpsCatersianConversion fits an
 * affine map from three GPS-to-model point pairs and applies it to one latitude/longitude point.
 */
using DALSARIO.Utilities.Extension;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using System.ComponentModel;
using DALSARIO.EW3D.Data.Entities;
using GMap.NET;

namespace DALSARIO.EW3D.Data.GMaps
{
    public class GEarthImageData : ImageData , IMESSerializable
    {
        private ISurveyPointsProject Project { get; }

        [Delegator("Project", "SurveyPoints")]
        private SurveyPointDatabase SurveyDatabase
        {
            get => Project?.SurveyPoints;
        }
        public GEarthImageData(ISurveyPointsProject project) :base(project)
        {
            // The change is raised right after the assignment because SurveyDatabase,
            // ActiveSurveyPointGroup and GpsRef are all derived from Project.
            Project = project;
            RaisePropertyChanged("Project");
        }
        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Only a change of the active survey-point group triggers a recompute; other property
            // names go only to the base handler.
            if (args.PropertyName == "ActiveSurveyPointGroup")
            {
                // With no GPS reference, the image name is cleared and Origin, Rotation and Width
                // keep their previous values.
                if (GpsRef == null)
                {
                    ImageName = null;
                    return;
                }

                // The view area's bottom-left corner is mapped to model space through
                // GetCatersian2, then scaled by 1000.
                Origin = GpsRef.GetCatersian2(GpsRef.ViewArea.LocationBottomLeft()) * 1000;

                Rotation = GpsRef.Rotation;
                // Width is the ground distance along the view area's bottom edge, from bottom-left
                // to bottom-right, scaled by 1000 like Origin.
                Width = StructLatLngExtension.GetDistance(GpsRef.ViewArea.LocationRightBottom, GpsRef.ViewArea.LocationBottomLeft()) * 1000;

                ImageName = GpsRef.ImageName;
            }
        }

        [Delegator("SurveyDatabase", "ActiveGroup")]
        private SurveyPointCollection ActiveSurveyPointGroup
        {
            get => SurveyDatabase?.ActiveGroup;
        }

        [Delegator("ActiveSurveyPointGroup", "GpsRef")]
        public GpsReference GpsRef
        {
            // Null whenever any link in the chain Project, SurveyPoints, ActiveGroup is null.
            get => ActiveSurveyPointGroup?.GpsRef ?? null;
        }

        #region Serialization
        uint IMESSerializable.Version
        {
            get
            {
                return 1;
            }
        }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {           
        }


        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {            
        }
        #endregion
    }

    public static class StructLatLngExtension
    {
        #region Rect Lat Lng
        /// <summary>
        /// Each struct writer here puts a version number of 1 before its fields, and the matching
        /// reader consumes that number before reading the fields in the same order.
        /// </summary>
        public static void Write(this IMESSerializer writer, RectLatLng rectLatLng)
        {
            uint rectLatLngVersion = 1;
            writer.Write(rectLatLngVersion);
            writer.Write(rectLatLng.Lat);
            writer.Write(rectLatLng.Lng);
            writer.Write(rectLatLng.WidthLng);
            writer.Write(rectLatLng.HeightLat);
        }

        public static RectLatLng ReadRectLatLng(this IMESDeserializer reader)
        {
            var version = reader.ReadUInt32();
            // The values come back as Lat, Lng, WidthLng, HeightLat, the order Write used, and are
            // passed to the RectLatLng constructor in that order.
            return new RectLatLng(reader.ReadDouble(),
                                      reader.ReadDouble(),
                                      reader.ReadDouble(),
                                      reader.ReadDouble());
        }
        #endregion

        #region Size LatLng
        public static void Write(this IMESSerializer writer, SizeLatLng ptLatLng)
        {
            uint ptLatLngVersion = 1;
            writer.Write(ptLatLngVersion);
            writer.Write(ptLatLng.HeightLat);
            writer.Write(ptLatLng.WidthLng);
        }

        public static SizeLatLng ReadSizeLatLng(this IMESDeserializer reader)
        {
            var version = reader.ReadUInt32();
            return new SizeLatLng(reader.ReadDouble(),
                                      reader.ReadDouble());
        }
        #endregion

        #region PointLatLng
        public static void Write(this IMESSerializer writer, PointLatLng ptLatLng)
        {
            uint ptLatLngVersion = 1;
            writer.Write(ptLatLngVersion);
            writer.Write(ptLatLng.Lat);
            writer.Write(ptLatLng.Lng);
        }

        public static PointLatLng ReadPointLatLng(this IMESDeserializer reader)
        {
            var version = reader.ReadUInt32();
            return new PointLatLng(reader.ReadDouble(),
                                      reader.ReadDouble());
        }
        #endregion

        /// <summary>
        /// PointD holds longitude in X and latitude in Y, so this swaps them back into
        /// PointLatLng's (lat, lng) order; the ToPointD overloads do the reverse.
        /// </summary>
        public static PointLatLng ToLatLng(this Geometry.PointD pt) 
                                            => new PointLatLng(pt.Y, pt.X);

        public static Geometry.PointD ToPointD(
            this SizeLatLng sizeLatLng)
                => new DALSARIO.Geometry.PointD(sizeLatLng.WidthLng, sizeLatLng.HeightLat);

        public static Geometry.PointD ToPointD(
            this PointLatLng latLng)
                => new Geometry.PointD(latLng.Lng, latLng.Lat);

        public static SizeLatLng Divide(this SizeLatLng sizeLatLngObj, int nDivision)
                => new SizeLatLng(sizeLatLngObj.HeightLat / nDivision,
                                          sizeLatLngObj.WidthLng / nDivision);

        public static SizeLatLng Multiply(this SizeLatLng sizeLatLngObj, double multiplier)
                => new SizeLatLng(sizeLatLngObj.HeightLat * multiplier, sizeLatLngObj.WidthLng * multiplier);

        /// <summary>
        /// Bottom latitude with left longitude; paired with LocationRightBottom, it gives the two
        /// ends of the rectangle's bottom edge.
        /// </summary>
        public static PointLatLng LocationBottomLeft(this RectLatLng rectLatlng)
                => new PointLatLng(rectLatlng.Bottom, rectLatlng.Left);

        #region Distance Calculation
        /// <summary>
        /// Scales both degree spans by the same factor and takes the hypotenuse, with no cosine
        /// correction for longitude. Example: 0.0003 by 0.0004 gives 33.33 and 44.44, so the length
        /// is 55.56.
        /// </summary>
        public static double Length(this SizeLatLng sizeLatLngObj)
        {
            var lat = sizeLatLngObj.HeightLat;
            var lng = sizeLatLngObj.WidthLng;

            var scale = 111111.11111111111;

            var latTrueDistance = lat * scale;
            var lngTrueDistance = lng * scale;

            return System.Math.Sqrt((lngTrueDistance * lngTrueDistance) + (latTrueDistance * latTrueDistance));
        }

        /// <summary>
        /// Get X and Y coordis 
        /// </summary>
        public static System.Tuple<double, double> GetXYCoordinate(PointLatLng currGps, PointLatLng originGps)
        {
            // Returns (north offset, east offset) of currGps from originGps, latitude first.
            // Longitude differences shrink by the cosine of the mean latitude: at 60 degrees, a
            // 0.001 step in longitude gives 111.11 × 0.5 = 55.56, while the same step in latitude
            // gives 111.11.
            var lat = currGps.Lat - originGps.Lat;
            var lng = currGps.Lng - originGps.Lng;

            var averageLat = (currGps.Lat + originGps.Lat) / 2;

            var scale = 111111.11111111111;

            var latTrueDistance = lat * scale;
            var lngTrueDistance = lng * scale * System.Math.Cos(System.Math.PI / 180 * averageLat);

            return new System.Tuple<double, double>(latTrueDistance, lngTrueDistance);
        }

        public static double GetDistance(PointLatLng currGps, PointLatLng originGps)
        {
            // Straight-line length of the GetXYCoordinate offset, so unlike Length it includes the
            // cosine correction.
            var xyTuple = GetXYCoordinate(currGps, originGps);
            return System.Math.Sqrt((xyTuple.Item1 * xyTuple.Item1) + (xyTuple.Item2 * xyTuple.Item2));
        }
        #endregion


    }

    /// <summary>
    /// convert from Gps world to EW model
    /// </summary>
    public class GpsCatersianConversion
    {
        /// <summary>
        /// The two GPS directions taken from OriginGPS must not be parallel; otherwise the linear
        /// system in CreateMatrix has no unique solution.
        /// </summary>
        public PointLatLng OriginGPS { get; }
        public PointLatLng MajorAxisGPS { get; }
        public PointLatLng MinorAxisGPS { get; }
        public Geometry.PointD OriginEW { get; }
        public Geometry.PointD MajorAxisEW { get; }
        public Geometry.PointD MinorAxisEW { get; }

        public GpsCatersianConversion(
            PointLatLng originGPS, PointLatLng majorAxisGPS, PointLatLng minorAxisGPS,
            Geometry.PointD originEW, Geometry.PointD majorAxisEW,
            Geometry.PointD minorAxisEW)
        {
            OriginGPS = originGPS;
            MajorAxisGPS = majorAxisGPS;
            MinorAxisGPS = minorAxisGPS;
            OriginEW = originEW;
            MajorAxisEW = majorAxisEW;
            MinorAxisEW = minorAxisEW;
        }

        /// <summary>
        /// Coefficients of the affine map x' = a·x + b·y + c and y' = k·x + m·y + n, where x is
        /// longitude and y is latitude.
        /// </summary>
        class EqConstant
        {
            public double a { get; set; }
            public double b { get; set; }
            public double c { get; set; }

            public double k { get; set; }
            public double m { get; set; }
            public double n { get; set; }


            public Geometry.PointD Solve(Geometry.PointD pt)
            {
                var x = (a * pt.X) + (b * pt.Y) + c;
                var y = (k * pt.X) + (m * pt.Y) + n;

                return new DALSARIO.Geometry.PointD(x, y);
            }
        }

        /// <summary>
        /// Fits the linear part to the axis directions: the two GPS direction vectors form the
        /// system matrix, and solving it against the X, then the Y, components of the two model
        /// direction vectors gives (a, b) and (k, m).
        /// </summary>
        private EqConstant CreateMatrix()
        {
            var originGPS = OriginGPS.ToPointD();
            var majorPointGPS = MajorAxisGPS.ToPointD();
            var minorPointGPS = MinorAxisGPS.ToPointD(); ;

            var majorDirGPS = majorPointGPS - originGPS;
            var minorDirGPS = minorPointGPS - originGPS;

            var matrixLeft = new Geometry.Matrix2D(
                majorDirGPS.X, majorDirGPS.Y,
                minorDirGPS.X, minorDirGPS.Y);

            //EW
            var majorDirEW = MajorAxisEW - OriginEW;
            var minorDirEW = MinorAxisEW - OriginEW;

            var solvedMatrixTop = matrixLeft.Solve(majorDirEW.X, minorDirEW.X);

            // The offset makes the origin GPS point land exactly on OriginEW: c = OriginEW.X −
            // a·lng0 − b·lat0, and n is found the same way for Y.
            var solvedMatrixTopC = OriginEW.X - solvedMatrixTop[0] * originGPS.X - solvedMatrixTop[1] * originGPS.Y;

            var solvedMatrixBottom = matrixLeft.Solve(majorDirEW.Y, minorDirEW.Y);
            var solvedMatrixBottomC = OriginEW.Y - solvedMatrixBottom[0] * originGPS.X - solvedMatrixBottom[1] * originGPS.Y;


            return new EqConstant
            {
                a = solvedMatrixTop[0],
                b = solvedMatrixTop[1],
                c = solvedMatrixTopC,

                k = solvedMatrixBottom[0],
                m = solvedMatrixBottom[1],
                n = solvedMatrixBottomC,
            };
        }

        public Geometry.PointD Solve(PointLatLng latlng)
        {
            // The coefficients are rebuilt on every call, so converting many points repeats the
            // solve once per point.
            var cMatrix = CreateMatrix();
            return cMatrix.Solve(latlng.ToPointD());
        }
    }
}
