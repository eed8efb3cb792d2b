/*
 * Models an open channel whose section is a semicircular invert of radius R that widens along
 * straight sloped sides to width W2 at height H2, with a vertical-walled part of width W1 above it
 * up to the end node depth. Sizes are in millimetres and results come out in square metres and
 * metres. FlowAreaM2 and WettedPerimeterM use closed forms for the section filled to freeboard,
 * while FlowFunction evaluates area and perimeter piecewise at any water depth and passes them to
 * ComputeFlow. MinHDueToConstraint hands the drain to OpenDrainHelper, which bisects the end node
 * invert level and puts it back afterwards. Serialization writes a version tag and then the fields
 * in that version's layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;


namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    [Description("BLOCKD")]
    public class BlockDrain : Drain, IOpenEndDrain
    {
        #region ictor, fields,props

        /// <summary>
        /// Version that Serialize writes; Deserialize still accepts versions 1, 2 and 3 whatever
        /// this value is.
        /// </summary>
        public int VerCurr => 2;
        double _h2;
        private readonly Parameters.DraNet.Drain.BlockDrain _config;

        public double H2
        {
            get { return _h2; }
            set
            {
                _h2 = value;
                RaisePropertyChanged("H2");
            }
        }

        /// <summary>
        /// Height of the vertical-walled upper part, which is the end node depth left over above
        /// the sloped lower part. Because it follows EndNodeDepth, stored H1 values are read and
        /// discarded.
        /// </summary>
        public double H1 => this.EndNodeDepth - H2;

        public double W1 { get; set; }
        public double W2 { get; set; }

        public double R { get; set; }


        /// <summary>
        /// Only carried through serialization versions 2 and 3; the section formulas here do not
        /// read it.
        /// </summary>
        public double H1Ratio { get; set; }

        /// <summary>
        /// Horizontal run of each sloped side per unit of rise between height R and H2. For
        /// example, W2=400, R=100 and H2=300 give (400-200)/(2*200) = 0.5. H2 equal to R divides by
        /// zero.
        /// </summary>
        public double Z => (W2 - 2 * R) / (2 * (H2 - R));

        /// <summary>
        /// Chains to the full constructor with fresh default nodes, config and rainfall info and an
        /// empty part family.
        /// </summary>
        public BlockDrain() : this(new SumpInfo(), new SumpInfo(), new Parameters.DraNet.Drain.BlockDrain(),
            new RainfallInfo(), string.Empty)
        {
        }

        public BlockDrain(SumpInfo firstNode, SumpInfo secondNode, Parameters.DraNet.Drain.BlockDrain config,
            RainfallInfo rainfallIntensity, string partFamily)
            : base(firstNode, secondNode, config, rainfallIntensity, partFamily)
        {
            // Kept because MinHDueToConstraint needs its Iteration settings.
            _config = config;
        }
        #endregion

        #region  overrides
        internal override Dictionary<string, double> PropValues
        {
            get
            {
                // Extends the base dictionary; Dictionary.Add throws if the base already holds any
                // of these keys.
                var props = base.PropValues;
                props.Add("H2", H2);
                props.Add("H1", H1);
                props.Add("R", R);
                props.Add("W2", W2);
                props.Add("W1", W1);
                return props;
            }
        }

        public override double MinHDueToConstraint(double gradient, double targetV)
        {
            // Creates a new helper for each call. It returns the larger of the heights needed to
            // reach the target velocity and to carry the peak flow, each found by bisecting the
            // end node invert level, and it restores that level before returning.
            return new OpenDrainHelper<BlockDrain>(this).MinHDueToConstraint(gradient, targetV, _config.Iteration);
        }
        /// <summary>
        /// The full end node depth counts as the drain height, so the freeboard check in
        /// DimensionNotOKMessage compares against it.
        /// </summary>
        public override double HeightDimension => EndNodeDepth;
        public override double Width => W2;
        /// <summary>
        /// Smallest allowed height: the whole sloped lower part plus freeboard.
        /// </summary>
        public override double MinH => FreeBoard + H2;

        /// <summary>
        /// Area Calculate whereever area for elements that has three dimension. 
        /// </summary>
        /// <value>
        /// The area.
        /// </value>
        public override double FlowAreaM2
        {
            get
            {
                // The upper rectangle is filled to freeboard below its top; the lower part is
                // always counted as full.
                var rectangleArea = (H1 - FreeBoard) * W1;
                // because it is based on truncated whole circle concept that is coded in channel, using picture and derivation, we have 
                var segmentArea = W2 * W2 / (4 * Z) - (R * R / Z) * (1 - (Z * Math.Atan(1 / Z)));
                // Converts mm² to m².
                return (rectangleArea + segmentArea) / 1e6;
            }
        }

        /// <summary>
        /// d1 is the water depth in metres. It is converted to mm for the piecewise helpers, and
        /// their results are converted back to m and m². A depth of zero returns zero flow without
        /// calling ComputeFlow.
        /// </summary>
        protected internal override Func<double, double> FlowFunction => (d1) =>
    d1 == 0.0 ? 0.0 : ComputeFlow(() => WettedPerimeterMM(d1 * 1000.0) / 1000.0, () => FlowAreaMM2(d1 * 1000.0) / 1e+6);

        /// <summary>
        /// Left empty because this shape derives no wall height; H1 already follows the end node
        /// depth.
        /// </summary>
        protected override void DrainWallExtension()
        {
        }

        public override double WettedPerimeterM
        {
            get
            {
                // Adds the two vertical walls of the upper part and the horizontal shoulders W1-W2
                // where the section steps out from the sloped part.
                var rectPerimeter = (H1 - FreeBoard) * 2 + (W1 - W2);
                var WetPerimeter = W2 * Math.Sqrt(1 + Z * Z) / Z - (2 * R / Z) * (1 - Z * Math.Atan(1 / Z));
                return (rectPerimeter + WetPerimeter) / 1000;
            }
        }

        /// <summary>
        /// Water area in mm² at a depth in mm measured from the invert, in three ranges: a circular
        /// segment, then a trapezoid on top of the semicircle, then a rectangle of width W1.
        /// </summary>
        double FlowAreaMM2(double height)
        {

            // At height equal to R, theta is π and the area is half the circle, which is where the
            // next branch starts.
            if (height <= R)
            {
                var theta = 2 * Math.Acos((R - height) / R);
                return (theta - Math.Sin(theta)) * Math.Pow(R, 2) / 2.0;
            }

            if (height <= H2)
            {
                // cirecle area 
                var initialArea = Math.PI * R * R / 2;

                // Rectangular area
                var initialHeight = R;

                // triangular area 
                var initialTriangleBase = (W2 - 2 * R) / 2;
                var initialTriangleHeight = H2 - initialHeight;
                var heightWidthRatio = initialTriangleHeight / initialTriangleBase;

                // calculatiaon of initial rectangular and triangular areas next to 2 sides of circle
                var q = height - initialHeight;
                // Horizontal spread of each side at rise q. With W2=400, R=100 and H2=300 the
                // ratio is 2, so a height of 200 gives q=100 and sideWidth=50. The trapezoid is
                // then 100*(200+300)/2 = 25000, plus about 15708 for the semicircle.
                var sideWidth = q / heightWidthRatio;

                var areaOfInitialShape = q * (2 * R + 2 * R + 2 * sideWidth) / 2;
                return initialArea + areaOfInitialShape;
            }
            else
            {
                var initialArea = Math.PI * R * R / 2;
                // Full trapezoid from width 2R at height R to width W2 at H2; with the example
                // numbers this is 200*600/2 = 60000.
                var initialRectArea = (H2 - R) * (W2 + 2 * R) / 2;
                var remainingDrainArea = ((height - H2) * W1);
                return initialArea + initialRectArea + remainingDrainArea;
            }
        }
        /// <summary>
        /// Wetted perimeter in mm at a given depth, over the same three ranges as FlowAreaMM2: an
        /// arc, then the semicircle plus two sloped sides, then the full lower section plus the
        /// vertical walls and shoulders.
        /// </summary>
        double WettedPerimeterMM(double height)
        {
            if (height <= R)
            {
                // Arc length θ·R of the wetted part of the circle.
                var initialArea = 2 * Math.Acos((R - height) / R) * R;
                return initialArea;
            }

            if (height <= H2)
            {
                // cirecle area 
                var initialCirclePerimeter = Math.PI * R;

                // Rectangular area
                var initialHeight = R;
                var initialTriangleBase = (W2 - 2 * R) / 2;
                var initialTriangleHeight = H2 - initialHeight;
                var heightWidthRatio = initialTriangleHeight / initialTriangleBase;
                var factor = height - initialHeight;
                var initialTrianglelVerticalHeight = factor / heightWidthRatio;

                // Slant length of each sloped side up to the water level.
                var initialTriangldeDiagnoalHeight =
                    Math.Sqrt((initialTrianglelVerticalHeight * initialTrianglelVerticalHeight) + factor * factor);


                var areaOfInitialShape = 2 * (initialTriangldeDiagnoalHeight) + initialCirclePerimeter;
                return areaOfInitialShape;
            }
            else
            {
                var initialCirclePerimeter = Math.PI * R;

                // Rectangular area
                var initialHeight = R;
                var initialTriangleBase = (W2 - 2 * R) / 2;
                var initialTriangleHeight = H2 - initialHeight;

                // Both sloped sides at full length, from height R up to H2.
                var initialTriangldeDiagnoalHeight = 2 * Math.Sqrt((initialTriangleBase * initialTriangleBase) + initialTriangleHeight * initialTriangleHeight);
                var remainingDrainArea = 2 * ((height - H2)) + (W1 - W2);
                return initialTriangldeDiagnoalHeight + remainingDrainArea + initialCirclePerimeter;
            }
        }
        public override bool IsDimensionOK()
        {
            // The upper part must be at least as wide as the lower opening, and the filled area
            // must be positive.
            return W1 >= W2 && FlowAreaM2 > 0;
        }

        public override string DimensionNotOKMessage()
        {
            // Tests in order: the width rule first, then height against freeboard, and otherwise a
            // generic no-area message.
            if (W1 < W2)
                return "Drain " + Mark + " has illogical width\nW1 must always be bigger than W2. But in this case, W1=" +
                       W1 + "mm and W2=" + W2 + "mm\n\n";
            if (HeightDimension <= FreeBoard)
                return ("Depth of drain " + Mark + " is smaller than its freeboard.");
            return "Drain " + Mark + " has no area through which water may flow. ";
        }
        #endregion

        #region serialization

        public void Serialize1(BinaryWriter binaryWriter)
        {
            base.Serialize(binaryWriter);
            // Version 1 layout is the base fields, then H2, H1, W1, W2 and R.
            binaryWriter.Write(H2);
            binaryWriter.Write(H1);
            binaryWriter.Write(W1);
            binaryWriter.Write(W2);
            binaryWriter.Write(R);
        }
        public void Serialize2(BinaryWriter binaryWriter)
        {
            base.Serialize(binaryWriter);
            binaryWriter.Write(H2);
            binaryWriter.Write(H1);
            binaryWriter.Write(W1);
            binaryWriter.Write(W2);
            binaryWriter.Write(R);
            // Version 2 appends H1Ratio to the version 1 layout.
            binaryWriter.Write(H1Ratio);

        }
        /// <summary>
        /// Version 3 leaves out H1, since it is derived from the end node depth.
        /// </summary>
        public void Serialize3(BinaryWriter binaryWriter)
        {
            base.Serialize(binaryWriter);
            binaryWriter.Write(H2);
            binaryWriter.Write(W1);
            binaryWriter.Write(W2);
            binaryWriter.Write(R);
            binaryWriter.Write(H1Ratio);

        }
        public override void Serialize(BinaryWriter writer)
        {
            // The tag comes before the base data, so Deserialize can pick the layout before
            // reading anything else.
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
                    throw new Utilities.SerializeVersionNotFound(VerCurr);
            }
        }
        private void Deserialize1(BinaryReader reader)
        {
            base.Deserialize(reader);
            this.H2 = reader.ReadDouble();
            // Reads and discards the stored H1 to keep the stream aligned; H1 is recomputed from
            // EndNodeDepth.
            reader.ReadDouble();
            this.W1 = reader.ReadDouble();
            this.W2 = reader.ReadDouble();
            this.R = reader.ReadDouble();
        }

        private void Deserialize2(BinaryReader reader)
        {
            base.Deserialize(reader);
            this.H2 = reader.ReadDouble();
            reader.ReadDouble();
            this.W1 = reader.ReadDouble();
            this.W2 = reader.ReadDouble();
            this.R = reader.ReadDouble();
            H1Ratio = reader.ReadDouble();
        }
        private void Deserialize3(BinaryReader reader)
        {
            base.Deserialize(reader);
            this.H2 = reader.ReadDouble();
            this.W1 = reader.ReadDouble();
            this.W2 = reader.ReadDouble();
            this.R = reader.ReadDouble();
            H1Ratio = reader.ReadDouble();
        }
        public override void Deserialize(BinaryReader reader)
        {
            // Unknown versions throw SerializeVersionNotFound; each branch calls base.Deserialize
            // after this tag.
            int _verStored = reader.ReadInt32();

            switch (_verStored)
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
                    throw new Utilities.SerializeVersionNotFound(_verStored);
            }
        }

        #endregion

    }
}
