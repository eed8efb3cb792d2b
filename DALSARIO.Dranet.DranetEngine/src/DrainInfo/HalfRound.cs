/*
 * Models an open drain whose invert is a half circle of diameter W2, with a rectangular part of
 * width W1 above it, sized by the end-node depth. The full-section area and perimeter come from
 * closed formulas. FlowFunction instead uses FlowAreaMM2 and WettedPerimeterMM, which switch from
 * a circular segment to a semicircle plus the rectangle once the depth passes the radius.
 * Dimensions are in millimetres and results are converted to metres. Serialize writes format 2,
 * while Deserialize reads formats 1 to 3.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using DALSARIO.Parameters.DraNet.Drain;
using DALSARIO.Utilities;

namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    [Description("HR")]
    public class HalfRound : Drain, IOpenEndDrain
    {
        private readonly HalfRoundDrain _config;

        public int VerCurr => 2;

        public HalfRound()
            : this(new SumpInfo(), new SumpInfo(), new HalfRoundDrain(), new RainfallInfo(), String.Empty)
        {
        }

        public HalfRound(SumpInfo firstNode, SumpInfo secondNode, HalfRoundDrain config, RainfallInfo rainfall, string partFamily)
            : base(firstNode, secondNode, config, rainfall, partFamily)
        {
            _config = config;
        }

        internal override Dictionary<string, double> PropValues
        {
            get
            {
                var props = base.PropValues;
                props.Add("H1", H1);
                props.Add("H2", H2);
                props.Add("W1", W1);
                props.Add("W2", W2);
                return props;
            }
        }

        /// <summary>
        /// The half circle's radius, which is the depth taken up by the round invert.
        /// </summary>
        public double H2 => W2 / 2.0;
        public double n1 { get; set; }
        public double n2 { get; set; }

        private double _w2;
        public double W2
        {
            get => _w2;
            set
            {
                _w2 = value;
                RaisePropertyChanged(nameof(W2));
            }
        }

        /// <summary>
        /// Height of the rectangular part: EndNodeDepth 600 with W2 300 gives H1 = 600 − 150 = 450.
        /// </summary>
        public double H1 => EndNodeDepth - H2;

        public double W1 { get; set; }
        public double H1Ratio { get; set; }

        public override double HeightDimension => EndNodeDepth;
        public override double Width => W1;

        /// <summary>
        /// Delegates to OpenDrainHelper with this drain and the iteration setting from the config.
        /// </summary>
        public override double MinHDueToConstraint(double gradient, double targetV)
        {
            return new OpenDrainHelper<HalfRound>(this).MinHDueToConstraint(gradient, targetV, _config.Iteration);
        }

        /// <summary>
        /// The drain must at least hold the half circle plus the freeboard.
        /// </summary>
        public override double MinH => FreeBoard + H2;

        public override double FlowAreaM2
        {
            get
            {
                // Rectangle below the freeboard plus the semicircle π r² / 2 with r = W2 / 2; the
                // example above with W1 400 and FreeBoard 100 gives (350 × 400 + 35343) / 1E6 ≈
                // 0.175 m².
                var area = ((H1 - FreeBoard) * W1 + Math.PI / 2 * W2 * W2 / 4) / 1E6;
                return area;
            }
        }

        /// <summary>
        /// Height is measured in millimetres from the invert; up to the radius the water fills a
        /// circular segment, and above it the full semicircle plus a W1-wide rectangle.
        /// </summary>
        private double FlowAreaMM2(double height)
        {
            var radius = W2 / 2;
            if (height <= radius)
            {
                // Half round component flow
                var part1 = 2 * Math.Acos((radius - height) / radius);
                var part2 = part1 - Math.Sin(part1);
                var area1 = part2 * Math.Pow(radius, 2) / 2;
                return (area1);
            }

            var part3 = (Math.PI * Math.Pow(radius, 2) / 2);
            // Square part component

            return part3 + W1 * (height - radius);
        }

        /// <summary>
        /// d1 arrives in metres and is converted to millimetres for the helpers; results come back
        /// as metres and square metres, and zero depth gives zero flow.
        /// </summary>
        protected internal override Func<double, double> FlowFunction => d1 => d1 == 0
            ? 0
            : ComputeFlow(() => WettedPerimeterMM(d1 * 1000) / 1000, () => FlowAreaMM2(d1 * 1000) / 1E6);

        /// <summary>
        /// Left empty, so this shape computes no wall extension.
        /// </summary>
        protected override void DrainWallExtension()
        {
        }

        /// <summary>
        /// Sums the walls below the freeboard, the two ledges W1 − W2 and the arc π W2 / 2, which
        /// matches WettedPerimeterMM at height EndNodeDepth − FreeBoard.
        /// </summary>
        public override double WettedPerimeterM =>
            (2 * (H1 - FreeBoard) + (W1 - W2) + Math.PI * W2 / 2) / 1000.0;

        private double WettedPerimeterMM(double height)
        {
            // Wetted perimeter
            var radius = W2 / 2;
            var p2 = 0.0;
            if (height <= radius)
            {
                // Half round component flow
                p2 = 2 * Math.Acos((radius - height) / radius) * radius;
            }
            else
            {
                // Square part component
                var p1 = 2 * (height - W2 / 2);
                p2 = p1 + W1 - W2 + Math.PI * radius;
            }

            return p2;
        }

        public override bool IsDimensionOK()
        {
            // A W1 narrower than W2 would leave a negative ledge and is rejected.
            return W1 >= W2 && FlowAreaM2 > 0;
        }

        public override string DimensionNotOKMessage()
        {
            // Does not call IsDimensionOK first. It picks the width text, then the freeboard text
            // when the end-node depth is at most the freeboard, and otherwise the no-area text.
            return W1 < W2 ? "Drain " + Mark + " has illogical width\nW1 must always be bigger than W2. But in this case, W1=" + (W1).ToString() + "mm and W2=" + (W2).ToString() + "mm\n\n" : (HeightDimension <= FreeBoard ? "Depth of drain " + Mark + " is smaller than its freeboard." : "Drain " + Mark + " has no area through which water may flow. ");
        }

        private void Serialize1(BinaryWriter writer)
        {
            base.Serialize(writer);
            writer.Write(n1);
            writer.Write(n2);
            writer.Write(W2);
            writer.Write(H1);
            writer.Write(W1);
        }

        /// <summary>
        /// H1 is written here, but Deserialize reads and discards it because it derives from the
        /// end-node depth.
        /// </summary>
        private void Serialize2(BinaryWriter writer)
        {
            base.Serialize(writer);
            writer.Write(n1);
            writer.Write(n2);
            writer.Write(W2);
            writer.Write(H1);
            writer.Write(W1);
            writer.Write(H1Ratio);
        }

        private void Serialize3(BinaryWriter writer)
        {
            base.Serialize(writer);
            writer.Write(n1);
            writer.Write(n2);
            writer.Write(W2);
            writer.Write(W1);
            writer.Write(H1Ratio);
        }

        public override void Serialize(BinaryWriter writer)
        {
            // VerCurr is 2, so only the format-2 branch runs when writing.
            writer.Write(VerCurr);
            switch (VerCurr)
            {
                case 1:
                    Serialize1(writer);
                    break;

                case 2:
                    Serialize2(writer);
                    break;

                case 3:
                    Serialize3(writer);
                    break;

                default:
                    throw new SerializeVersionNotFound(VerCurr);
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            base.Deserialize(reader);
            n1 = reader.ReadDouble();
            n2 = reader.ReadDouble();
            W2 = reader.ReadDouble();
            // Skips the stored H1.
            reader.ReadDouble();
            W1 = reader.ReadDouble();
        }

        private void Deserialize2(BinaryReader reader)
        {
            base.Deserialize(reader);
            n1 = reader.ReadDouble();
            n2 = reader.ReadDouble();
            W2 = reader.ReadDouble();
            reader.ReadDouble();
            W1 = reader.ReadDouble();
            H1Ratio = reader.ReadDouble();
        }

        /// <summary>
        /// Format 3 has no H1 field, so its field order differs from formats 1 and 2.
        /// </summary>
        private void Deserialize3(BinaryReader reader)
        {
            base.Deserialize(reader);
            n1 = reader.ReadDouble();
            n2 = reader.ReadDouble();
            W2 = reader.ReadDouble();
            W1 = reader.ReadDouble();
            H1Ratio = reader.ReadDouble();
        }

        public override void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;

                case 2:
                    Deserialize2(reader);
                    break;

                case 3:
                    Deserialize3(reader);
                    break;

                default:
                    throw new SerializeVersionNotFound(version);
            }
        }
    }
}
