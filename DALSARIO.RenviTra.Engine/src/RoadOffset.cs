/*
 * Models one road offset whose value runs from OffsetStart to OffsetEnd across the chainage range
 * ChainageStart to ChainageEnd, either linearly or along a cubic smooth step, and holds at the end
 * values outside that range. The two offsets live in the base class's property store under the
 * StartOffset and EndOffset keys, and the chainages map onto the base StartChainage and
 * EndChainage. FullOffset adds the local offsets of every offset reached through the Ref chain.
 * SetRoadLength keeps an offset that reaches the road's end stretched to a new length. Serialize
 * writes format 4, and Deserialize reads formats 3 and 4 itself and passes other versions to the
 * base.
 */
namespace DALSARIO.RenviTra.Engine
{
    using System;
    using System.Linq;

    public class RoadOffset : RoadOffsetBase, IRoadOffset2, IRoadOffset
    {
        /// <summary>
        /// Keys for the base property store; OffsetStart and OffsetEnd read and write through the
        /// first two.
        /// </summary>
        public static readonly string StartOffsetProp = "StartOffset";
        public static readonly string EndOffsetProp = "EndOffset";
        public static readonly string OffsetTypeProp = "OffsetType";
        public static readonly string UseCubicReverseCurveProp = "UseCubicReverseCurve";

        /// <summary>
        /// Only carried through the serialized stream in formats 3 and 4; the Ratio property
        /// computes its own value.
        /// </summary>
        private double ratio = 0.0;

        public RoadOffset()
            : base()
        {
            // A new offset starts flat at 0 over a zero-length chainage range.
            ensurePropertiesInitialized();
        }

        public RoadOffset(string id)
            : base(id)
        {
            ensurePropertiesInitialized();
        }

        /// <summary>
        /// RoadLength also starts at 0, so ChainageEnd equals it and the first SetRoadLength call
        /// moves ChainageEnd along with it.
        /// </summary>
        private void ensurePropertiesInitialized()
        {
            OffsetStart = 0;
            OffsetEnd = 0;
            ChainageStart = 0;
            ChainageEnd = 0;
        }

        public bool IsTapered
        {
            get
            {
                // Exact double comparison: offsets of 2 and 2.0000001 count as tapered.
                return OffsetStart != OffsetEnd;
            }
        }

        public bool IsPartial
        {
            get
            {
                // With RoadLength 100, chainages 0 to 100 are not partial, while 10 to 100 or 0 to
                // 90 are.
                return ChainageStart != 0 || ChainageEnd != RoadLength;
            }
        }

        public bool UseCubicReverseCurve
        {
            get
            {
                return OffsetType == CurveOffsetType.CubicReverseCurve;

            }
            set
            {
                // Setting false forces Linear, which replaces any other curve type already set.
                if (value)
                {
                    OffsetType = CurveOffsetType.CubicReverseCurve;
                }
                else
                {
                    OffsetType = CurveOffsetType.Linear;
                }
            }
        }

        public CurveOffsetType OffsetType
        {
            get;
            set;
        }

        public override double Offset
        {
            get
            {
                // An OffsetStart of exactly 0 falls back to OffsetEnd, so an offset tapering from
                // 0 to 3 reports 3. The setter writes only OffsetStart.
                if (OffsetStart != 0)
                    return OffsetStart;
                return OffsetEnd;
            }
            set
            {
                OffsetStart = value;
            }
        }

        public double RoadLength
        {
            get;
            private set;
        }

        public void SetRoadLength(double len)
        {
            // The check runs before RoadLength changes. An offset ending at the old road end, such
            // as 100 on a road of 100, follows the road to the new length, while one ending at 80
            // keeps its end.
            if (ChainageEnd == RoadLength)
            {
                ChainageEnd = len;
            }
            RoadLength = len;
        }

        public double OffsetStart
        {
            get
            {
                return GetProperty(StartOffsetProp);
            }
            set
            {
                SetProperty(StartOffsetProp, value);
            }
        }

        public double OffsetEnd
        {
            get
            {
                return GetProperty(EndOffsetProp);
            }
            set
            {
                SetProperty(EndOffsetProp, value);
            }
        }

        public double ChainageStart
        {
            get
            {
                return this.StartChainage;
            }
            set
            {
                StartChainage = value;
            }
        }

        public double ChainageEnd
        {
            get
            {
                return this.EndChainage;
            }
            set
            {
                EndChainage = value;
            }
        }

