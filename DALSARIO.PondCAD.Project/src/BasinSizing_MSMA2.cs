/*
 * Sizes the settling zone and the sediment storage zone of a sedimentation basin, holding a dry
 * set and a wet set of inputs and results side by side and choosing between them by the parent
 * project's basin Type. Caller-set widths, depths and lengths, together with the parent's
 * Requirement volumes, feed the length hints and reset methods. The settling calc methods then
 * derive an average surface area and two ratio values through SedimentStorageVolumeCalculator.
 * BasinSizingSedimentStorageZoneCalc turns the reduced width and length plus
 * SedimentStorageDepthY2 into a storage volume and top and bottom dimensions through
 * DimensionCalculate. Setters only store values, so results from an earlier calc stay until the
 * calc methods run again, and the state is saved and reloaded as a binary record behind a version
 * tag.
 */
using System;
using DALSARIO.PondCAD.Engine.sedBasin;
using System.IO;
using DALSARIO.PondCAD.Engine;

namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// The parent passed to the base constructor is reached as _parent; it supplies the basin Type
    /// and the Requirement volumes and area read by the hints, resets and getters, while this
    /// instance only stores inputs and cached results.
    /// </summary>
    public sealed class BasinSizing_MSMA2 : BaseSedBasin_MSMA2, DALSARIO.Utilities.Interface.IMESSerialize, DALSARIO.Utilities.Interface.IMESCopy<BasinSizing_MSMA2>
    {
        public BasinSizing_MSMA2(ISedBasinProject_MSMA2 parent) : base(parent)
        {
            // Constructing a sizing object has a side effect on the parent: its progress is moved
            // to the parameter-set stage.
            this._parent.ProjectProgress = DALSARIO.Parameters.ProjectStateEnum.ParameterSet;
        }

        /// <summary>
        /// L1Y1 and L1W1 are multipliers: L1W1 times a width gives a candidate length, and L1Y1
        /// times a depth gives the second hint value. Both start at 0, so until they are set the
        /// volume-based length wins every comparison.
        /// </summary>
        public double L1Y1 { get; set; }
        public double L1W1 { get; set; }

        /// <summary>
        /// Backing store for SideSlope, starting at 1; being an int, it holds whole-number slopes
        /// only and is written to the stream as Int32.
        /// </summary>
        internal int side = 1;

        /// <summary>
        /// The dry depth, width and length start at 0.0 rather than NaN, so an untouched object
        /// makes Width2BasinSizing and Length2BasinSizing return NaN and the hint methods return
        /// zeros.
        /// </summary>
        internal double DrySettlingZoneDepth;
        public double SettlingZoneDepthDry
        {
            get
            {
                return DrySettlingZoneDepth;
            }
            set
            {
                DrySettlingZoneDepth = value;
            }
        }

        internal double DryWidth;
        public double WidthDry
        {
            get
            {
                return DryWidth;
            }
            set
            {
                DryWidth = value;
            }
        }

        internal double DryLength;
        public double LengthDry
        {
            get
            {
                return DryLength;
            }
            set
            {
                DryLength = value;
            }
        }

        /// <summary>
        /// Derived dry values start as NaN and stay so until BasinSizingSettlingDryCalc fills them;
        /// Serialize writes them as they are, NaN included.
        /// </summary>
        internal double DryAverageSurfaceArea = Double.NaN;
        public double AverageSurfaceAreaDry
        {
            get
            {
                return DryAverageSurfaceArea;
            }
            set
            {
                DryAverageSurfaceArea = value;
            }
        }

        internal double DrytxtL1Y1 = Double.NaN;
        public double txtL1Y1Dry
        {
            get
            {
                return DrytxtL1Y1;
            }
            set
            {
                DrytxtL1Y1 = value;
            }
        }

        internal double DryTxtL1W1 = Double.NaN;
        public double txtL1W1Dry
        {
            get
            {
                return DryTxtL1W1;
            }
            set
            {
                DryTxtL1W1 = value;
            }
        }

        /// <summary>
        /// Returns {suggested length, L1Y1 × depth}. The length is the largest of three candidates:
        /// volume / (depth × width), required surface area / width, and L1W1 × width.
        /// </summary>
        public double[] DryLengthHintBasinSizing()
        {
            double[] LengthDryHint = new double[2];
            // The zero checks on depth and width stop the two divisions below from running with a
            // zero divisor. RequiredSurfaceArea is not part of this guard.
            if (this.SettlingZoneDepthDry != Double.NaN && this.SettlingZoneDepthDry != 0.0 && this.WidthDry != Double.NaN && this.WidthDry != 0.0 && this._parent.Requirement.RequiredSettlingZoneVolume != Double.NaN && this._parent.Requirement.RequiredSettlingZoneVolume != 0.0)
            {
                double estimateLengthDry = this._parent.Requirement.RequiredSettlingZoneVolume / (this.SettlingZoneDepthDry * this.WidthDry);
                // If RequiredSurfaceArea is NaN, minLengthDry is NaN. Both comparisons against NaN
                // are false, so the NaN passes through to LengthDryHint[0].
                double minLengthDry = this._parent.Requirement.RequiredSurfaceArea / this.WidthDry;
                double multLength = this.WidthDry * this.L1W1;
                // Threshold is the larger of the volume-based and area-based lengths.
                double Threshold = estimateLengthDry >= minLengthDry ? estimateLengthDry : minLengthDry;
                // Example: volume 300, depth 1.5 and width 10 give 20; required area 150 gives 15;
                // L1W1 = 3 gives 30. Threshold is 20, so the hint is 30.
                LengthDryHint[0] = multLength >= Threshold ? multLength : Threshold;  // length conditions
                // With L1Y1 = 200 and depth 1.5 this slot holds 300.
                LengthDryHint[1] = this.L1Y1 * this.SettlingZoneDepthDry; //  set txtL1Y1
            }
            // When the guard fails, the array keeps its default {0, 0}, so a zero length tells the
            // caller no hint was available.
            return LengthDryHint;
        }

        /// <summary>
        /// Sets LengthDry to the same product as hint slot [1] (L1Y1 × depth, e.g. 200 × 1.5 =
        /// 300). When the guard fails, LengthDry is left unchanged.
        /// </summary>
        public void ResetLengthDryBasinSizing()
        {
            if (this.SettlingZoneDepthDry != Double.NaN && this.SettlingZoneDepthDry != 0.0 && this.WidthDry != Double.NaN && this.WidthDry != 0.0 && this._parent.Requirement.RequiredSettlingZoneVolume != Double.NaN && this._parent.Requirement.RequiredSettlingZoneVolume != 0.0)
            {
                this.LengthDry = this.L1Y1 * this.SettlingZoneDepthDry;
            }
            else { return; }
        }

        /// <summary>
        /// Recomputes the derived dry values from length, width and depth, using a new calculator
        /// on each call. It runs only when none of the three is NaN and at least one is non-zero.
        /// With all three at zero it returns early, and the previous results remain.
        /// </summary>
        public override void BasinSizingSettlingDryCalc()
        {
            SedimentStorageVolumeCalculator sedStoVolDry = new SedimentStorageVolumeCalculator();
            if (!double.IsNaN(this.SettlingZoneDepthDry) && !double.IsNaN(this.WidthDry) && !double.IsNaN(this.LengthDry))
            {
                if (this.SettlingZoneDepthDry != 0.0 || this.WidthDry != 0.0 || this.LengthDry != 0.0)
                {
                    this.AverageSurfaceAreaDry = sedStoVolDry.averageGetSurfaceArea(this.LengthDry, this.WidthDry);
                    this.txtL1Y1Dry = sedStoVolDry.getL1Y1(this.LengthDry, this.SettlingZoneDepthDry);
                    this.txtL1W1Dry = sedStoVolDry.getL1W1(this.LengthDry, this.WidthDry);
                }
                else { return; }
            }
            else { return; }
        }


        /// <summary>
        /// Wet derived values also start as NaN until BasinSizingSettlingWetCalc fills them.
        /// </summary>
        internal double WetAverageSurfaceArea = Double.NaN;
        public double AverageSurfaceAreaWet
        {
            get
            {
                return WetAverageSurfaceArea;
            }
            set
            {
                WetAverageSurfaceArea = value;
            }
        }

        /// <summary>
        /// Wet depth, width and length start at 0.0, which the guards below treat as not yet
        /// entered.
        /// </summary>
        internal double WetSettlingDepth;
        public double SettlingDepthwet
        {
            get
            {
                return WetSettlingDepth;
            }
            set
            {
                WetSettlingDepth = value;
            }
        }

        internal double WetWidth;
        public double WidthWet
        {
            get
            {
                return WetWidth;
            }
            set
            {
                WetWidth = value;
            }
        }

        internal double WetLength;
        public double LengthWet
        {
            get
            {
                return WetLength;
            }
            set
            {
                WetLength = value;
            }
        }

        internal double WettxtL1Y1 = Double.NaN;
        public double txtL1Y1wet
        {
            get
            {
                return WettxtL1Y1;
            }
            set
            {
                WettxtL1Y1 = value;
            }
        }

        internal double WettxtL1w1 = Double.NaN;
        public double txtL1w1Wet
        {
            get
            {
                return WettxtL1w1;
            }
            set
            {
                WettxtL1w1 = value;
            }
        }

        /// <summary>
        /// True when the ratio-based length L1W1 × width falls short of the volume-based length.
        /// Example: volume 300, depth 1.5, width 10 gives 20, and L1W1 = 1.5 gives 15 &lt; 20, so
        /// the result is true. There is no guard: a zero divisor with a positive volume yields
        /// +Infinity, giving true for any finite multLength; 0/0 yields NaN, giving false.
        /// </summary>
        public bool WetLengthHintBasinSizingFirstMethod()
        {
            double estimateLengthWET1 = this._parent.Requirement.RequiredSettlingZoneVolumeWet / (this.SettlingDepthwet * this.WidthWet);
            double multLength = this.L1W1 * this.WidthWet;
            return multLength < estimateLengthWET1 ? true : false;
        }

        /// <summary>
        /// Dry counterpart using RequiredSettlingZoneVolume. Unlike DryLengthHintBasinSizing, the
        /// required surface area plays no part here.
        /// </summary>
        public bool DryLengthHintBasinSizingFirstMethod()
        {
            double estimateLengthDRY1 = this._parent.Requirement.RequiredSettlingZoneVolume / (this.SettlingZoneDepthDry * this.WidthDry);
            double multLength = this.L1W1 * this.WidthDry;
            return multLength < estimateLengthDRY1 ? true : false;
        }

        /// <summary>
        /// Returns {max(L1W1 × width, volume / (depth × width)), L1Y1 × depth}. Unlike the dry
        /// hint, it has no surface-area floor. Example: volume 240, depth 2, width 8 gives 15, and
        /// L1W1 = 2 gives 16, so slot [0] is 16.
        /// </summary>
        public double[] WetLengthHintBasinSizing()
        {
            double[] LengthWetHint = new double[2];
            if (this.SettlingDepthwet != Double.NaN && this.SettlingDepthwet != 0.0 && this.WidthWet != Double.NaN && this.WidthWet != 0.0 && this._parent.Requirement.RequiredSettlingZoneVolumeWet != Double.NaN && this._parent.Requirement.RequiredSettlingZoneVolumeWet != 0.0)
            {
                double estimateLengthWET = this._parent.Requirement.RequiredSettlingZoneVolumeWet / (this.SettlingDepthwet * this.WidthWet);
                double multLength = this.L1W1 * this.WidthWet;
                LengthWetHint[0] = multLength >= estimateLengthWET ? multLength : estimateLengthWET; // length conditions
                LengthWetHint[1] = this.L1Y1 * this.SettlingDepthwet; //  set txtL1Y1
            }
            return LengthWetHint;
        }

        /// <summary>
        /// Unlike the dry reset, this sets the length to the volume-based estimate rather than L1Y1
        /// × depth. Example: 240 / (2 × 8) = 15. When the guard fails, LengthWet is left unchanged.
        /// </summary>
        public void ResetLengthWetBasinSizing()
        {
            if (this.SettlingDepthwet != Double.NaN && this.SettlingDepthwet != 0.0 && this.WidthWet != Double.NaN && this.WidthWet != 0.0 && this._parent.Requirement.RequiredSettlingZoneVolumeWet != Double.NaN && this._parent.Requirement.RequiredSettlingZoneVolumeWet != 0.0)
            {
                this.LengthWet = this._parent.Requirement.RequiredSettlingZoneVolumeWet / (this.SettlingDepthwet * this.WidthWet);
            }
        }

        /// <summary>
        /// Mirror of BasinSizingSettlingDryCalc for the wet inputs, with the same early return when
        /// any input is NaN or all three are zero.
        /// </summary>
        public override void BasinSizingSettlingWetCalc()
        {
            SedimentStorageVolumeCalculator sedStoVolWet = new SedimentStorageVolumeCalculator();
            if (!double.IsNaN(this.SettlingDepthwet) && !double.IsNaN(this.WidthWet) && !double.IsNaN(this.LengthWet))
            {
                if (this.SettlingDepthwet != 0.0 || this.WidthWet != 0.0 || this.LengthWet != 0.0)
                {
                    this.AverageSurfaceAreaWet = sedStoVolWet.averageGetSurfaceArea(this.LengthWet, this.WidthWet);
                    this.txtL1Y1wet = sedStoVolWet.getL1Y1(this.LengthWet, this.SettlingDepthwet);
                    this.txtL1w1Wet = sedStoVolWet.getL1W1(this.LengthWet, this.WidthWet);
                }
                else { return; }
            }
            else { return; }
        }


        /// <summary>
        /// Any Type other than Dry takes the wet volume, so the storage sizing below follows
        /// whichever basin the parent is set to.
        /// </summary>
        public double RequiredSedimentStorageZoneVolumeBasinSizing
        {
            get
            {
                if (this._parent.Type == BasinType.Dry)
                {
                    return this._parent.Requirement.RequiredSedimentStorageZoneVolume;
                }
                else
                {
                    return this._parent.Requirement.RequiredSedimentStorageZoneVolumeWet;
                }
            }
        }

        public int SideSlope
        {
            get
            {
                return this.side;
            }
            set
            {
                this.side = value;
            }
        }

        /// <summary>
        /// Width reduced by the side slope over half the settling depth on both sides; it becomes
        /// the width passed to the sediment storage calculations.
        /// </summary>
        public double Width2BasinSizing
        {
            get
            {
                if (this._parent.Type == BasinType.Dry)
                {
                    if (!double.IsNaN(this.WidthDry) && this.WidthDry != 0 && !double.IsNaN(this.SettlingZoneDepthDry) && this.SettlingZoneDepthDry != 0)
                    {
                        // 2 × (depth / 2) × slope equals depth × slope. Example: width 10, depth
                        // 1.5 and slope 2 give 10 − 3 = 7.
                        return this.WidthDry - 2 * (this.SettlingZoneDepthDry / 2) * this.SideSlope;
                    }
                }
                else
                {
                    if (!double.IsNaN(this.WidthWet) && this.WidthWet != 0 && !double.IsNaN(this.SettlingDepthwet) && this.SettlingDepthwet != 0)
                    {
                        return this.WidthWet - 2 * (this.SettlingDepthwet / 2) * this.SideSlope;
                    }
                }
                // NaN marks the value as unavailable when an input is NaN or zero. Callers test it
                // with double.IsNaN.
                return double.NaN;
            }
        }

        /// <summary>
        /// Same reduction applied to the length. Example: length 30, depth 1.5 and slope 2 give 27.
        /// </summary>
        public double Length2BasinSizing
        {
            get
            {
                if (this._parent.Type == BasinType.Dry)
                {
                    if (!double.IsNaN(this.LengthDry) && this.LengthDry != 0.0 && !double.IsNaN(this.SettlingZoneDepthDry) && this.SettlingZoneDepthDry != 0)
                    {
                        return this.LengthDry - 2.0 * (this.SettlingZoneDepthDry / 2.0) * this.SideSlope;
                    }
                }
                else
                {
                    if (!double.IsNaN(this.LengthWet) && this.LengthWet != 0 && !double.IsNaN(this.SettlingDepthwet) && this.SettlingDepthwet != 0)
                    {
                        return this.LengthWet - 2.0 * (this.SettlingDepthwet / 2.0) * this.SideSlope;
                    }
                }
                return double.NaN;
            }
        }

        /// <summary>
        /// Y2 starts at 0 rather than NaN; BasinSizingSedimentStorageZoneCalc refuses to compute
        /// dimensions while it is 0.
        /// </summary>
        internal double Y2;
        public double SedimentStorageDepthY2
        {
            get
            {
                return Y2;
            }
            set
            {
                Y2 = value;
            }
        }

        /// <summary>
        /// Minimum storage depth from the calculator, rounded up to the next 0.01. Example: 0.4321
        /// becomes 43.21, rounds to 43, gives 0.43; since 0.4321 &gt; 0.43 it is lifted to 0.44. A
        /// value of 0.4371 rounds straight to 0.44 and is not lifted.
        /// </summary>
        public double SedimentStorageDepthY2Hint
        {
            get
            {
                SedimentStorageVolumeCalculator sedStoVol = new SedimentStorageVolumeCalculator();

                // SedimentStorageDepthY2 appears only in this check. A NaN there withholds the
                // hint even though the calculation does not use it.
                if (!double.IsNaN(this.Width2BasinSizing) && !double.IsNaN(this.Length2BasinSizing) && !double.IsNaN(this.SedimentStorageDepthY2) && !double.IsNaN(this.RequiredSedimentStorageZoneVolumeBasinSizing))
                {
                    double hintStoDepth = sedStoVol.getSedimentStorageMinDepth(this.RequiredSedimentStorageZoneVolumeBasinSizing, this.SideSlope, this.Width2BasinSizing, this.Length2BasinSizing);
                    double b = hintStoDepth * 100.0;
                    // Math.Round uses round-half-to-even by default, so 42.5 becomes 42. The
                    // comparison below still lifts the result to 0.43, so the hint never falls
                    // below the computed depth.
                    b = Math.Round(b);
                    b = b / 100;
                    if (hintStoDepth > b)
                    {
                        b = b + 0.01;
                    }
                    // The final rounding removes the binary error that adding 0.01 can leave, so
                    // the result is a clean two-decimal value.
                    return Math.Round(b, 2);
                }
                // Returns 0.0 rather than NaN when the reduced dimensions or required volume are
                // unavailable.
                return 0.0;
            }
        }

        /// <summary>
        /// Holds the storage volume from the last BasinSizingSedimentStorageZoneCalc call. It is
        /// NaN when the reduced width or length was unavailable, and 0 before any call.
        /// </summary>
        internal double BasinSizingSedimentStorageZoneVolume;
        public double SedimentStorageZoneVolumeBasinSizing
        {
            get
            {
                return BasinSizingSedimentStorageZoneVolume;
            }
            set
            {
                BasinSizingSedimentStorageZoneVolume = value;
            }
        }

        /// <summary>
        /// Top and bottom dimensions start as NaN and are always set together by
        /// BasinSizingSedimentStorageZoneCalc.
        /// </summary>
        internal double BasinSizingTopWidth = Double.NaN;
        public double TopWidthBasinSizing
        {
            get
            {
                return BasinSizingTopWidth;
            }
            set
            {
                BasinSizingTopWidth = value;
            }
        }

        internal double BasinSizingTopLength = Double.NaN;
        public double TopLengthBasinSizing
        {
            get
            {
                return BasinSizingTopLength;
            }
            set
            {
                BasinSizingTopLength = value;
            }
        }

        internal double BasinSizingBottomWidth = Double.NaN;
        public double BottomWidthBasinSizing
        {
            get
            {
                return BasinSizingBottomWidth;
            }
            set
            {
                BasinSizingBottomWidth = value;
            }
        }

        internal double BasinSizingBottomLength = Double.NaN;
        public double BottomLengthBasinSizing
        {
            get
            {
                return BasinSizingBottomLength;
            }
            set
            {
                BasinSizingBottomLength = value;
            }
        }

        /// <summary>
        /// Computes the storage volume from the reduced width and length, then the top and bottom
        /// dimensions from the active basin's inputs. It reads SedimentStorageDepthY2 and
        /// SideSlope, so those must be set beforehand.
        /// </summary>
        public void BasinSizingSedimentStorageZoneCalc()
        {
            SedimentStorageVolumeCalculator sedStoVol = new SedimentStorageVolumeCalculator();
            // The volume depends only on the reduced width and length being available. Y2 is
            // passed as it stands, even when it is 0.
            if (!double.IsNaN(this.Width2BasinSizing) && !double.IsNaN(this.Length2BasinSizing))
            {
                this.SedimentStorageZoneVolumeBasinSizing = sedStoVol.getSedimentStorageZoneVolume(this.SideSlope, this.SedimentStorageDepthY2, this.Width2BasinSizing, this.Length2BasinSizing);
            }
            else { this.SedimentStorageZoneVolumeBasinSizing = Double.NaN; }
            DimensionCalculate dimCal = new DimensionCalculate();
            if (this._parent.Type == BasinType.Dry)
            {
                // Dimensions need width, length, settling depth and Y2 all non-zero and not NaN.
                // Otherwise all four are reset.
                if (!double.IsNaN(this.WidthDry) && this.WidthDry != 0.0 && !double.IsNaN(this.LengthDry) && this.LengthDry != 0.0 && !double.IsNaN(this.SettlingZoneDepthDry) && this.SettlingZoneDepthDry != 0 && this.SedimentStorageDepthY2 != 0 && !double.IsNaN(this.SedimentStorageDepthY2))
                {
                    this.TopWidthBasinSizing = dimCal.getTopWidth(this.WidthDry, this.SettlingZoneDepthDry, this.SideSlope);
                    this.TopLengthBasinSizing = dimCal.getTopLength(this.LengthDry, this.SettlingZoneDepthDry, this.SideSlope);
                    this.BottomWidthBasinSizing = dimCal.getBottomWidth(this.WidthDry, this.SettlingZoneDepthDry, this.SedimentStorageDepthY2, this.SideSlope);
                    this.BottomLengthBasinSizing = dimCal.getBottomLength(this.LengthDry, this.SettlingZoneDepthDry, this.SedimentStorageDepthY2, this.SideSlope);
                }
                else
                {
                    // Resetting all four to NaN together keeps stale top values from sitting
                    // beside fresh bottom values, or the reverse.
                    this.TopWidthBasinSizing = double.NaN;
                    this.TopLengthBasinSizing = double.NaN;
                    this.BottomWidthBasinSizing = double.NaN;
                    this.BottomLengthBasinSizing = double.NaN;
                }
            }
            else
            {
                if (!double.IsNaN(this.WidthWet) && this.WidthWet != 0.0 && !double.IsNaN(this.LengthWet) && this.LengthWet != 0.0 && !double.IsNaN(this.SettlingDepthwet) && this.SettlingDepthwet != 0 && this.SedimentStorageDepthY2 != 0 && !double.IsNaN(this.SedimentStorageDepthY2))
                {
                    this.TopWidthBasinSizing = dimCal.getTopWidth(this.WidthWet, this.SettlingDepthwet, this.SideSlope);
                    this.TopLengthBasinSizing = dimCal.getTopLength(this.LengthWet, this.SettlingDepthwet, this.SideSlope);
                    this.BottomWidthBasinSizing = dimCal.getBottomWidth(this.WidthWet, this.SettlingDepthwet, this.SedimentStorageDepthY2, this.SideSlope);
                    this.BottomLengthBasinSizing = dimCal.getBottomLength(this.LengthWet, this.SettlingDepthwet, this.SedimentStorageDepthY2, this.SideSlope);
                }
                else
                {
                    this.TopWidthBasinSizing = double.NaN;
                    this.TopLengthBasinSizing = double.NaN;
                    this.BottomWidthBasinSizing = double.NaN;
                    this.BottomLengthBasinSizing = double.NaN;
                }
            }
        }

        /// <summary>
        /// Writes a version tag and then 21 values in a fixed order. SideSlope is an Int32 and the
        /// rest are doubles, so a record is 4 + 20 × 8 + 4 = 168 bytes.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            // The newest tag is always written, so a record saved here is read back by
            // deserializeV04. Any change to the order below must be matched there.
            int version = (int)DALSARIO.Parameters.DALSARIOSerializeVersion.Version2_0_3;
            writer.Write(version);

            writer.Write(this.SettlingZoneDepthDry);
            writer.Write(WidthDry);
            writer.Write(LengthDry);
            writer.Write(AverageSurfaceAreaDry);
            writer.Write(txtL1Y1Dry);
            writer.Write(txtL1W1Dry);
            writer.Write(SettlingDepthwet);
            writer.Write(WidthWet);
            writer.Write(LengthWet);
            writer.Write(txtL1Y1wet);
            writer.Write(txtL1w1Wet);
            writer.Write(AverageSurfaceAreaWet);
            // SideSlope is written as a 4-byte Int32 and must be read back with ReadInt32, or
            // every later field shifts.
            writer.Write(SideSlope);
            writer.Write(SedimentStorageDepthY2);
            writer.Write(SedimentStorageZoneVolumeBasinSizing);
            writer.Write(TopWidthBasinSizing);
            writer.Write(TopLengthBasinSizing);
            writer.Write(BottomWidthBasinSizing);
            writer.Write(BottomLengthBasinSizing);
            writer.Write(L1Y1);
            writer.Write(L1W1);
        }

        /// <summary>
        /// Reads 18 values in the oldest layout. AverageSurfaceAreaWet, L1Y1 and L1W1 are absent,
        /// so they keep whatever this instance held before the call.
        /// </summary>
        private void deserializeV01(BinaryReader reader)
        {
            this.SettlingZoneDepthDry = reader.ReadDouble();
            this.WidthDry = reader.ReadDouble();
            this.LengthDry = reader.ReadDouble();
            this.AverageSurfaceAreaDry = reader.ReadDouble();
            this.txtL1Y1Dry = reader.ReadDouble();
            this.txtL1W1Dry = reader.ReadDouble();
            this.SettlingDepthwet = reader.ReadDouble();
            this.WidthWet = reader.ReadDouble();
            this.LengthWet = reader.ReadDouble();
            this.txtL1Y1wet = reader.ReadDouble();
            this.txtL1w1Wet = reader.ReadDouble();
            this.SideSlope = reader.ReadInt32();
            this.SedimentStorageDepthY2 = reader.ReadDouble();
            this.SedimentStorageZoneVolumeBasinSizing = reader.ReadDouble();
            this.TopWidthBasinSizing = reader.ReadDouble();
            this.TopLengthBasinSizing = reader.ReadDouble();
            this.BottomWidthBasinSizing = reader.ReadDouble();
            this.BottomLengthBasinSizing = reader.ReadDouble();
        }

        /// <summary>
        /// Same layout as deserializeV01 plus L1Y1 at the end. AverageSurfaceAreaWet and L1W1 keep
        /// their prior values.
        /// </summary>
        private void deserializeV02(BinaryReader reader)
        {
            this.SettlingZoneDepthDry = reader.ReadDouble();
            this.WidthDry = reader.ReadDouble();
            this.LengthDry = reader.ReadDouble();
            this.AverageSurfaceAreaDry = reader.ReadDouble();
            this.txtL1Y1Dry = reader.ReadDouble();
            this.txtL1W1Dry = reader.ReadDouble();
            this.SettlingDepthwet = reader.ReadDouble();
            this.WidthWet = reader.ReadDouble();
            this.LengthWet = reader.ReadDouble();
            this.txtL1Y1wet = reader.ReadDouble();
            this.txtL1w1Wet = reader.ReadDouble();
            this.SideSlope = reader.ReadInt32();
            this.SedimentStorageDepthY2 = reader.ReadDouble();
            this.SedimentStorageZoneVolumeBasinSizing = reader.ReadDouble();
            this.TopWidthBasinSizing = reader.ReadDouble();
            this.TopLengthBasinSizing = reader.ReadDouble();
            this.BottomWidthBasinSizing = reader.ReadDouble();
            this.BottomLengthBasinSizing = reader.ReadDouble();
            this.L1Y1 = reader.ReadDouble();
        }

        /// <summary>
        /// Adds L1W1 after L1Y1. AverageSurfaceAreaWet is still absent and keeps its prior value.
        /// </summary>
        private void deserializeV03(BinaryReader reader)
        {
            this.SettlingZoneDepthDry = reader.ReadDouble();
            this.WidthDry = reader.ReadDouble();
            this.LengthDry = reader.ReadDouble();
            this.AverageSurfaceAreaDry = reader.ReadDouble();
            this.txtL1Y1Dry = reader.ReadDouble();
            this.txtL1W1Dry = reader.ReadDouble();
            this.SettlingDepthwet = reader.ReadDouble();
            this.WidthWet = reader.ReadDouble();
            this.LengthWet = reader.ReadDouble();
            this.txtL1Y1wet = reader.ReadDouble();
            this.txtL1w1Wet = reader.ReadDouble();
            this.SideSlope = reader.ReadInt32();
            this.SedimentStorageDepthY2 = reader.ReadDouble();
            this.SedimentStorageZoneVolumeBasinSizing = reader.ReadDouble();
            this.TopWidthBasinSizing = reader.ReadDouble();
            this.TopLengthBasinSizing = reader.ReadDouble();
            this.BottomWidthBasinSizing = reader.ReadDouble();
            this.BottomLengthBasinSizing = reader.ReadDouble();
            this.L1Y1 = reader.ReadDouble();
            this.L1W1 = reader.ReadDouble();
        }

        /// <summary>
        /// Matches Serialize field for field. AverageSurfaceAreaWet sits between txtL1w1Wet and
        /// SideSlope, the one place this layout differs from deserializeV03 apart from the tail.
        /// </summary>
        private void deserializeV04(BinaryReader reader)
        {
            this.SettlingZoneDepthDry = reader.ReadDouble();
            this.WidthDry = reader.ReadDouble();
            this.LengthDry = reader.ReadDouble();
            this.AverageSurfaceAreaDry = reader.ReadDouble();
            this.txtL1Y1Dry = reader.ReadDouble();
            this.txtL1W1Dry = reader.ReadDouble();
            this.SettlingDepthwet = reader.ReadDouble();
            this.WidthWet = reader.ReadDouble();
            this.LengthWet = reader.ReadDouble();
            this.txtL1Y1wet = reader.ReadDouble();
            this.txtL1w1Wet = reader.ReadDouble();
            this.AverageSurfaceAreaWet = reader.ReadDouble();
            this.SideSlope = reader.ReadInt32();
            this.SedimentStorageDepthY2 = reader.ReadDouble();
            this.SedimentStorageZoneVolumeBasinSizing = reader.ReadDouble();
            this.TopWidthBasinSizing = reader.ReadDouble();
            this.TopLengthBasinSizing = reader.ReadDouble();
            this.BottomWidthBasinSizing = reader.ReadDouble();
            this.BottomLengthBasinSizing = reader.ReadDouble();
            this.L1Y1 = reader.ReadDouble();
            this.L1W1 = reader.ReadDouble();
        }

        /// <summary>
        /// Reads the 4-byte tag and hands the rest to the reader for that layout. Each case returns
        /// at once, so only one layout is applied.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case (int)DALSARIO.Parameters.DALSARIOSerializeVersion.Version100:
                    this.deserializeV01(reader);
                    return;
                case (int)DALSARIO.Parameters.DALSARIOSerializeVersion.Version101:
                    this.deserializeV02(reader);
                    return;
                case (int)DALSARIO.Parameters.DALSARIOSerializeVersion.Version102:
                    this.deserializeV03(reader);
                    return;
                case (int)DALSARIO.Parameters.DALSARIOSerializeVersion.Version2_0_3:
                    this.deserializeV04(reader);
                    return;
                // For an unknown tag only the tag is consumed. Every field stays unchanged, and
                // the record's remaining bytes are left in the stream for the next reader.
                default:
                    return;
            }
        }

        /// <summary>
        /// Copies this instance's state onto target through the shared CopyObject helper.
        /// </summary>
        public void CopyTo(BasinSizing_MSMA2 target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
        }

        /// <summary>
        /// Reverse direction: copies source onto this instance through the same helper.
        /// </summary>
        public void CopyFrom(BasinSizing_MSMA2 source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
