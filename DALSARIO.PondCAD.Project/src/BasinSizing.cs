/*
 * Sizes the settling zone and sediment storage zone of a sediment basin using two parallel sets of
 * inputs, dry and wet; the parent project's basin type picks which set feeds the sediment storage
 * results. Callers enter width and depth, read a length hint built from the parent's required
 * volume and area and the L1W1 and L1Y1 multipliers, then run the settling calc to get average
 * surface area and ratio values. The sediment storage step builds on the chosen set: it narrows
 * width and length by depth times side slope and combines them with Y2 to give a storage volume
 * and top and bottom dimensions. All inputs and results go to a versioned binary stream and are
 * read back according to that version.
 */
using System;
using System.IO;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.sedBasin;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project
{
    public sealed class BasinSizing : BaseSedBasin, IMESSerialize, IMESCopy<BasinSizing>
    {
        #region MemeberVariable
        /// <summary>
        /// Side slope factor, 1 until set. It is stored as an int and serialized with Int32, so the
        /// write and read sides must keep that type.
        /// </summary>
        internal int side = 1;
        /// <summary>
        /// Only DryAverageSurfaceArea starts as NaN here; the depth, width and length fields start
        /// at 0, which the zero guards below treat as not yet entered.
        /// </summary>
        internal double DrySettlingZoneDepth, DryWidth, DryLength, DryAverageSurfaceArea = double.NaN;
        /// <summary>
        /// Results of BasinSizingSettlingDryCalc; they stay NaN until that calc runs with usable
        /// inputs.
        /// </summary>
        internal double DrytxtL1Y1 = double.NaN, DryTxtL1W1 = double.NaN;
        /// <summary>
        /// Wet inputs start at 0, like the dry depth, width and length.
        /// </summary>
        internal double WetSettlingDepth, WetWidth, WetLength;
        internal double WettxtL1Y1 = double.NaN, WettxtL1w1 = double.NaN;
        internal double WetAverageSurfaceArea = double.NaN;
        /// <summary>
        /// Sediment storage depth. It starts at 0, and at 0 BasinSizingSedimentStorageZoneCalc sets
        /// all four top and bottom dimensions to NaN.
        /// </summary>
        internal double Y2;
        /// <summary>
        /// Result of getSedimentStorageZoneVolume, or NaN when the narrowed width or length is NaN.
        /// </summary>
        internal double BasinSizingSedimentStorageZoneVolume; //SD
        /// <summary>
        /// Dimensions from DimensionCalculate; all four are set together, either computed or NaN.
        /// </summary>
        internal double BasinSizingTopWidth = double.NaN, BasinSizingTopLength = double.NaN;
        internal double BasinSizingBottomWidth = double.NaN, BasinSizingBottomLength = double.NaN;
        #endregion
        #region Constructor
        /// <summary>
        /// The base class supplies _parent, which later supplies the basin type and the required
        /// volumes and areas.
        /// </summary>
        public BasinSizing(ISedBasinProject parent)
            : base(parent)
        {
            // A new sizing object marks its parent project as incomplete.
            _parent.ProjectProgress = Parameters.ProjectStateEnum.Incomplete;
        }
        #endregion
        #region Public Property
        #region Basin Sizing PPT
       

        /*********************** Dry basin sizing ****************/
        public double L1Y1 { get; set; }
        /// <summary>
        /// Both the dry and the wet hints use L1W1 and L1Y1, so one value serves both basin types.
        /// </summary>
        public double L1W1 { get; set; }
        public double SettlingZoneDepthDry { get => DrySettlingZoneDepth; set => DrySettlingZoneDepth = value; }
        public double WidthDry { get => DryWidth; set => DryWidth = value; }
        public double LengthDry { get => DryLength; set => DryLength = value; }
        public double AverageSurfaceAreaDry { get => DryAverageSurfaceArea; set => DryAverageSurfaceArea = value; }
        public double AverageSurfaceAreaWet { get => WetAverageSurfaceArea; set => WetAverageSurfaceArea = value; }
        public double txtL1Y1Dry { get => DrytxtL1Y1; set => DrytxtL1Y1 = value; }
        public double txtL1W1Dry { get => DryTxtL1W1; set => DryTxtL1W1 = value; }
        /// <summary>
        /// Returns {length hint, depth-based hint}. When the guard fails, both entries keep their
        /// default 0.
        /// </summary>
        public double[] DryLengthHintBasinSizing()
        {
            double[] hint = new double[2]; // 0 --> Length hint 1 -> Ydepth hint 
            // Nonzero depth and width keep the divisions below from dividing by zero.
            if (SettlingZoneDepthDry != double.NaN && SettlingZoneDepthDry != 0 && WidthDry != double.NaN && WidthDry != 0 &&
                _parent.Requirement.RequiredSettlingZoneVolume != double.NaN && _parent.Requirement.RequiredSettlingZoneVolume != 0)
            {
                // Length at which this depth and width hold the required settling volume.
                double h = _parent.Requirement.RequiredSettlingZoneVolume / (SettlingZoneDepthDry * WidthDry);
                // Length at which this width gives the required surface area.
                double j = _parent.Requirement.RequiredSurfaceArea / WidthDry;
                double k = WidthDry * L1W1;
                double i = h >= j ? h : j;
                // The hint is the largest of the three lengths. Example: volume 600, depth 2 and
                // width 10 give h = 30; area 250 gives j = 25; L1W1 = 2 gives k = 20; the hint is
                // 30.
                hint[0] = k >= i ? k : i;
                // Second entry: L1Y1 times depth; with L1Y1 = 4 and depth 2 it is 8.
                hint[1] = L1Y1 * SettlingZoneDepthDry;
            }
            return hint;
        }

        /// <summary>
        /// Overwrites LengthDry with the same value as hint[1] (L1Y1 × depth), not with the hint[0]
        /// maximum; inputs that fail the guard leave LengthDry unchanged.
        /// </summary>
        public void ResetLengthDryBasinSizing()
        {
            if (SettlingZoneDepthDry != double.NaN && SettlingZoneDepthDry != 0 && WidthDry != double.NaN && WidthDry != 0 &&
                _parent.Requirement.RequiredSettlingZoneVolume != double.NaN && _parent.Requirement.RequiredSettlingZoneVolume != 0)
            {
                double h = L1Y1 * SettlingZoneDepthDry;
                LengthDry = h;
            }
            return;
        }

        /// <summary>
        /// Fills the average surface area and the two ratio values from the dry length, width and
        /// depth, using the engine calculator.
        /// </summary>
        public override void BasinSizingSettlingDryCalc()
        {
            SedimentStorageVolumeCalculator basinSizingSettlingDry = new SedimentStorageVolumeCalculator();
            if (!double.IsNaN(DrySettlingZoneDepth) && !double.IsNaN(DryWidth) && !double.IsNaN(DryLength))
            {
                // With ||, the update runs when at least one of the three values is nonzero.
                if (DrySettlingZoneDepth != 0 || DryWidth != 0 || DryLength != 0)
                {
                    AverageSurfaceAreaDry = basinSizingSettlingDry.averageGetSurfaceArea(LengthDry, WidthDry);
                    txtL1Y1Dry = basinSizingSettlingDry.getL1Y1(LengthDry, DrySettlingZoneDepth);
                    txtL1W1Dry = basinSizingSettlingDry.getL1W1(LengthDry, WidthDry);
                }
            }
        }
        /**************Wet ********************/
        public double SettlingDepthwet { get => WetSettlingDepth; set => WetSettlingDepth = value; }
        public double WidthWet { get => WetWidth; set => WetWidth = value; }
        public double LengthWet { get => WetLength; set => WetLength = value; }
        public double txtL1Y1wet { get => WettxtL1Y1; set => WettxtL1Y1 = value; }
        public double txtL1w1Wet { get => WettxtL1w1; set => WettxtL1w1 = value; }
        /// <summary>
        /// Wet counterpart of the dry hint, with two candidates: the volume-based length and L1W1 ×
        /// width. There is no surface-area term.
        /// </summary>
        public double[] WetLengthHintBasinSizing()
        {
            double[] hint = new double[2];
            if (SettlingDepthwet != double.NaN && SettlingDepthwet != 0 && WidthWet != double.NaN && WidthWet != 0 &&
               _parent.Requirement.RequiredSettlingZoneVolumeWet != double.NaN && _parent.Requirement.RequiredSettlingZoneVolumeWet != 0)
            {
                double w = _parent.Requirement.RequiredSettlingZoneVolumeWet / (SettlingDepthwet * WidthWet);
                double h = L1W1 * WidthWet;
                // Example: wet volume 500, depth 2 and width 10 give w = 25; L1W1 = 3 gives h =
                // 30; the hint is 30.
                hint[0] = h >= w ? h : w;
                hint[1] = L1Y1 * SettlingDepthwet;
            }
            return hint; // 0 -->length 1 --> Y depth
        }

        /// <summary>
        /// Unlike the dry reset, this sets LengthWet to the volume-based length V / (depth ×
        /// width), not to L1Y1 × depth.
        /// </summary>
        public void ResetLengthWetBasinSizing()
        {
            if (SettlingDepthwet != double.NaN && SettlingDepthwet != 0 && WidthWet != double.NaN && WidthWet != 0 &&
               _parent.Requirement.RequiredSettlingZoneVolumeWet != double.NaN && _parent.Requirement.RequiredSettlingZoneVolumeWet != 0)
            {
                double w = _parent.Requirement.RequiredSettlingZoneVolumeWet / (SettlingDepthwet * WidthWet);
                LengthWet = w;
            }
            return;
        }

        /// <summary>
        /// Wet counterpart of BasinSizingSettlingDryCalc, writing AverageSurfaceAreaWet and the wet
        /// ratio values.
        /// </summary>
        public override void BasinSizingSettlingWetCalc()
        {
            SedimentStorageVolumeCalculator basinSizingSettlingWet = new SedimentStorageVolumeCalculator();
            if (!double.IsNaN(SettlingDepthwet) && !double.IsNaN(WidthWet) && !double.IsNaN(LengthWet))
            {
                if (SettlingDepthwet != 0 || WidthWet != 0 || LengthWet != 0)
                {
                    AverageSurfaceAreaWet = basinSizingSettlingWet.averageGetSurfaceArea(LengthWet, WidthWet);
                    txtL1Y1wet = basinSizingSettlingWet.getL1Y1(LengthWet, SettlingDepthwet);
                    txtL1w1Wet = basinSizingSettlingWet.getL1W1(LengthWet, WidthWet);
                }
            }
        }
        /*************************** Sediment storage zone *************************/
        public double RequiredSedimentStorageZoneVolumeBasinSizing => _parent.Type == BasinType.Dry ? _parent.Requirement.RequiredSedimentStorageZoneVolume : _parent.Requirement.RequiredSedimentStorageZoneVolumeWet;
        public int SideSlope { get => side; set => side = value; }
        /// <summary>
        /// Width at half the settling depth: W − 2 × (Y/2 × slope) = W − Y × slope. Example: W 10,
        /// Y 2, slope 3 gives 4. It is NaN when width or depth is 0 or NaN.
        /// </summary>
        public double Width2BasinSizing
        {
            get
            {
                // Dry uses the dry set, and every other basin type falls through to the wet set.
                if (_parent.Type == BasinType.Dry)
                {
                    if (!double.IsNaN(WidthDry) && WidthDry != 0 && !double.IsNaN(SettlingZoneDepthDry) && SettlingZoneDepthDry != 0) return (WidthDry - 2 * ((SettlingZoneDepthDry / 2.0) * SideSlope));
                    else { return double.NaN; }
                }

                if (!double.IsNaN(WidthWet) && WidthWet != 0 && !double.IsNaN(SettlingDepthwet) && SettlingDepthwet != 0) return (WidthWet - 2 * ((SettlingDepthwet / 2.0) * SideSlope));
                else { return double.NaN; }
            }
        }
        /// <summary>
        /// Same narrowing as Width2BasinSizing, applied to length: L − Y × slope. Example: L 30, Y
        /// 2, slope 3 gives 24.
        /// </summary>
        public double Length2BasinSizing
        {
            get
            {
                if (_parent.Type == BasinType.Dry)
                {
                    if (!double.IsNaN(LengthDry) && LengthDry != 0 && !double.IsNaN(SettlingZoneDepthDry) && SettlingZoneDepthDry != 0) return (LengthDry - 2 * ((SettlingZoneDepthDry / 2.0) * SideSlope));
                    else { return double.NaN; }
                }

                if (!double.IsNaN(LengthWet) && LengthWet != 0 && !double.IsNaN(SettlingDepthwet) && SettlingDepthwet != 0) return (LengthWet - 2 * ((SettlingDepthwet / 2.0) * SideSlope));
                else { return double.NaN; }
            }
        }
        public double SedimentStorageDepthY2 { get => Y2; set => Y2 = value; }
        /// <summary>
        /// Minimum storage depth from the engine, rounded up to the next hundredth. It returns 0
        /// when any input it checks is NaN.
        /// </summary>
        public double SedimentStorageDepthY2Hint
        {
            get
            {
                // The narrowed width and length return NaN for zero or NaN inputs, so this check
                // also rejects unset settling dimensions.
                if (!Double.IsNaN(Width2BasinSizing) && !Double.IsNaN(Length2BasinSizing) && !Double.IsNaN(SedimentStorageDepthY2) && !Double.IsNaN(RequiredSedimentStorageZoneVolumeBasinSizing))
                {
                    SedimentStorageVolumeCalculator Y2Hint = new SedimentStorageVolumeCalculator();
                    double hint = Y2Hint.getSedimentStorageMinDepth(RequiredSedimentStorageZoneVolumeBasinSizing, SideSlope, Width2BasinSizing, Length2BasinSizing);                    double temphint;
                    // Rounding up is done by hand. A hint of 0.4532 becomes 45.32, rounds to 45
                    // and gives 0.45; because 0.4532 > 0.45, 0.01 is added to give 0.46.
                    // Math.Round's default rounds halves to even, and the comparison below
                    // corrects any downward result.
                    temphint = hint * 100;
                    temphint = Math.Round(temphint);
                    temphint = temphint / 100;
                    if (hint > temphint)
                        temphint = temphint + 0.01;
                    // The final rounding removes floating-point residue left by adding 0.01.
                    return Math.Round(temphint, 2);
                }
                return 0;
            }
        }
        /// <summary>
        /// Sediment Storage Zone Volume
        /// </summary>
        public double SedimentStorageZoneVolumeBasinSizing
        {
            get => BasinSizingSedimentStorageZoneVolume;
            set => BasinSizingSedimentStorageZoneVolume = value;
        }
        /// <summary>
        ///  tb_y2_topWidth
        /// </summary>
        public double TopWidthBasinSizing { get => BasinSizingTopWidth; set => BasinSizingTopWidth = value; }
        /// <summary>
        /// tb_y2_topLength
        /// </summary>
        public double TopLengthBasinSizing { get => BasinSizingTopLength; set => BasinSizingTopLength = value; }
        /// <summary>
        /// tb_y2_bottomWidth
        /// </summary>
        public double BottomWidthBasinSizing { get => BasinSizingBottomWidth; set => BasinSizingBottomWidth = value; }
        /// <summary>
        /// tb_y2_bottomLength
        /// </summary>
        public double BottomLengthBasinSizing { get => BasinSizingBottomLength; set => BasinSizingBottomLength = value; }
        /// <summary>
        /// calculates sediment storage zone variables
        /// </summary>
        public void BasinSizingSedimentStorageZoneCalc()
        {
            // Computes the volume first, from the narrowed width and length of whichever set the
            // basin type picks. Then it computes the four top and bottom dimensions from the full
            // width, length and depth together with Y2 and the side slope.
            SedimentStorageVolumeCalculator basinSizingSDVol = new SedimentStorageVolumeCalculator();
            if (!double.IsNaN(Width2BasinSizing) && !double.IsNaN(Length2BasinSizing))
                SedimentStorageZoneVolumeBasinSizing = basinSizingSDVol.getSedimentStorageZoneVolume(SideSlope, SedimentStorageDepthY2, Width2BasinSizing, Length2BasinSizing);
            else
                SedimentStorageZoneVolumeBasinSizing = double.NaN;
           
            var basinSizingDim = new DimensionCalculate();
            if (_parent.Type == BasinType.Dry)
            {
                // The dimensions need nonzero width, length, depth and Y2; if any is missing, all
                // four are set to NaN together so no stale value stays behind.
                if (!double.IsNaN(WidthDry) && WidthDry != 0 && !double.IsNaN(LengthDry) && LengthDry != 0 && !double.IsNaN(SettlingZoneDepthDry) && SettlingZoneDepthDry != 0 && !(SedimentStorageDepthY2 == 0) && !double.IsNaN(SedimentStorageDepthY2))
                {
                    TopWidthBasinSizing = basinSizingDim.getTopWidth(WidthDry, SettlingZoneDepthDry, SideSlope);
                    TopLengthBasinSizing = basinSizingDim.getTopLength(LengthDry, SettlingZoneDepthDry, SideSlope);
                    BottomWidthBasinSizing = basinSizingDim.getBottomWidth(WidthDry, SettlingZoneDepthDry, SedimentStorageDepthY2, SideSlope);
                    BottomLengthBasinSizing = basinSizingDim.getBottomLength(LengthDry, SettlingZoneDepthDry, SedimentStorageDepthY2, SideSlope);
                }
                else
                {
                    TopWidthBasinSizing = double.NaN;
                    TopLengthBasinSizing = double.NaN;
                    BottomWidthBasinSizing = double.NaN;
                    BottomLengthBasinSizing = double.NaN;
                }
            }
            else
            {
                if (!double.IsNaN(WidthWet) && WidthWet != 0 && !double.IsNaN(LengthWet) && LengthWet != 0 && !double.IsNaN(SettlingDepthwet) && SettlingDepthwet != 0 && !(SedimentStorageDepthY2 == 0) && !double.IsNaN(SedimentStorageDepthY2))
                {
                    TopWidthBasinSizing = basinSizingDim.getTopWidth(WidthWet, SettlingDepthwet, SideSlope);
                    TopLengthBasinSizing = basinSizingDim.getTopLength(LengthWet, SettlingDepthwet, SideSlope);
                    BottomWidthBasinSizing = basinSizingDim.getBottomWidth(WidthWet, SettlingDepthwet, SedimentStorageDepthY2, SideSlope);
                    BottomLengthBasinSizing = basinSizingDim.getBottomLength(LengthWet, SettlingDepthwet, SedimentStorageDepthY2, SideSlope);
                }
                else
                {
                    TopWidthBasinSizing = double.NaN;
                    TopLengthBasinSizing = double.NaN;
                    BottomWidthBasinSizing = double.NaN;
                    BottomLengthBasinSizing = double.NaN;
                }
            }
        }
        #endregion
        #endregion
        #region Serialization
        /// <summary>
        /// Writes version 3 and then every value in a fixed order; deserializeV03 must read the
        /// same order and types, so any change here needs a new version number and reader.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int ver = 3;
            writer.Write(ver);
            //basin sizing Dry
            writer.Write(SettlingZoneDepthDry);
            writer.Write(WidthDry);
            writer.Write(LengthDry);
            writer.Write(AverageSurfaceAreaDry);
            writer.Write(txtL1Y1Dry);
            writer.Write(txtL1W1Dry);
            //basin sizing wet
            writer.Write(SettlingDepthwet);
            writer.Write(WidthWet);
            writer.Write(LengthWet);
            writer.Write(txtL1Y1wet);
            writer.Write(txtL1w1Wet);
            //Sedmient storage zone
            writer.Write(SideSlope);
            writer.Write(SedimentStorageDepthY2);
            writer.Write(SedimentStorageZoneVolumeBasinSizing);
            writer.Write(TopWidthBasinSizing);
            writer.Write(TopLengthBasinSizing);
            writer.Write(BottomWidthBasinSizing);
            writer.Write(BottomLengthBasinSizing);
            // L1Y1 and L1W1 come last, so older versions end before them.
            writer.Write(L1Y1);
            writer.Write(L1W1);
        }

        /// <summary>
        /// Version 1 layout: it ends after the bottom length, so L1Y1 and L1W1 keep their current
        /// values.
        /// </summary>
        private void deserializeV01(BinaryReader reader)
        {
            //basin sizing Dry
            SettlingZoneDepthDry = reader.ReadDouble();
            WidthDry = reader.ReadDouble();
            LengthDry = reader.ReadDouble();
            AverageSurfaceAreaDry = reader.ReadDouble();
            txtL1Y1Dry = reader.ReadDouble();
            txtL1W1Dry = reader.ReadDouble();
            //basin sizing wet
            SettlingDepthwet = reader.ReadDouble();
            WidthWet = reader.ReadDouble();
            LengthWet = reader.ReadDouble();
            txtL1Y1wet = reader.ReadDouble();
            txtL1w1Wet = reader.ReadDouble();
            //Sedmient storage zone
            SideSlope = reader.ReadInt32();
            SedimentStorageDepthY2 = reader.ReadDouble();
            SedimentStorageZoneVolumeBasinSizing = reader.ReadDouble();
            TopWidthBasinSizing = reader.ReadDouble();
            TopLengthBasinSizing = reader.ReadDouble();
            BottomWidthBasinSizing = reader.ReadDouble();
            BottomLengthBasinSizing = reader.ReadDouble();
        }


        /// <summary>
        /// Version 2 layout: version 1 plus L1Y1, so L1W1 keeps its current value.
        /// </summary>
        private void deserializeV02(BinaryReader reader)
        {
            //basin sizing Dry
            SettlingZoneDepthDry = reader.ReadDouble();
            WidthDry = reader.ReadDouble();
            LengthDry = reader.ReadDouble();
            AverageSurfaceAreaDry = reader.ReadDouble();
            txtL1Y1Dry = reader.ReadDouble();
            txtL1W1Dry = reader.ReadDouble();
            //basin sizing wet
            SettlingDepthwet = reader.ReadDouble();
            WidthWet = reader.ReadDouble();
            LengthWet = reader.ReadDouble();
            txtL1Y1wet = reader.ReadDouble();
            txtL1w1Wet = reader.ReadDouble();
            //Sedmient storage zone
            SideSlope = reader.ReadInt32();
            SedimentStorageDepthY2 = reader.ReadDouble();
            SedimentStorageZoneVolumeBasinSizing = reader.ReadDouble();
            TopWidthBasinSizing = reader.ReadDouble();
            TopLengthBasinSizing = reader.ReadDouble();
            BottomWidthBasinSizing = reader.ReadDouble();
            BottomLengthBasinSizing = reader.ReadDouble();
            L1Y1 = reader.ReadDouble();
        }

        /// <summary>
        /// Version 3 layout, matching Serialize field for field.
        /// </summary>
        private void deserializeV03(BinaryReader reader)
        {
            //basin sizing Dry
            SettlingZoneDepthDry = reader.ReadDouble();
            WidthDry = reader.ReadDouble();
            LengthDry = reader.ReadDouble();
            AverageSurfaceAreaDry = reader.ReadDouble();
            txtL1Y1Dry = reader.ReadDouble();
            txtL1W1Dry = reader.ReadDouble();
            //basin sizing wet
            SettlingDepthwet = reader.ReadDouble();
            WidthWet = reader.ReadDouble();
            LengthWet = reader.ReadDouble();
            txtL1Y1wet = reader.ReadDouble();
            txtL1w1Wet = reader.ReadDouble();
            //Sedmient storage zone
            SideSlope = reader.ReadInt32();
            SedimentStorageDepthY2 = reader.ReadDouble();
            SedimentStorageZoneVolumeBasinSizing = reader.ReadDouble();
            TopWidthBasinSizing = reader.ReadDouble();
            TopLengthBasinSizing = reader.ReadDouble();
            BottomWidthBasinSizing = reader.ReadDouble();
            BottomLengthBasinSizing = reader.ReadDouble();
            L1Y1 = reader.ReadDouble();
            L1W1 = reader.ReadDouble();
        }

        /// <summary>
        /// Reads the leading version number and sends the rest of the stream to the matching
        /// reader. For any other number, no more is read and the fields are left as they were.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            switch (ver)
            {
                case 1:
                    deserializeV01(reader);
                    break;
                case 2:
                    deserializeV02(reader);
                    break;
                case 3:
                    deserializeV03(reader);
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region IMESCopy
        /// <summary>
        /// Copies this object's state into target through the shared utility.
        /// </summary>
        public void CopyTo(BasinSizing target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        /// <summary>
        /// Copies in the other direction, from source into this object.
        /// </summary>
        public void CopyFrom(BasinSizing source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
        #endregion
    }
}
