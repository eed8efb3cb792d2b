/*
 * Models an open trapezoidal drain of height H, top width W1 and bottom width W2, optionally
 * topped by a vertical wall up to the end-node depth. DrainWallExtension fills WallHeight.
 * FlowAreaM2 and WettedPerimeterM split the section through WallFreeboardHelper into a trapezoid
 * and a W1-wide wall part, leaving the wall out when IncludeWallHeightInArea is false.
 * FlowFunction repeats the split at a given depth with no wall. Serialize writes format 3, while
 * Deserialize reads formats 1 to 3.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using DALSARIO.Parameters.DraNet.Drain;
using DALSARIO.Utilities;

namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    [Description("TD")]
    public class Trapezoid : Drain
    {
        private double _h;

        public Trapezoid() : this(new SumpInfo(), new SumpInfo(), new TrapezoidDrain(), new RainfallInfo(), String.Empty)
        {
        }

        /// <summary>
        /// Formats 1 and 2 lack this flag, so after loading them it keeps whatever value it held
        /// before, true by default.
        /// </summary>
        public bool IncludeWallHeightInArea { get; set; } = true;

        public Trapezoid(SumpInfo firstNode, SumpInfo secondNode, TrapezoidDrain config, RainfallInfo rainfallInfo, string partFamily)
            : base(firstNode, secondNode, config, rainfallInfo, partFamily)
        {
        }

        public double WallHeight { get; set; }

        public double H
        {
            get => _h;
            set
            {
                _h = value;
                RaisePropertyChanged(nameof(H));
            }
        }

        public double W1 { get; set; }
        public double W2 { get; set; }

        /// <summary>
        /// d1 is in metres and is converted to millimetres below; zero depth gives zero flow.
        /// </summary>
        protected internal override Func<double, double> FlowFunction => d1 =>
        {
            if (d1 == 0)
            {
                return 0;
            }

            var depthMM = d1 * 1000;
            return ComputeFlow(() =>
            {
                // Built with zero wall height, so depth-based flow never includes the wall part.
                var widthHelper = new WallFreeboardHelper(0, FreeBoard, H);
                var p1 = 2 * widthHelper.RemainingWallHeight;
                // Bottom width plus two sloping sides, each the hypotenuse of the depth and that
                // side's horizontal spread scaled by the helper's width ratio.
                var p2 = W2 + 2 * Math.Sqrt(Math.Pow(depthMM, 2) + Math.Pow((W1 - W2) / 2 * widthHelper.ComputeWidthRatio(depthMM), 2));
                return (p1 + p2) / 1000;
            }, () =>
            {
                var r = new WallFreeboardHelper(0, FreeBoard, H);
                // Depth times the mean of the bottom width and the width reached at that depth.
                var a1 = depthMM * (W2 + r.ComputeWidthRatio(depthMM) * (W1 - W2) / 2);
                var a2 = r.RemainingWallHeight * Width;
                return (a1 + a2) / 1E6;
            });
        };

        protected override void DrainWallExtension()
        {
            // The part of the end-node depth above the trapezoid: an end depth of 1000 with H 600
            // gives a wall of 400.
            WallHeight = EndNodeDepth - H;
        }

        internal override Dictionary<string, double> PropValues
        {
            get
            {
                var props = base.PropValues;
                props.Add("W1", W1);
                props.Add("W2", W2);
                props.Add("H", H);
                return props;
            }
        }

        /// <summary>
        /// Horizontal spread per unit height of each side: W1 900, W2 300 and H 600 give 600 / 1200
        /// = 0.5.
        /// </summary>
        public double Z => (W1 - W2) / (2 * H);

        public override double HeightDimension => H + WallHeight;
        public override double Width => W1;

        public override double MinH => H;

        public override double FlowAreaM2
        {
            get
            {
                // Excluding the wall passes a zero wall height to the helper.
                var rHelper = new WallFreeboardHelper(IncludeWallHeightInArea ? WallHeight : 0, FreeBoard, H);
                // a1 is the trapezoid up to the helper's remaining drain height, and a2 is the
                // W1-wide rectangle over the remaining wall height.
                var a1 = rHelper.RemainingDrainHeight * (W2 + rHelper.WidthRatio * (W1 - W2) / 2);
                var a2 = rHelper.RemainingWallHeight * Width;
                return (a1 + a2) / 1E6;
            }
        }


        public override double WettedPerimeterM
        {
            get
            {
                var rHelper = new WallFreeboardHelper(IncludeWallHeightInArea ? WallHeight : 0, FreeBoard, H);
                var p1 = 2 * rHelper.RemainingWallHeight;
                var p2 = W2 + 2 * Math.Sqrt(Math.Pow(rHelper.RemainingDrainHeight, 2) + Math.Pow((W1 - W2) / 2 * rHelper.WidthRatio, 2));
                return (p1 + p2) / 1000;
            }
        }

        public override bool IsDimensionOK()
        {
            // The area is checked only when the wall is excluded; otherwise only the widths are
            // checked.
            if (!IncludeWallHeightInArea && FlowAreaM2 <= 0)
            {
                return false;
            }
            return W1 >= W2 && W1 > 0;
        }

        public override string DimensionNotOKMessage()
        {
            // Follows the order of the IsDimensionOK checks, with the freeboard case first.
            if (!IncludeWallHeightInArea && H <= FreeBoard)
            {
                return "Depth of drain " + Mark + " is smaller than its freeboard.";
            }

            return W1 < W2
                ? "Drain " + Mark + " has illogical width\nW1 must always be bigger than W2. But in this case, W1=" + W1 + "mm and W2=" + W2 + "mm\n\n"
                : "Drain " + Mark + " has no area through which water may flow. ";
        }

        public void Serialize1(BinaryWriter binaryWriter)
        {
            base.Serialize(binaryWriter);
            binaryWriter.Write(H);
            binaryWriter.Write(W1);
            binaryWriter.Write(W2);
        }

        public void Serialize2(BinaryWriter binaryWriter)
        {
            base.Serialize(binaryWriter);
            binaryWriter.Write(H);
            binaryWriter.Write(W1);
            binaryWriter.Write(W2);
            binaryWriter.Write(WallHeight);
        }

        /// <summary>
        /// Format 3 is format 2 followed by the wall flag.
        /// </summary>
        public void Serialize3(BinaryWriter binaryWriter)
        {
            Serialize2(binaryWriter);
            binaryWriter.Write(IncludeWallHeightInArea);
        }

        public override void Serialize(BinaryWriter writer)
        {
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

        protected int VerCurr => 3;

        /// <summary>
        /// Leaves WallHeight and IncludeWallHeightInArea at their current values.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            base.Deserialize(reader);

            H = reader.ReadDouble();
            W1 = reader.ReadDouble();
            W2 = reader.ReadDouble();
        }

        /// <summary>
        /// Leaves IncludeWallHeightInArea at its current value.
        /// </summary>
        private void Deserialize2(BinaryReader reader)
        {
            base.Deserialize(reader);

            H = reader.ReadDouble();
            W1 = reader.ReadDouble();
            W2 = reader.ReadDouble();
            WallHeight = reader.ReadDouble();
        }

        public void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
            IncludeWallHeightInArea = reader.ReadBoolean();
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
