/*
 * Records how a drawing's model space lines up with the globe: an origin pair and two axis pairs,
 * each tying a GPS point to model data, plus a map view rectangle and an image name. GetCatersian
 * and GetCatersian2 both pass these pairs to GpsCatersianConversion. The first uses the stored
 * model axis points; the second rebuilds them from local ground offsets. Rotation and IsFlipped
 * derive orientation from the same pairs. SurveyPointGridSystem collects user input as mapping
 * objects and Convert turns it into a GpsReference.
 */
using DALSARIO.Library.Serialization;
using GMap.NET;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Serialization;

namespace DALSARIO.EW3D.Data.GMaps
{
    public class GpsReference : IMESSerializable
    {
        public GpsCoordinateRef Origin { get; set; }
        public GpsDirectionRef MajorAxis { get; set; }
        /// <summary>
        /// The line runs from the origin offset by EWAxisPoint back to the origin's data
        /// coordinate; EWMinorAxis does the same for the minor axis.
        /// </summary>
        public DALSARIO.Geometry.LineD EWMajorAxis => new DALSARIO.Geometry.LineD(MajorAxis.EWAxisPoint+ Origin.DataCoordinate, Origin.DataCoordinate);

        public DALSARIO.Geometry.LineD EWMinorAxis => new DALSARIO.Geometry.LineD(MinorAxis.EWAxisPoint + Origin.DataCoordinate, Origin.DataCoordinate);

        public GpsDirectionRef MinorAxis { get; set; }
        public RectLatLng ViewArea { get; set; }

        public string ImageName { get; set; }

        public GpsReference()
        {
            Origin = new GpsCoordinateRef();
            MajorAxis = new GpsDirectionRef();
            MinorAxis = new GpsDirectionRef();
        }

        public double Rotation
        {
            get
            {
                // Angle in radians of the view area's bottom edge after both ends are mapped
                // through GetCatersian. Example: if bottom-right lands at (0, 5) relative to
                // bottom-left, Atan2(5, 0) gives π/2.
                var origin = GetCatersian(ViewArea.LocationBottomLeft());
                var posPt = GetCatersian(ViewArea.LocationRightBottom) - origin;

                return System.Math.Atan2(posPt.Y, posPt.X);
            }
        }

        public bool IsFlipped
        {
            get
            {
                // True when the GPS axes and the model axes turn in opposite senses. The Z of each
                // cross product gives the turn from the major to the minor axis, and a negative
                // product means one turn is clockwise and the other counter-clockwise. Parallel or
                // zero-length axes give a zero product and so false.
                var originGPS = Origin.GpsCoordinate.ToPointD();
                var majorPointGPS = MajorAxis.GpsDirection.ToPointD();
                var minorPointGPS = MinorAxis.GpsDirection.ToPointD();

                var majorDirGPS = majorPointGPS - originGPS;
                var minorDirGPS = minorPointGPS - originGPS;

                var gpsRotation = DALSARIO.Geometry.Point3D.Cross(majorDirGPS, minorDirGPS);

                //EW
                var majorDirEW = MajorAxis.EWDirection;
                var minorDirEW = MinorAxis.EWDirection; ;
                var xyRotation = DALSARIO.Geometry.Point3D.Cross(majorDirEW, minorDirEW);

                return (gpsRotation.Z * xyRotation.Z) < 0;
            }
        }

        public DALSARIO.Geometry.PointD GetCatersian(PointLatLng latLng)
        {
            var conversion = new GpsCatersianConversion(Origin.GpsCoordinate,
                MajorAxis.GpsDirection,
                MinorAxis.GpsDirection,
                Origin.DataCoordinate,
                MajorAxis.EWAxisPoint, MinorAxis.EWAxisPoint);

            return conversion.Solve(latLng);
        }

        DALSARIO.Geometry.PointD MajorGpsDirectionUniversal
        {
            get
            {

                // Builds a model axis point from ground geometry: the (east, north) offset from
                // GetXYCoordinate is normalised for direction, scaled by the uncorrected degree
                // Length, and offset by the origin's data coordinate; MinorGpsDirectionUniversal
                // repeats this for the minor axis.
                var xy = StructLatLngExtension.
                    GetXYCoordinate(MajorAxis.GpsDirection, Origin.GpsCoordinate);
                var normalizedXYPt = new PointD(xy.Item2, xy.Item1).Normalized();

                var distance = (MajorAxis.GpsDirection - Origin.GpsCoordinate).Length();

                return (normalizedXYPt * distance) + Origin.DataCoordinate;
            }
        }

        DALSARIO.Geometry.PointD MinorGpsDirectionUniversal
        {
            get
            {
                var xy = StructLatLngExtension.
                    GetXYCoordinate(MinorAxis.GpsDirection, Origin.GpsCoordinate);
                var normalizedXYPt = new PointD(xy.Item2, xy.Item1).Normalized();

                var distance = (MinorAxis.GpsDirection - Origin.GpsCoordinate).Length();

                return (normalizedXYPt * distance) + Origin.DataCoordinate;
            }
        }

