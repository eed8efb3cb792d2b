/*
 * Holds the detention pond design settings for ParaPond_MSMA2: design method, pond top area
 * limits, freeboard, storm duration trials, outlet coefficients, routing time step and pipe
 * defaults. The property setters range-check their input and keep the old value when the check
 * fails. LoadDefaults, run by the constructor, seeds the starting values. Serialize writes a
 * version-11 binary layout. Deserialize reads the leading version number and dispatches to the
 * reader for that layout; later readers chain onto earlier ones and append their own fields.
 * CopyTo and CopyFrom hand the whole object to Copy.CopyObject.
 */
using System;
using System.IO;
using System.ComponentModel;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using DALSARIO.Parameters.Converter;

namespace DALSARIO.Parameters.PondCAD
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaPond_MSMA2 : IMESSerialize, IMESCopy<ParaPond_MSMA2>
    {
        /// <summary>
        /// These backing fields are written and read directly by Serialize and the DeserializeVer
        /// readers, so values loaded from a stream skip the setters' range checks.
        /// </summary>
        private double freeboard;
        private double pondArea;
        private double minPondArea;
        private double incrementalFactor;
        private int trialNo;
        private int timeStep;
        private double pipeCulvert;
        private int pipeGradient;

        /// <summary>
        /// Hidden from the property grid by Browsable(false). Its default of true comes from the
        /// initializer, not LoadDefaults, so a later LoadDefaults call does not reset it. Only
        /// version 11 streams carry it.
        /// </summary>
        [Browsable(false)]
        public bool ShowPondRoutingTable { get; set; } = true;
        #region constructor

        /// <summary>
        /// Running LoadDefaults here gives a new object full values before any Deserialize call.
        /// Readers for older versions rely on this for the fields their layout does not carry.
        /// </summary>
        public ParaPond_MSMA2()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Assigns the fields directly, so these defaults never pass through the setter range
        /// checks.
        /// </summary>
        public void LoadDefaults()
        {
            freeboard = 300;
            pondArea = 5;
            minPondArea = 3;
            Method = DetMethod._Rational_Method;
            pipeCulvert = 0.012;
            pipeGradient = 1;
            incrementalFactor = 0.5;
            trialNo = 4;
            timeStep = 5;

            PreDevTcMethod = TcCalculationMethod.FriendEquation;

            WeirCoefficientMethod = WeirCoefficientMethod.AutoCalculate;
            OrificePartialFlowMethod = OrificePartialFlowMethod.OrificeFlowEquation;
            WeirCoefficientConstant = 1.7;
            OrificeEquationConstant = 0.6;
        }

        #endregion

        #region design method

        [Category("Design Method")]
        [DisplayName("Method")]
        [PropertyOrder(1)]
        [Description("Design Method for detention pond")]
        [TypeConverter(typeof(MSMA_EditionConverter))]
        [DefaultValue(DetMethod._Time_Area_Method)]
        public DetMethod Method { get; set; }

        [Category("Design Method")]
        [DisplayName("Pre Dev. Tc Method")]
        [PropertyOrder(1)]
        [Description("The tc calculation method for pre-dev.")]
        [TypeConverter(typeof(MSMA_EditionConverter))]
        public TcCalculationMethod PreDevTcMethod { get; set; }

        #endregion

        #region pond sizing

        [Category("Pond Sizing")]
        [DisplayName("Max. Pond Top Area (%)")]
        [PropertyOrder(1)]
        [Description("Suggested maximum pond area as percentage of total area.")]
        [DefaultValue(5d)]
        public double PondArea
        {
            get { return pondArea; }
            set
            {
                // A value outside 0 to 100 is ignored with no error. Setting 150 leaves the
                // previous value, for example 5, in place.
                if (value >= 0 && value <= 100)
                    pondArea = value;
            }
        }

        [Category("Pond Sizing")]
        [DisplayName("Min. Pond Top Area (%)")]
        [PropertyOrder(2)]
        [Description("Suggested minimum pond area as percentage of total area.")]
        [DefaultValue(5d)]
        public double MinPondArea
        {
            get { return minPondArea; }
            set
            {
                // The check covers this field only. Nothing here compares it with PondArea, so the
                // stored minimum can end up above the maximum.
                if (value >= 0 && value <= 100)
                    minPondArea = value;
            }
        }
        [Browsable(false)]
        public double PondAreaInPercentage
        {
            get
            {
                // Turns the percentage into a fraction: the default 5 gives 0.05.
                return pondArea / 100;
            }
        }
        #endregion

        #region secondary outlet

        [Category("Secondary Outlet")]
        [DisplayName("Freeboard (mm)")]
        [PropertyOrder(3)]
        [Description("Freeboard")]
        [DefaultValue(300d)]
        public double Freeboard
        {
            get { return freeboard; }
            set
            {
                // Negative values are dropped. Zero is accepted.
                if (value >= 0)
                    freeboard = value;
            }
        }

        #endregion

        #region storm durations

        [Category("Storm Durations to be considered (Applicable to Rational Method Only)")]
        [DisplayName("incremental Factor to tc")]
        [PropertyOrder(4)]
        [Description("Incremental factor in terms of tc used in storm duration, d = incremental factor x tc")]
        [DefaultValue(0.5)]
        public double IncrementalFactor
        {
            get { return incrementalFactor; }
            set
            {
                // Negative values are dropped. Zero is accepted, unlike TrialNo and TimeStep.
                if (value >= 0)
                    incrementalFactor = value;
            }
        }

        [Category("Storm Durations to be considered (Applicable to Rational Method Only)")]
        [DisplayName("No. of Trial")]
        [PropertyOrder(5)]
        [Description("Control the max trial of storm duration")]
        [DefaultValue(4)]
        public int TrialNo
        {
            get { return trialNo; }
            set
            {
                // The value must be at least 1. Zero or a negative number leaves the current count
                // unchanged.
                if (value > 0)
                    trialNo = value;
            }
        }

        #endregion

        #region pond out design

        [Category("Outlet Design")]
        [DisplayName("Orifice Partial flow method")]
        [PropertyOrder(6)]
        [Description("Use Weir equation ( Q ∝ H^3/2) or orifice equation  ( Q ∝ H^1/2). Only applies to rectangle office at the moment")]
        public OrificePartialFlowMethod OrificePartialFlowMethod { get; set; }

        [Category("Outlet Design")]
        [DisplayName("Weir coefficient method")]
        [PropertyOrder(6)]
        [Description("Either set a constant value, or let the software calculate from a table ( depends on B and H)")]
        public WeirCoefficientMethod WeirCoefficientMethod { get; set; }

        [Category("Outlet Design")]
        [DisplayName("Weir Coefficient")]
        [PropertyOrder(6)]
        [Description("Weir Coefficient ( only used when Weir Coefficient Method is set to constant)")]
        public double WeirCoefficientConstant { get; set; }

        [Category("Outlet Design")]
        [DisplayName("Orifice Coefficient")]
        [PropertyOrder(6)]
        [Description("Orifice equation constant")]
        public double OrificeEquationConstant { get; set; }

        [Category("Level Pool Routing (Applicable to Rational Method Only)")]
        [DisplayName("Time Step (min)")]
        [PropertyOrder(6)]
        [Description("Time step of level pool routing")]
        [DefaultValue(5)]
        public int TimeStep
        {
            get { return timeStep; }
            set
            {
                // The value must be at least 1. Zero or a negative number keeps the previous step.
                if (value > 0)
                    timeStep = value;
            }
        }

        #endregion

        #region pipe design

        [Category("Outlet Design")]
        [DisplayName("Pipe Culvert, n")]
        [PropertyOrder(1)]
        [Description("Default value of pipe culvert.")]
        [Browsable(false)]
        public double PipeCulvert
        {
            get { return pipeCulvert; }
            set
            {
                // The value must be strictly positive. Zero is rejected, unlike Freeboard.
                if (value > 0)
                    pipeCulvert = value;
            }
        }

        [Category("Outlet Design")]
        [DisplayName("Default Pipe Gradient")]
        [PropertyOrder(2)]
        [Description("Default value of pipe gradient.")]
        [Browsable(false)]
        public int PipeGradient
        {
            get { return pipeGradient; }
            set
            {
                // The value must be at least 1. Zero or a negative gradient is ignored.
                if (value > 0)
                    pipeGradient = value;
            }
        }
        #endregion

        #region Serialization

        /// <summary>
        /// The write order must match the read order of the chain DeserializeVer7, Ver8, Ver9,
        /// Ver10, Ver11, or every later read is misaligned. A new field means raising the version,
        /// writing the field last and adding a reader that chains onto DeserializeVer11.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 11;
            writer.Write(version);
            writer.Write(freeboard);
            writer.Write(pondArea);


            writer.Write(pipeCulvert);
            writer.Write(pipeGradient);
            // Enums are stored as their int value. Renumbering enum members changes what saved
            // streams load as.
            writer.Write((int)Method);

            writer.Write(incrementalFactor);
            writer.Write(trialNo);
            writer.Write(timeStep);

            writer.Write(minPondArea);

            writer.Write((int)PreDevTcMethod);

            writer.Write((int)WeirCoefficientMethod);
            writer.Write((int)OrificePartialFlowMethod);
            writer.Write(WeirCoefficientConstant);
            writer.Write(OrificeEquationConstant);

            writer.Write(ShowPondRoutingTable);
        }

        public void Deserialize(BinaryReader reader)
        {
            // The 4-byte version number picks the layout used for every read that follows.
            int version = reader.ReadInt32();

            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                case 3:
                    DeserializeVer3(reader);
                    break;
                case 4:
                    DeserializeVer4(reader);
                    break;
                case 5:
                    DeserializeVer5(reader);
                    break;
                case 6:
                    DeserializeVer6(reader);
                    break;
                case 7:
                    DeserializeVer7(reader);
                    break;
                case 8:
                    DeserializeVer8(reader);
                    break;
                case 9:
                    DeserializeVer9(reader);
                    break;
                case 10:
                    DeserializeVer10(reader);
                    break;
                case 11:
                    DeserializeVer11(reader);
                    break;
                // Any version outside 1 to 11 throws after only the version number has been
                // consumed.
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaPond.Deserialize");
            }
        }

        /// <summary>
        /// Only two fields exist in this layout. The rest keep whatever values the object already
        /// held, which are the LoadDefaults values for a freshly constructed instance.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            freeboard = reader.ReadDouble();
            pondArea = reader.ReadDouble();
        }


        private void DeserializeVer2(BinaryReader reader)
        {
            freeboard = reader.ReadDouble();
            pondArea = reader.ReadDouble();
            // Versions 2 to 4 hold two booleans after pondArea. They are read and discarded only
            // to keep the stream position aligned.
            reader.ReadBoolean();
            reader.ReadBoolean();
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            pipeCulvert = reader.ReadDouble();
            // Version 3 stored the gradient as a double. The cast truncates it, so 1.9 becomes 1.
            pipeGradient = (int)reader.ReadDouble();
        }

        private void DeserializeVer4(BinaryReader reader)
        {
            // Shares the version 2 prefix with version 3 but reads the gradient as an Int32.
            DeserializeVer2(reader);
            pipeCulvert = reader.ReadDouble();
            pipeGradient = reader.ReadInt32();
        }

        /// <summary>
        /// From this version on, the two discarded booleans of versions 2 to 4 are no longer in the
        /// stream.
        /// </summary>
        private void DeserializeVer5(BinaryReader reader)
        {
            freeboard = reader.ReadDouble();
            pondArea = reader.ReadDouble();
            pipeCulvert = reader.ReadDouble();
            pipeGradient = reader.ReadInt32();
        }

        private void DeserializeVer6(BinaryReader reader)
        {
            freeboard = reader.ReadDouble();
            pondArea = reader.ReadDouble();
            pipeCulvert = reader.ReadDouble();
            pipeGradient = reader.ReadInt32();
            // Casting an int to an enum does no range check, so an unknown number is kept as is.
            Method = (DetMethod)reader.ReadInt32();
        }

        private void DeserializeVer7(BinaryReader reader)
        {
            freeboard = reader.ReadDouble();
            pondArea = reader.ReadDouble();
            pipeCulvert = reader.ReadDouble();
            pipeGradient = reader.ReadInt32();
            Method = (DetMethod)reader.ReadInt32();

            incrementalFactor = reader.ReadDouble();
            trialNo = reader.ReadInt32();
            timeStep = reader.ReadInt32();
        }

        /// <summary>
        /// Reads the full version 9 layout first, then the four outlet design settings in the same
        /// order Serialize writes them.
        /// </summary>
        private void DeserializeVer10(BinaryReader reader)
        {
            DeserializeVer9(reader);

            WeirCoefficientMethod = (WeirCoefficientMethod)reader.ReadInt32();
            OrificePartialFlowMethod = (OrificePartialFlowMethod)reader.ReadInt32();
            WeirCoefficientConstant = reader.ReadDouble();
            OrificeEquationConstant = reader.ReadDouble();
        }

        private void DeserializeVer11(BinaryReader reader)
        {
            // Version 11 is the version 10 layout plus one trailing boolean.
            DeserializeVer10(reader);

            ShowPondRoutingTable = reader.ReadBoolean();
        }

        /// <summary>
        /// Version 9 is the version 8 layout plus the pre-development tc method.
        /// </summary>
        private void DeserializeVer9(BinaryReader reader)
        {
            DeserializeVer8(reader);
            PreDevTcMethod = (TcCalculationMethod)reader.ReadInt32();
        }

        /// <summary>
        /// Version 8 is the version 7 layout plus minPondArea.
        /// </summary>
        private void DeserializeVer8(BinaryReader reader)
        {
            DeserializeVer7(reader);
            minPondArea = reader.ReadDouble();
        }
        #endregion

        #region IMESCopy Members
        /// <summary>
        /// Copies through Copy.CopyObject with this object as the source.
        /// </summary>
        public void CopyTo(ParaPond_MSMA2 target)
        {
            Copy.CopyObject(this, target);
        }

        /// <summary>
        /// Copies through Copy.CopyObject with this object as the target.
        /// </summary>
        public void CopyFrom(ParaPond_MSMA2 source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }
}
