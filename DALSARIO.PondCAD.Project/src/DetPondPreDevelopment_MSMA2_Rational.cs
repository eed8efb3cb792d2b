/*
 * Models the pre-development catchment of a rational-method detention pond project and derives its
 * time of concentration, rainfall intensities and peak flows. The constructor hands the base class
 * a default catchment with 10 pervious and 0 impervious area. TcComputed uses the parent's
 * PreDevTc setting to choose between the Bransby-Williams natural-catchment calculation and
 * overland sheet-flow time plus drain travel time. ComputeTc stores that result in Tc. The
 * intensity, peak-flow and critical-duration members read the stored Tc, so ComputeTc has to run
 * before CalculateRationalPeakFlow for results to follow new inputs. Serialization writes a
 * version tag of 100, then the base data, then five flow-path values in a fixed order.
 */
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.Utilities.Interface;
using System;
using System.IO;

namespace DALSARIO.PondCAD.Project
{
    public sealed class DetPondPreDevelopment_MSMA2_Rational : BaseDetPondDevelopment_MSMA2_Rational, IMESCopy<DetPondPreDevelopment_MSMA2_Rational>
    {
        public DetPondPreDevelopment_MSMA2_Rational(IDetPondProject_MSMA2_Rational parent)
            :base(parent, CreateDefaultCatchment(), setPerviousAllZero:false)
        {
        }

        /// <summary>
        /// Builds a new catchment object on each call, so each instance owns its own. The custom
        /// coefficient fields start as NaN. The standard runoff coefficients are 0.9 and 0.95 for
        /// impervious area and 0.30 and 0.40 for pervious area, for the under-10-year and
        /// over-10-year cases.
        /// </summary>
        private static CatchmentRunoffCoefficient CreateDefaultCatchment()
        {
            return new CatchmentRunoffCoefficient()
            {
                Name = "A",
                PerviousArea = 10,
                ImperviousArea = 0,

                ImperviousLandUse = "Commercial and Business Centres",

                _ImperviousRunoffLess10years = 0.9,
                _customImperviousRunoffLess10years = double.NaN,

                _ImperviousRunoffMore10years = 0.95,
                _customImperviousRunoffMore10years = double.NaN,

                PerviousLandUse = "Forest Cover",

                _PerviousRunoffLess10years = 0.30,
                _customPerviousRunoffLess10years = double.NaN,

                _PerviousRunoffMore10years = 0.40,
                _customPerviousRunoffMore10years = double.NaN,
            };
        }

        /// <summary>
        /// Gets the drain travel time from a PipeFTC fed with DrainageLength and DrainVelocity. A
        /// NaN result is reported as 0, so the sum in TcComputed stays a number when the pipe
        /// calculation yields nothing.
        /// </summary>
        public double DrainTime
        {
            get
            {
                PipeFTC FTC = new PipeFTC();
                FTC.L = this.DrainageLength;
                FTC.V = this.DrainVelocity;
                FTC.Calculate();
                if (double.IsNaN(FTC.Value))
                {
                    return 0.0;
                }
                return FTC.Value;
            }
        }

        /// <summary>
        /// Unlike DrainTime, a NaN from the overland calculator is passed straight through, and it
        /// would make the TcComputed sum NaN.
        /// </summary>
        public double OverlandSheetFlowTravelTime
        {
            get
            {
                OverlandFTC t = new OverlandFTC();
                t.L = this.FlowPathLength;
                t.S = this.FlowPathSlope;
                t.n = this.ManningRoughness;
                t.Calculate();
                return t.Value;
            }
        }

        /// <summary>
        /// Uses the stored Tc, not TcComputed, so input edits do not change the duration until
        /// ComputeTc copies the new value across.
        /// </summary>
        protected override double CriticalStormDuration => this.Tc;

        /// <summary>
        /// Marking the parent InputChanged flags every downstream result as stale once Tc moves.
        /// </summary>
        public override void ComputeTc()
        {
            this.Tc = this.TcComputed;
            _parent.ProjectProgress = ProjectStateEnum.InputChanged;
        }

