/*
 * Models a parabolic vertical curve through three vertical points. It takes the entry and exit
 * grades in percent from their chainages and elevations, centres the curve on PVI2, and computes
 * elevations along the curve measured from its start (VPC). K and VCL are linked by VCL = K ×
 * |grade change|, and each property setter recomputes the other from the current grades, so the
 * PVIs must be assigned first. The curve can be sampled at a shared static interval and written to
 * a binary stream, which can read back five layouts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine.Standards;
using DALSARIO.Parameters.Road;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.RenviTra.Engine
{
    public class VertCurve : IVertCurve, INamedEntity, IDisposable, IMESCopy<VertCurve>, IMESSerialize
    {
        /// <summary>
        /// _K and _VCL are kept consistent by the K and VCL setters, but SetK_VCL and the
        /// Deserialize methods write them directly without recomputing either one.
        /// </summary>
        private double _K;
        private double _VCL;
        private bool disposed;

        /// <summary>
        /// Sets K and VCL together. Should be used instead of setting each individually, since
        /// setting one through its property recalculates the other.
        /// </summary>
        public void SetK_VCL(double k, double vcl)
        {
            // Both values are stored exactly as given, with no check that vcl equals k times the
            // grade change.
            _K = k;
            _VCL = vcl;
        }

        /// <summary>
        /// Calculates vcl using K and sets _VCL to the result
        /// </summary>
        public void UpdateVCL()
        {
            _VCL = CalcVCL(_K);
        }

        /// <summary>
        /// Calculates K using vcl and sets _K to the result
        /// </summary>
        public void UpdateK()
        {
            _K = CalcK(_VCL);
        }

        /// <summary>
        /// Only the standards are stored here, so PVI1–PVI3 stay null until they are assigned, and
        /// every member that reads grades or chainages throws until then.
        /// </summary>
        public VertCurve(IRoadStandards stds)
        {
            StandardsProvider = stds;
        }

        public IRoadStandards StandardsProvider { get; set; }

        public int DesignSpeed { get; set; }

        public DesignType DesignType { get; set; }

        public string Mark
        {
            get
            {
                // The mark always comes from PVI2, and the setter discards what it is given.
                return PVI2.Mark;
            }
            set
            { }
        }

        public int MinK
        {
            get
            {
                // The lookup is keyed on design type, design speed and crest or sag; any exception
                // gives 0, which also makes VerticalCurveMinLength 0.
                try
                {
                    return StandardsProvider.MinKProvider.LookupValue(DesignType, DesignSpeed, TypeOfCurve);
                }
                catch
                {
                    return 0;
                }
            }
        }

        public double K
        {
            get { return _K; }
            set
            {
                _K = value;
                // VCL is recomputed from the current PVI grades at the moment of assignment.
                _VCL = CalcVCL(_K);
            }
        }

        public double VCL
        {
            get
            {
                return _VCL;
            }
            set
            {
                _VCL = value;
                _K = CalcK(_VCL);
            }
        }

        public double VerticalCurveMinLength
        {
            get
            {
                return CalcVCL(MinK);
            }
        }

        public double VPC
        {
            get
            {
                // With PVI2 at chainage 500 and VCL 120, VPC is 440 and VPT is 560.
                return PVI2.Chainage - VCL / 2;
            }
        }

        public double VPT
        {
            get
            {
                return PVI2.Chainage + VCL / 2;
            }
        }

        public double MidOrdinate
        {
            get
            {
                // The grades are in percent, hence the 800; a grade change of 5 over VCL 120 gives
                // 5 × 120 / 800 = 0.75.
                return (Math.Abs(FinalGrade - InitialGrade)) * VCL / 800;
            }
        }

        public VerticalPoint PVI1 { get; set; }

        public VerticalPoint PVI2 { get; set; }

        public VerticalPoint PVI3 { get; set; }

        public double CalcVCL(double k)
        {
            // For grades of +2 and −3, A = 5, so K 20 gives VCL 100. In CalcK, equal grades divide
            // by zero and give Infinity or NaN instead of throwing.
            return Math.Round(k * Math.Abs(InitialGrade - FinalGrade), 3);
        }

        public double CalcK(double vcl)
        {
            return Math.Round(vcl / Math.Abs(InitialGrade - FinalGrade), 3);
        }

        public double InitialGrade
        {
            get
            {
                // The grade is rise over run times 100, so PVIs 100 apart with a 2 m rise give 2.
                return ((PVI2.Elevation - PVI1.Elevation) / (PVI2.Chainage - PVI1.Chainage)) * 100;
            }
        }

        public double FinalGrade
        {
            get
            {
                return ((PVI3.Elevation - PVI2.Elevation) / (PVI3.Chainage - PVI2.Chainage)) * 100;
            }
        }

        public RoadVertCurveType TypeOfCurve
        {
            get
            {
                // A falling grade makes a crest, a rising one a sag, and equal grades give NA,
                // which is also passed to the MinK lookup.
                if (InitialGrade > FinalGrade)
                {
                    return RoadVertCurveType.Crest;
                }
                else if (InitialGrade < FinalGrade)
                {
                    return RoadVertCurveType.Sag;
                }
                else
                {
                    return RoadVertCurveType.NA;
                }
            }
        }

        [Obsolete]
        public double Radius { get; set; }

        /// <summary>
        /// Gets a <see cref="LineD"/> representing the entry tangent of the vertical curve
        /// </summary>
        public LineD GetLineIn()
        {
            // This line starts at PVI2 and runs back to PVI1; GetElevationOnCurve uses its start
            // point as the PVI2 elevation.
            return new LineD(PVI2.ToPointD(), PVI1.ToPointD());
        }

        /// <summary>
        /// Gets a <see cref="LineD"/> representing the exit tangent of the vertical curve
        /// </summary>
        public LineD GetLineOut()
        {
            return new LineD(PVI2.ToPointD(), PVI3.ToPointD());
        }

        /// <summary>
        /// The interval at which a curve is approximated into multiple small line segments
        /// </summary>
        public static int CurveApproximationInterval
        {
            get { return _curveInterval; }
            // The interval is clamped to at least 1, so the sampling loop always moves forward.
            set { _curveInterval = Math.Max(1, value); }
        }

        public List<double> GetGeometryChainages(int rounding = 3)
        {
            var chainages = new List<double>();
            double length = VCL;
            //
            // The length can be infinite if some values are messed up. In this case
            // at least return the start point.
            //
            if (double.IsInfinity(length)) length = 0;
            // Distances run from 0 in interval steps up to, but not including, VCL. With VCL 25
            // and interval 10 this gives 0, 10 and 20, and 25 is appended after the loop.
            for( double chainage =0; chainage < length; chainage+=CurveApproximationInterval)
            {
                chainages.Add(Math.Round(chainage, rounding));
            }
            chainages.Add(Math.Round(VCL, rounding));
            return chainages;
        }

        public PointD[] GetGeometry()
        {
            var chainages = GetGeometryChainages();
            return GetGeometry(chainages);
        }

        public PointD[] GetGeometry(List<double> chainages)
        {
            // The chainages are distances from VPC, and the offset passed is 0.
            return chainages.Select(c => GetPoint(c, 0)).ToArray();
        }

        public double GetElevationOnCurve(double chainage)
        {
            var tIn = GetLineIn();
            var tanI = tIn.Gradient();
            // The PVC elevation is found by stepping back half of VCL from PVI2 along the entry
            // tangent slope.
            var PVC_Elev = tIn.StartPoint.Y - tanI * (VCL / 2);
            var a = FinalGrade - InitialGrade;
            var x = chainage - VPC;
            // The parabolic offset uses the grade change in percent, hence the 200. For a = 5, VCL
            // 100 and x 50: 5 × 2500 / 20000 = 0.625. A zero VCL gives an offset of 0 instead of
            // dividing by zero.
            var N = VCL == 0 ? 0 : (a * x * x) / (200 * VCL);
            var elevation = PVC_Elev + tanI * x + N;
            return elevation;
        }

        /// <summary>
        /// Gets a point on the vertical curve with specified chainage along the curve and offset to that chainage.
        /// </summary>
        public PointD GetPoint(double distance, double offset)
        {
            // The distance is converted to an absolute chainage by adding VPC; the offset argument
            // is not used.
            var result = new PointD(
                distance + VPC,
                GetElevationOnCurve(distance + VPC));

            return result;
        }

        public void Dispose()
        {
            // The flag makes repeated calls do nothing; the only resource released is the
            // standards reference.
            if (!disposed)
            {
                StandardsProvider = null;
                GC.SuppressFinalize(this);
                disposed = true;
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            // In layout 5 the fields come in this order: VCL, K, DesignSpeed, Radius, a
            // placeholder int 0, the three PVIs, then a flag and the DesignType fields.
            // Deserialize4/5 read them in the same order, so the two must change together.
            const int version = 5;
            writer.Write(version);

            writer.Write(_VCL);
            writer.Write(_K);
            writer.Write(DesignSpeed);
            writer.Write(Radius);
            writer.Write(0);

            PVI1.Serialize(writer);
            PVI2.Serialize(writer);
            PVI3.Serialize(writer);

            if (DesignType != null)
            {
                writer.Write(true);
                writer.Write((Int32)DesignType.Category);
                writer.Write(DesignType.DesignStandardID);
                writer.Write((Int32)DesignType.LocationType);
                // Deserialize5 uses this ID as an index into the terrain list for the location
                // type, so a round trip restores the same terrain only when the ID matches that
                // position.
                writer.Write((Int32)DesignType.TerrainType.ID);
                
            }
            else
            {
                writer.Write(false);   
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            // Any other version number leaves the reader just past the version int and changes
            // nothing.
            switch (version)
            {
                case 5:
                    Deserialize5(reader);
                    break;
                case 4:
                    Deserialize4(reader);
                    break;
                case 3:
                    Deserialize3(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
                case 1:
                    Deserialize1(reader);
                    break;
            }

        }

        private static int _curveInterval = 10;

        private void Deserialize1(BinaryReader reader)
        {
            // Layouts 1 and 2 start with a discarded int. Layout 1 has no K, layouts 2 and 3 store
            // K as an int, and none of layouts 1–3 sets _VCL.
            reader.ReadInt32();
            DesignSpeed = reader.ReadInt32();
            Radius = reader.ReadDouble();
            reader.ReadInt32();

            if (PVI1 == null) PVI1 = new VerticalPoint();
            PVI1.Deserialize(reader);

            if (PVI2 == null) PVI2 = new VerticalPoint();
            PVI2.Deserialize(reader);

            if (PVI3 == null) PVI3 = new VerticalPoint();
            PVI3.Deserialize(reader);
        }

        private void Deserialize2(BinaryReader reader)
        {
            reader.ReadInt32();
            _K = reader.ReadInt32();
            DesignSpeed = reader.ReadInt32();
            Radius = reader.ReadDouble();
            reader.ReadInt32();

            if (PVI1 == null) PVI1 = new VerticalPoint();
            PVI1.Deserialize(reader);

            if (PVI2 == null) PVI2 = new VerticalPoint();
            PVI2.Deserialize(reader);

            if (PVI3 == null) PVI3 = new VerticalPoint();
            PVI3.Deserialize(reader);
        }

        private void Deserialize3(BinaryReader reader)
        {
            _K = reader.ReadInt32();
            DesignSpeed = reader.ReadInt32();
            Radius = reader.ReadDouble();
            reader.ReadInt32();

            if (PVI1 == null) PVI1 = new VerticalPoint();
            PVI1.Deserialize(reader);

            if (PVI2 == null) PVI2 = new VerticalPoint();
            PVI2.Deserialize(reader);

            if (PVI3 == null) PVI3 = new VerticalPoint();
            PVI3.Deserialize(reader);
        }

        private void Deserialize4(BinaryReader reader)
        {
            _VCL = reader.ReadDouble();
            _K = reader.ReadDouble();
            DesignSpeed = reader.ReadInt32();
            Radius = reader.ReadDouble();
            reader.ReadInt32();

            if (PVI1 == null) PVI1 = new VerticalPoint();
            PVI1.Deserialize(reader);

            if (PVI2 == null) PVI2 = new VerticalPoint();
            PVI2.Deserialize(reader);

            if (PVI3 == null) PVI3 = new VerticalPoint();
            PVI3.Deserialize(reader);
        }

        private void Deserialize5(BinaryReader reader)
        {
            // Layout 5 is layout 4 followed by an optional DesignType. Rebuilding its terrain
            // needs StandardsProvider, which is set in the constructor.
            Deserialize4(reader);
            if (reader.ReadBoolean())
            {
                DesignType = new DesignType
                {
                    Category = (RoadCategory)reader.ReadInt32(),
                    DesignStandardID = reader.ReadString(),
                    LocationType = (TypeOfLocation)reader.ReadInt32()
                };

                DesignType.TerrainType = StandardsProvider.TerrainList.GetTerrains(DesignType.LocationType)[reader.ReadInt32()];
            }
        }

        #region IMESCopy members

        public void CopyTo(VertCurve target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(VertCurve source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }
}
