/*
 * Holds the OSD design settings edited through a property grid and stores them in a versioned
 * binary form. The constructor sets most values through LoadDefaults; the validated setters
 * silently ignore out-of-range input instead of throwing. Serialize always writes version 10 with
 * the fields in a fixed order. Deserialize reads the version and hands off to a chain of
 * DeserializeVerN methods in which each step runs an older step first and then reads the fields
 * that version added, so a field absent from an older stream keeps whatever value the object held
 * before the call.
 */
using System;
using System.ComponentModel;
using System.IO;
using DALSARIO.Parameters.Converter;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.PondCAD
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaOSD : IMESSerialize, IMESCopy<ParaOSD>
    {
        public ParaOSD()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Writes the backing fields directly, so the setters' checks are bypassed;
        /// SwinburneSSRComputation is not touched here and keeps its current value. Calling this
        /// again on a used object resets only the values listed.
        /// </summary>
        public void LoadDefaults()
        {
            this.rangeDuration              = 5;
            this.noOfRange                  = 12;
            this.addtionalFactor            = 1.2;
            this.freeboard                  = 50;
            this.CalculatePrimaryInlet      = true;
            this.pipeCulvert                = 0.012;
            this.pipeGradient               = 1;
            this.QSwinburnePrimaryChecking  = OSDSwinburneQPrimaryChecking.AgainstPSDOnly;
            this.QTablePrimaryChecking      = OSDTableQChecking.NoChecking;
            this.PreDevTcMethod             = TcCalculationMethod.BransbyWilliamEquation;
            this.ImpvAreaSelection          = OSDImpvAreaSelection.Hectare;
        }
        
        [Category("Q"), DisplayName("Q Primary Checking"), PropertyOrder(1),
        Description("Option to choose to check QPrimary against PSD only, or the lesser of PSD and QPre")]
        public OSDSwinburneQPrimaryChecking QSwinburnePrimaryChecking
        {
            get;
            set;
        }

        [Category("SSR (Applies to Swinburne Method Only)"), DisplayName("SSR Computation"), PropertyOrder(1),
        Description("Option to choose to use PSD or QPre for SSR Computation")]
        public OSDSwinburneSSRComputation SwinburneSSRComputation { get; set; }
        
        public OSDTableQChecking QTablePrimaryChecking { get; set; }

        private int rangeDuration;
        [Category("SSR (Applies to Swinburne Method Only)"), DisplayName("Range of duration (min)"), PropertyOrder(1),
        Description("Time interval for td storm durations.")]
        public int DurationRange
        {
            get { return rangeDuration; }
            // Zero or negative input is dropped without an error: with the default of 5, setting 0
            // or -3 leaves the value at 5.
            set {
                if (value > 0)
                    rangeDuration = value;
            }
        }

        private int noOfRange;
        [Category("SSR (Applies to Swinburne Method Only)"), DisplayName("No. of range"), PropertyOrder(2),
        Description("")]
        public int NoOfRange
        {
            get { return noOfRange; }
            set
            {
                if (value > 0)
                    noOfRange = value;
            }
        }

        private double addtionalFactor;
        [Category("SSR (Applies to Swinburne Method Only)"), DisplayName("Additional Factor"), PropertyOrder(3),
        Description("")]
        public double AdditionalFactor
        {
            get { return addtionalFactor; }
            set
            {
                if (value > 0)
                    addtionalFactor = value;
            }
        }

        [Category(" Primary Inlet"), DisplayName("Include In Calculation"), PropertyOrder(1),
        Description("Enable/disable calculation of primary Inlet."),
        TypeConverter(typeof(YesNoConverter))]
        public bool CalculatePrimaryInlet { get; set; }

        /// <summary>
        /// Unlike the other numeric settings, zero is accepted here; only negative values are
        /// ignored.
        /// </summary>
        private double freeboard;
        [Category("OSD"), DisplayName("Freeboard (mm)"), PropertyOrder(1),
        Description("Freeboard")]
        public double Freeboard
        {
            get { return freeboard; }
            set {
                if (value >= 0)
                    freeboard = value;
            }
        }

        private double pipeCulvert;
        /// <summary>
        /// Browsable(false) hides this and PipeGradient from the property grid, so they change only
        /// through code, defaults or deserialization.
        /// </summary>
        [Browsable(false),
        Category("Outlet Design"),
        DisplayName("Pipe Culvert, n"),
        PropertyOrder(1),
        Description("Default value of pipe culvert.")]
        public double PipeCulvert
        {
            get { return pipeCulvert; }
            set {
                if (value > 0)
                    pipeCulvert = value;
            }
        }

        private double pipeGradient;
        [Browsable(false),
        Category("Outlet Design"),
        DisplayName("Default Pipe Gradient"),
        PropertyOrder(2),
        Description("Default value of pipe gradient.")]
        public double PipeGradient
        {
            get { return pipeGradient; }
            set
            {
                if (value > 0)
                    pipeGradient = value;
            }
        }

        [Category("Design Method"), DisplayName("Pre Dev. Tc Method"), PropertyOrder(2),
        Description("The tc calculation method for pre-dev."),
        TypeConverter(typeof(MSMA_EditionConverter))]
        public TcCalculationMethod PreDevTcMethod { get; set; }

        [Category("Simplified Method"),
         DisplayName("Area"),
         PropertyOrder(3)]
        public OSDImpvAreaSelection ImpvAreaSelection { get; set; }

        #region Serialize & Deserialize

        /// <summary>
        /// The write order is the stream format and must match the chain of DeserializeVer10 down
        /// to DeserializeVer1 exactly: int, int, double, double, bool, double, double, int, then
        /// enum, int, enum, enum. A new field goes at the end together with a version bump and a
        /// new DeserializeVerN.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            // Current format version; Deserialize must have a case for this value, or a file just
            // written can't be read back.
            writer.Write(10);

            // Data Version 1
            writer.Write(rangeDuration);
            writer.Write(noOfRange);
            writer.Write(addtionalFactor);

            // Data Version 2
            writer.Write(freeboard);

            // Data Version 3
            writer.Write(CalculatePrimaryInlet);

            // Data Version 4
            writer.Write(pipeCulvert);
            writer.Write(pipeGradient);

            // Data Version 6
            writer.Write((int)QSwinburnePrimaryChecking);
            
            // Data Version 7

            IMESSerializeHelper.WriteEnum(writer, this.QTablePrimaryChecking);

            // Data Version 8
            writer.Write((int)PreDevTcMethod);

            // Data Version 9
            IMESSerializeHelper.WriteEnum(writer, SwinburneSSRComputation);

            // Data Version 10
            IMESSerializeHelper.WriteEnum(writer, ImpvAreaSelection);
        }

        /// <summary>
        /// Reads the leading version number and picks the matching reader. The version must be the
        /// first Int32 of the object's data, as written by Serialize.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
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

                // Any version outside 1 to 10 throws, leaving whatever fields were already set
                // unchanged, since nothing has been read past the version.
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaOSD.Deserialize");
            }
        }

        /// <summary>
        /// Version 10 is the full layout: everything from version 9 followed by ImpvAreaSelection.
        /// </summary>
        private void DeserializeVer10(BinaryReader reader)
        {
            this.DeserializeVer9(reader);

            this.ImpvAreaSelection = IMESSerializeHelper.ReadEnum<OSDImpvAreaSelection>(reader);
        }
        
        private void DeserializeVer9(BinaryReader reader)
        {
            this.DeserializeVer8(reader);

            this.SwinburneSSRComputation = IMESSerializeHelper.ReadEnum<OSDSwinburneSSRComputation>(reader);
        }

        private void DeserializeVer8(BinaryReader reader)
        {
            this.DeserializeVer7(reader);

            // Data Version 8
            PreDevTcMethod = (TcCalculationMethod)reader.ReadInt32();
        }

        /// <summary>
        /// The IMESSerializeHelper enum readers here and in versions 9 and 10 must pair with the
        /// WriteEnum calls in Serialize, while PreDevTcMethod and QSwinburnePrimaryChecking use
        /// plain Int32 casts; swapping one style for the other changes the bytes read.
        /// </summary>
        private void DeserializeVer7(BinaryReader reader)
        {
            this.DeserializeVer6(reader);

            this.QTablePrimaryChecking = IMESSerializeHelper.ReadEnum<OSDTableQChecking>(reader);
        }

        /// <summary>
        /// Builds on the version 4 layout rather than version 5, so a version 6 stream has no
        /// discarded Int32 after the pipe values; the next Int32 is QSwinburnePrimaryChecking.
        /// </summary>
        private void DeserializeVer6(BinaryReader reader)
        {
            this.DeserializeVer4(reader);

            // The cast does no range check, so an unknown integer becomes an enum value with no
            // named member.
            this.QSwinburnePrimaryChecking = (OSDSwinburneQPrimaryChecking)reader.ReadInt32();
        }

        /// <summary>
        /// Reads into the backing fields rather than the properties, so stored zero or negative
        /// values are kept instead of being ignored as the setters would.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            rangeDuration = reader.ReadInt32();
            noOfRange = reader.ReadInt32();
            addtionalFactor = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            DeserializeVer1(reader);

            freeboard = reader.ReadDouble();
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);

            CalculatePrimaryInlet = reader.ReadBoolean();
        }

        private void DeserializeVer4(BinaryReader reader)
        {
            DeserializeVer3(reader);

            pipeCulvert = reader.ReadDouble();
            pipeGradient = reader.ReadDouble();
        }

        /// <summary>
        /// Version 5 has the version 4 fields followed by one extra Int32 that is read only to
        /// advance the stream and then discarded, leaving QSwinburnePrimaryChecking at its prior
        /// value.
        /// </summary>
        private void DeserializeVer5(BinaryReader reader)
        {
            this.DeserializeVer3(reader);

            this.pipeCulvert = reader.ReadDouble();
            this.pipeGradient = reader.ReadDouble();

            reader.ReadInt32();
        }

        #endregion Serialize & Deserialize

        #region IMESCopy

        /// <summary>
        /// Both copy directions go through Copy.CopyObject, with this object as the source here and
        /// as the target in CopyFrom.
        /// </summary>
        public void CopyTo(ParaOSD target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaOSD source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion IMESCopy
    }
}