        /// <summary>
        /// Both sides are rounded to 3 decimals to absorb floating-point drift. For example,
        /// 10.0004 and 9.9996 both round to 10.000 and count as a tally.
        /// </summary>
        public override bool IsCatchmentAreaTally()
        {
            return (Math.Round(_parent.CatchmentArea, 3) == Math.Round(this.totalImperviousArea + this.totalPerviousArea, 3));
        }

        /// <summary>
        /// Does nothing here. This class produces peak flows through CalculateRationalPeakFlow
        /// instead of an inflow hydrograph.
        /// </summary>
        public override void CalcInflowHydrograph()
        {
        }

        /// <summary>
        /// Each Unmodified getter recalculates from the current areas and intensities, and the
        /// result is scaled by ModificationFactor. For example, a factor of 0.8 and an unmodified
        /// flow of 2.5 store 2.0.
        /// </summary>
        public void CalculateRationalPeakFlow()
        {
            this.EffectiveMinorRationalPeakFlow = this.ModificationFactor * this.UnmodifiedMinorFlow;
            this.EffectiveMajorRationalPeakFlow = this.ModificationFactor * this.UnmodifiedMajorFlow;
            this.EffectiveSecondaryRationalPeakFlow = this.ModificationFactor * this.UnmodifiedSecondaryFlow;
        }

        /// <summary>
        /// Uses the secondary pre-development runoff coefficients with the intensity at the stored
        /// Tc. The result is NaN when InputsPassed fails.
        /// </summary>
        public double UnmodifiedSecondaryFlow
        {
            get
            {
                RationalDesignStormPeakFlow panner = new RationalDesignStormPeakFlow();
                return panner.getDesignPeakFlow(
                    this.totalImperviousArea,
                    this.totalPerviousArea,
                    this.secondaryCpreImpervious,
                    this.secondaryCprePervious,
                    this.secondaryRainfallIntensity);
            }
        }

        public double UnmodifiedMajorFlow
        {
            get
            {
                RationalDesignStormPeakFlow panner = new RationalDesignStormPeakFlow();
                return panner.getDesignPeakFlow(
                    this.totalImperviousArea, 
                    this.totalPerviousArea, 
                    this.majorCpreImpervious,
                    this.majorCprePervious,
                    this.majorRainfallIntensity);
            }
        }

        /// <summary>
        /// The minor storm uses minorCImpervious and minorCPervious, while the major and secondary
        /// storms use their *Cpre* coefficients.
        /// </summary>
        public double UnmodifiedMinorFlow
        {
            get
            {
                RationalDesignStormPeakFlow panner = new RationalDesignStormPeakFlow();
                return panner.getDesignPeakFlow(
                    this.totalImperviousArea, 
                    this.totalPerviousArea, 
                    this.minorCImpervious, 
                    this.minorCPervious, 
                    this.minorRainfallIntensity);
            }
        }

        public double FlowPathLength { get; set; } = 400;

        /// <summary>
        /// A slope of zero or less is replaced by 0.01, so setting 0 or -0.5 stores 0.01. The slope
        /// feeds both Tc methods.
        /// </summary>
        public double FlowPathSlope
        {
            get
            {
                return S;
            }
            set
            {
                this.S = value;
                if (S <= 0)
                {
                    S = 0.01;
                }
            }
        }
        public double ManningRoughness { get; set; } = 0.015;

        private double _drainLength = 0.0;

        /// <summary>
        /// Assigns only when the value differs, and has no other side effect, so it behaves like a
        /// plain assignment.
        /// </summary>
        public double DrainageLength
        {
            get
            {
                return this._drainLength;
            }
            set
            {
                if (this._drainLength != value)
                {
                    this._drainLength = value;
                }
            }
        }

        public double DrainVelocity { get; set; } = 0;