        public DALSARIO.Geometry.PointD GetCatersian2(PointLatLng latLng)
        {
            // Unlike GetCatersian, this takes the model axis points from the GPS positions
            // themselves, so the stored EWAxisPoint values play no part; GEarthImageData uses this
            // variant.
            var conversion = new GpsCatersianConversion(Origin.GpsCoordinate,
                MajorAxis.GpsDirection,
                MinorAxis.GpsDirection,
                Origin.DataCoordinate,
                MajorGpsDirectionUniversal, MinorGpsDirectionUniversal);

            return conversion.Solve(latLng);
        }
        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            // Field order must match Deserialize; the RectLatLng goes through the versioned
            // extension writer.
            writer.Write(Origin);
            writer.Write(MajorAxis);
            writer.Write(MinorAxis);
            writer.Write(ViewArea);
            writer.Write(ImageName);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Origin = reader.ReadObject<GpsCoordinateRef>();
            MajorAxis = reader.ReadObject<GpsDirectionRef>();
            MinorAxis = reader.ReadObject<GpsDirectionRef>();
            ViewArea = reader.ReadRectLatLng();
            ImageName = reader.ReadString();
        }
    }

    public class GpsDirectionRef : IMESSerializable
    {
        public PointLatLng GpsDirection { get; set; }
        public DALSARIO.Geometry.PointD EWAxisPoint { get; set; }
        public DALSARIO.Geometry.PointD EWDirection { get; set; } //Normalized 
        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            // Writes the model point before the GPS point, and Deserialize reads them in that same
            // order; GpsCoordinateRef follows the same pattern.
            writer.Write(EWAxisPoint);
            writer.Write(GpsDirection);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            EWAxisPoint = reader.Read<DALSARIO.Geometry.PointD>();
            GpsDirection = reader.ReadPointLatLng();
        }
    }

    public class GpsCoordinateRef : IMESSerializable
    {
        public PointLatLng GpsCoordinate { get; set; }
        public DALSARIO.Geometry.PointD DataCoordinate { get; set; }

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(DataCoordinate);
            writer.Write(GpsCoordinate);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            DataCoordinate = reader.Read<DALSARIO.Geometry.PointD>();
            GpsCoordinate = reader.ReadPointLatLng();
        }
    }

    public class SurveyPointGridSystem
    {
        public string Name { get; set; }
        public DALSARIO.Geometry.PointD SpDistance { get; set; }
        public CoordMapping Origin { get; set; }

        public CoordMapping2 MajorAxisPt { get; set; }

        public CoordMapping2 MinorAxisPt { get; set; }

        public DALSARIO.Geometry.PointD MajorEWPt
        {
            get
            {
                // The unit direction is scaled by the degree-length distance from the origin, then
                // shifted by the origin's normal coordinate. Example: direction (1, 0), origin
                // 0.001 degrees south, origin coordinate (100, 200) gives (211.11, 200).
                var distance = (MajorAxisPt.LatLng - Origin.LatLng).Length();

                return (MajorAxisPt.DirectionNormalCoord * distance) + Origin.NormalCoord;
            }
        }

        public DALSARIO.Geometry.PointD MinorEWPt
        {
            get
            {
                var distance = (MinorAxisPt.LatLng - Origin.LatLng).Length();

                return (MinorAxisPt.DirectionNormalCoord * distance) + Origin.NormalCoord;
            }
        }

        public GpsReference Convert()
        {
            // ViewArea and ImageName are left at their defaults on the returned reference.
            return new GpsReference
            {
                Origin = new GpsCoordinateRef
                {
                    DataCoordinate = Origin.NormalCoord,
                    GpsCoordinate = Origin.LatLng
                },
                MajorAxis = new GpsDirectionRef
                {
                    EWDirection = MajorAxisPt.DirectionNormalCoord,
                    EWAxisPoint = MajorEWPt,
                    GpsDirection = MajorAxisPt.LatLng,
                },
                MinorAxis = new GpsDirectionRef
                {
                    EWDirection = MinorAxisPt.DirectionNormalCoord,
                    EWAxisPoint = MinorEWPt,
                    GpsDirection = MinorAxisPt.LatLng,
                }
            };
        }

        string GenerateUniqueName(System.Collections.Generic.List<string> existingList, string seedName, int seedIndex)
        {
            // Tries seedName_seedIndex and recurses with the next index until the name is absent.
            // With GEarth_0 and GEarth_1 taken, it returns GEarth_2; List.Contains compares
            // case-sensitively.
            var name = $"{seedName}_{seedIndex}";

            if (!existingList.Contains(name))
                return name;

            return GenerateUniqueName(existingList, seedName, ++seedIndex);
        }

        public SurveyPointGridSystem(System.Collections.Generic.List<string> existingSpList)
        {
            Name = GenerateUniqueName(existingSpList, "GEarth", 0);
            SpDistance = new PointD(1000, 1000);
            Origin = new CoordMapping();
            MajorAxisPt = new CoordMapping2();
            MinorAxisPt = new CoordMapping2();
        }
    }

    public class CoordMappBase
    {
        public PointLatLng LatLng { get; set; }
    }

    public class CoordMapping2 : CoordMappBase
    {
        public DALSARIO.Geometry.PointD DirectionNormalCoord { get; set; }
    }

    public class CoordMapping : CoordMappBase
    {
        public DALSARIO.Geometry.PointD NormalCoord { get; set; }

    }
}