        public double Ratio
        {
            get
            {
                // Gives chainage distance per unit of offset change: chainages 0 to 100 with
                // offsets 2 to 4 give 100 / 2 = 50. A non-tapered offset returns 0, which also
                // avoids dividing by a zero offset difference.
                if (IsTapered)
                {
                    var offsetDiff = Math.Abs(OffsetEnd - OffsetStart);
                    var chainageDiff = ChainageEnd - ChainageStart;
                    return chainageDiff / offsetDiff;
                }
                return 0.0;
            }

        }

        public double FullOffset(double chainage)
        {
            // Starts from this offset's own value, then adds each linked offset's LocalOffset at
            // the same chainage until a Ref is null.
            var off = LocalOffset(chainage);
            if (Ref == null)
                return off;

            var iref = Ref;
            while (iref != null)
            {
                off += iref.LocalOffset(chainage);
                iref = iref.Ref;
            }
            return off;
        }

        public override double LocalOffset(double chainage)
        {
            // An offset that is neither tapered nor partial is constant, so it skips straight to
            // OffsetStart.
            if (IsTapered || IsPartial)
            {
                if (chainage < ChainageStart)
                {
                    return OffsetStart;
                }
                
                if (chainage > ChainageEnd)
                {
                    return OffsetEnd;
                }
                // If ChainageStart is not before ChainageEnd, there is no range to blend over, and
                // the code falls through to OffsetStart.
                if (ChainageStart < ChainageEnd)
                {

                    if (UseCubicReverseCurve)
                    {
                        // The curve is added to OffsetStart. For chainages 0 to 100 and offsets 2
                        // to 4 at chainage 25, the curve gives 2 × 625 / 10000 × 2.5 = 0.3125, so
                        // the result is 2.3125. At chainage 50 the result is 3.
                        return OffsetStart + CalcCubicReverseCurve(chainage - ChainageStart, ChainageEnd - ChainageStart, OffsetEnd - OffsetStart);
                    }
                    return DALSARIO.Geometry.XMath.LinearInterpolate(ChainageStart, ChainageEnd, OffsetStart, OffsetEnd, chainage);

                }


            }
            return OffsetStart;
        }

        public override string GetTypeDescription()
        {
            return Type;

        }
        /// <summary>
        /// x/l = start chainage to end chainage as a proportion fraction e.g. halfway = 0.5
        /// l = length e.g. EndChainage - StartChainage
        /// y/h = smooth step function (x/l) ^2 * (3 - 2 * x / l)
        /// h = height e.g. EndWidth - StartWidth
        /// y = ordinate offset = height * (smooth step function)
        /// </summary>
        /// <param name="x">distance from start of offset</param>
        /// <param name="length">length</param>
        /// <param name="height">height</param>
        public static double CalcCubicReverseCurve(double x, double length, double height)
        {
            // Gives 0 at x = 0, half of height at x = length / 2 and all of height at x = length,
            // with zero slope at both ends.
            return height * x * x / (length * length) * (3 - 2 * x / length);
        }

        public override void Serialize(System.IO.BinaryWriter writer)
        {
            // Set before base.Serialize so the value is in place when the base runs. The three
            // values written next must stay in the order Deserialize3 and Deserialize4 read them.
            this.serializeVersion = 4;
            base.Serialize(writer);
            writer.Write(ratio);
            writer.Write(RoadLength);
            writer.Write((int)OffsetType);
        }

        protected override void Deserialize(System.IO.BinaryReader reader, int version)
        {
            // Formats 3 and 4 are read here; every other version is read by the base alone.
            switch (version)
            {
                case 3:
                    Deserialize3(reader);
                    break;
                case 4:
                    Deserialize4(reader);
                    break;
                default:
                    base.Deserialize(reader, version);
                    break;
            }
        }

        private void Deserialize3(System.IO.BinaryReader reader)
        {
            // The base part is read as version 2, then ratio and RoadLength follow in the order
            // Serialize writes them.
            base.Deserialize(reader, 2);
            ratio = reader.ReadDouble();
            RoadLength = reader.ReadDouble();
        }

        private void Deserialize4(System.IO.BinaryReader reader)
        {
            // Format 4 is format 3 followed by OffsetType as an Int32.
            Deserialize3(reader);
            OffsetType = (CurveOffsetType)reader.ReadInt32();
        }

    }
}