        /// <summary>
        /// In the Bransby-Williams branch, AreaInKM2 is always false because InHectare is constant
        /// true, so the parent's CatchmentArea is passed as hectares. The flow path is converted
        /// from metres to kilometres, so the default 400 becomes 0.4. Any other PreDevTc value uses
        /// the overland-plus-drain sum.
        /// </summary>
        public override double TcComputed
        {
            get
            {
                if (this._parent.PreDevTc == TcCalculationMethod.BransbyWilliamEquation)
                {
                    NaturalCatchmentFTC FTC = new NaturalCatchmentFTC();
                    FTC.AreaInKM2 = !this.InHectare;
                    FTC.Area = this._parent.CatchmentArea;
                    FTC.L = Engine.Converter.UnitConverter.FromMToKm(this.FlowPathLength);
                    FTC.S = this.FlowPathSlope;

                    FTC.Calculate();
                    return FTC.Value;
                }
                else
                {
                    return this.OverlandSheetFlowTravelTime + this.DrainTime;
                }
            }
        }

        /// <summary>
        /// Intensities need a non-empty parent State and Location and a catchment area that is not
        /// NaN.
        /// </summary>
        bool InputsPassed
        {
            get
            {
                if (
                    string.IsNullOrEmpty(this._parent.State)
                    || string.IsNullOrEmpty(this._parent.Location)
                    || double.IsNaN(this._parent.CatchmentArea)
                    )
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Returns NaN when inputs are missing. Otherwise it evaluates the minor-storm intensity at
        /// the stored Tc, as the major and secondary getters below do for their storms.
        /// </summary>
        public double minorRainfallIntensity
        {
            get
            {
                if (!this.InputsPassed)
                {
                    return double.NaN;
                }
                return this.MinorRainfallItensity(this.Tc);
            }
        }

        public double majorRainfallIntensity
        {
            get
            {
                if (!this.InputsPassed)
                {
                    return double.NaN;
                }
                return this.MAjorRainfallItensity(this.Tc);
            }
        }

        public double secondaryRainfallIntensity
        {
            get
            {
                if (!this.InputsPassed)
                {
                    return double.NaN;
                }
                return this.SecondaryRainfallItensity(this.Tc);
            }
        }

        /// <summary>
        /// Backing field for FlowPathSlope. Its initial value of 2 bypasses the clamp in the
        /// setter.
        /// </summary>
        double S = 2;

        #region Serialization
        /// <summary>
        /// The write order must match Deser100 exactly: version tag, base data, then length, slope,
        /// roughness, drain length and drain velocity.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            Int32 version = 100;
            writer.Write(version);
            SerializeVer100(writer);
        }
        void SerializeVer100(BinaryWriter writer)
        {
            base.Serialize(writer);
            writer.Write(this.FlowPathLength);
            writer.Write(this.FlowPathSlope);
            writer.Write(this.ManningRoughness);
            writer.Write(this.DrainageLength);
            writer.Write(this.DrainVelocity);
        }

        /// <summary>
        /// An unknown version resets the output and reads nothing more, so the reader stays just
        /// after the tag.
        /// </summary>
        public override void Deserialize(BinaryReader reader)
        {
            Int32 version = reader.ReadInt32();
            switch (version)
            {
                case 100:
                    Deser100(reader);
                    break;
                default:
                    {
                        this.ResetOutput();
                        break;
                    }
            }
        }
        void Deser100(BinaryReader reader)
        {
            base.Deserialize(reader);

            this.FlowPathLength = reader.ReadDouble();
            // Goes through the FlowPathSlope setter, so a stored slope of zero or less comes back
            // as 0.01.
            this.FlowPathSlope = reader.ReadDouble();
            this.ManningRoughness = reader.ReadDouble();
            this.DrainageLength = reader.ReadDouble();
            this.DrainVelocity = reader.ReadDouble();
        }




        #endregion

        public bool InHectare => true;

        /// <summary>
        /// Delegates to Copy.CopyObject. What gets copied depends on that helper.
        /// </summary>
        public void CopyTo(DetPondPreDevelopment_MSMA2_Rational target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(DetPondPreDevelopment_MSMA2_Rational source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
