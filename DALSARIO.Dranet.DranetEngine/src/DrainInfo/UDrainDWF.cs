/*
 * U drain whose invert is a shallow circular segment of chord c and rise e, so the rectangular
 * height H and the wall height sit above that segment. R and theta derive the circle from c and e.
 * FlowAreaM2 and WettedPerimeterM give the section filled to freeboard, while FlowFunction
 * evaluates area and perimeter at any depth. The stream is a version tag of 1, then the UDrain
 * stream, then c and e.
 */
using System;
using System.ComponentModel;
using System.IO;
using DALSARIO.Parameters.DraNet.Drain;

namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    [Description("UDrainWeatherFlow")]
    public class UDrainDWF : UDrain
    {
        double _e;
        public UDrainDWF()
            : this(new SumpInfo(), new SumpInfo(), new Parameters.DraNet.Drain.UDrainDWF(), new RainfallInfo(), string.Empty)
        {
        }
        public UDrainDWF(SumpInfo firstNode, SumpInfo secondNode, Parameters.DraNet.Drain.UDrainDWF config,
            RainfallInfo rainfallInfo, string partFamily)
            : base(firstNode, secondNode, config, rainfallInfo, partFamily)
        {
        }

        /// <summary>
        /// Vertical Displacement
        /// </summary>
        public double e
        {
            get { return _e; }
            set
            {
                _e = value;
                RaisePropertyChanged("e");
            }
        }

        /// <summary>
        /// horizontal length
        /// </summary>
        public double c { get; set; }

        protected override void DrainWallExtension()
        {
            // The wall starts above both the box height and the rise of the invert.
            WallHeight = EndNodeDepth - (H + e);
        }

        public override double HeightDimension => base.HeightDimension + e;

        public override double EffectiveHeight => base.EffectiveHeight + e;

        public override void Deserialize(BinaryReader reader)
        {
            int VerCurr = reader.ReadInt32();

            if (VerCurr == 1)
            {
                Deserialize1(reader);
                return;
            }
            throw new Exception(String.Format("{0} not found", VerCurr));
        }

        void Deserialize1(BinaryReader reader)
        {
            base.Deserialize(reader);
            c = reader.ReadDouble();
            e = reader.ReadDouble();
        }
        public override void Serialize(BinaryWriter writer)
        {
            int VerCurr = 1;
            writer.Write(VerCurr);

            if (VerCurr == 1)
            {
                Serialize1(writer);
                return;
            }
            throw new Exception(String.Format("{0} not found", VerCurr));
        }
        void Serialize1(BinaryWriter writer)
        {
            base.Serialize(writer);
            writer.Write(c);
            writer.Write(e);
        }

        /// <summary>
        /// Radius of the circle through the chord ends and the segment apex; for example, c=200 and
        /// e=50 give R = (2500+10000)/100 = 125. An e of zero divides by zero.
        /// </summary>
        public double R => (e * e + c * c / 4.0) / (2.0 * e);
        /// <summary>
        /// Half of the central angle; with the example numbers this is asin(200/250) ≈ 0.927.
        /// </summary>
        public double theta => System.Math.Asin(c / (2.0 * R));
        #region cache
        /// <summary>
        /// Sector area minus the triangle under the chord; with the example numbers, about 14489 −
        /// 7500 ≈ 6989 mm².
        /// </summary>
        double CircleSegmentArea => 0.5 * R * R * (2 * theta) - 0.5 * c * (R - e);

        public override double MinH => H + e;
        public override double HOuter => H + e + tb;

        /// <summary>
        /// Rectangular fill to freeboard, minus td² for the chamfered corners, plus the invert
        /// segment, converted from mm² to m².
        /// </summary>
        public override double FlowAreaM2 => ((!double.IsNaN(WallHeight) && IncludeWallHeightInArea) ? 
            (((H + WallHeight - FreeBoard) * W - td * td + CircleSegmentArea))
            : (((H - FreeBoard) * W - td * td + CircleSegmentArea))) / 1e+6;

        protected internal override Func<double, double> FlowFunction => (d1) =>
        d1 == 0.0 ? 0.0 : ComputeFlow(() => WettedPerimeterMM(d1 * 1000.0) / 1000.0, () => FlowAreaMM2(d1 * 1000.0) / 1e+6);

        /// <summary>
        /// Takes a height in mm from the bottom of the segment. Below e it gives a partial circular
        /// segment; above e it gives the full segment plus a rectangle of width W. At height e the
        /// first formula yields the same 6989 mm² as CircleSegmentArea in the example.
        /// </summary>
        double FlowAreaMM2(double height)
        {
            if (height <= e)
            {
                var q1 = 2 * System.Math.Acos((R - height) / R);
                return (q1 - System.Math.Sin(q1)) * Math.Pow(R, 2) / 2.0;
            }
            else
            {
                var q3 = 2 * System.Math.Acos((R - e) / R);
                var base_area = (q3 - System.Math.Sin(q3)) * Math.Pow(R, 2) / 2.0;

                var sq = (height - e) * W;

                return base_area + sq;
            }
        }
        double WettedPerimeterMM(double height)
        {
            if (height <= e)
            {
                return 2 * System.Math.Acos((R - height) / R) * R;
            }
            else
            {
                var q13 = 2 * System.Math.Acos((R - e) / R) * R;
                // Two walls above the segment plus the flat ledges W−c on either side of the
                // chord.
                var ss = 2 * (height - e) + (W - c);
                return q13 + ss;
            }
        }
        /// <summary>
        /// The walls are shortened by the chamfers, the base is reduced by 2td, and the chamfer
        /// slopes are added. The chord c is then swapped for the arc length 2θR.
        /// </summary>
        public override double WettedPerimeterM => ((!double.IsNaN(WallHeight) && IncludeWallHeightInArea) ? 
            (2 * (H + WallHeight - FreeBoard - td) + (W - 2 * td) + 2 * Math.Sqrt(2) * td - c + R * (2 * theta)) :
            (2 * (H - FreeBoard - td) + (W - 2* td) + 2 * Math.Sqrt(2) * td - c + R * (2 * theta))) / 1000;
            #endregion
    }
}
