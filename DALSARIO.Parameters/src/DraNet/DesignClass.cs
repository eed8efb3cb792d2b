/*
 * Design parameters for drain sizing, shown in a property grid and saved in a versioned binary
 * form. LoadDefaults sets every property, and the constructor calls it. Update makes two
 * properties read-only depending on the values of other properties. Serialize always writes the
 * layout of the current Version. Deserialize keeps a reader for each format from 1 to 14. Most of
 * these readers build on the one before them, and fields a format lacks keep their current values.
 * The two converters at the end turn the flow-method enums into display text and back for the
 * grid.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.Parameters.Converter;

namespace DALSARIO.Parameters.DraNet
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class Design : IParameter<Design>, IMESSerialize, IMESCopy<Design>
    {
        #region construction
        public Design()
        {
            LoadDefaults();
        }
        /// <summary>
        /// Sets every property except the computed ones. Deserialize never calls this, so values
        /// loaded from an older format sit on top of these defaults, or on top of whatever the
        /// object held before.
        /// </summary>
        public void LoadDefaults()
        {
            Edition = MSMA._2nd_Edition;
            MinInverseGradient = 200;
            MaxInverseGradient = 50;
            InverseGradientInterval = 1;
            MaxDepth = 5.0;
            MinVelocity = 0.8;
            MaxVelocity = 4.0;

            CascadingDrainApply = false;
            CascadingDrop = 150;

            AverageDrainVelocity = 1.0;
            DrainFlowMethod = DrainFlowMethod.ConstantAverageVelocity;
            PeakFlowMethod = PeakFlowMethod.CatchmentAreas;

            MinCoverCulvert = 1.2;
            MaxDepthCulvert = 6.0;
            MaxDepthOpenDrain = 6.0;

            MaxGroundLevelGradient = 50;
            Engine = EngineEnum.Native;
            IncludeWall = false;
            IncludeArealReductor = true;
        }

        #endregion

        /// <summary>
        /// This is a constant, so Serialize always takes the version-14 branch. Raising it requires
        /// a new Serialize and Deserialize pair and new switch cases in both.
        /// </summary>
        [Browsable(false)]
        public int Version { get { return 14; } }

        /// <summary>
        /// The leading tab characters are part of the category string. A property only joins an
        /// existing category if its category string has the same number of tabs.
        /// </summary>
        [Category("\t\tDesign Manual")]
        [DisplayName("MSMA")]
        [Description("Urban Stormwater Management Manual for Malaysia")]
        [PropertyOrder(1)]
        [TypeConverter(typeof(MSMA_EditionConverter))]
        public MSMA Edition { get; set; }

        [Category("\tGeneral")]
        [DisplayName("Engine")]
        [PropertyOrder(0)]
        [ReadOnly(true)]
        public EngineEnum Engine { get; set; }

        [Category("\tGeneral")]
        [DisplayName("Include Wall Height")]
        [Description("Include additional wall height in drain volume calculation.")]
        [PropertyOrder(0)]
        [TypeConverter(typeof(YesNoConverter))]
        public bool IncludeWall { get; set; }

        /// <summary>
        /// This property and the other properties marked Obsolete are hidden from the grid, but
        /// every serialize layout still writes them and every reader still reads them. Removing one
        /// would shift every field after it in the stream.
        /// </summary>
        [Category("\tGeneral")]
        [DisplayName("Minimum Gradient, 1/x")]
        [Description("Iteration will be based on value set. This parameter has no effect on gradient defined by user.")]
        [Browsable(false)]
        [PropertyOrder(2)]
        [Obsolete]
        public double MinInverseGradient { get; set; }

        [Category("\tGeneral")]
        [DisplayName("Maximum Gradient, 1/x")]
        [Description("Iteration will be based on value set. This parameter has no effect on gradient defined by user.")]
        [Browsable(false)]
        [PropertyOrder(3)]
        [Obsolete]
        public double MaxInverseGradient { get; set; }

        [Category("\tGeneral")]
        [DisplayName("Gradient Interval")]
        [Browsable(false)]
        [PropertyOrder(4)]
        [Obsolete]
        public double InverseGradientInterval { get; set; }

        [Category("\tGeneral")]
        [DisplayName("Min Cover of Culvert, m")]
        [PropertyOrder(5)]
        public double MinCoverCulvert { get; set; }

        [Category("\tGeneral")]
        [DisplayName("Maximum Depth, m")]
        [Browsable(false)]
        [PropertyOrder(6)]
        [Obsolete]
        public double MaxDepth { get; set; }

        [Category("\tGeneral")]
        [DisplayName("Max Depth of Culvert, m")]
        [Description("Maximum invert level of pipe culvert and box culvert.")]
        [PropertyOrder(7)]
        public double MaxDepthCulvert { get; set; }

        [Category("\tGeneral")]
        [DisplayName("Max Depth of Open Drain, m")]
        [Description("Maximum invert level of open drain.")]
        [PropertyOrder(8)]
        public double MaxDepthOpenDrain { get; set; }

        [Category("\tGeneral")]
        [DisplayName("Minimum Velocity, m/s")]
        [PropertyOrder(9)]
        public double MinVelocity { get; set; }

        [Category("\tGeneral")]
        [DisplayName("Maximum Velocity, m/s")]
        [PropertyOrder(10)]
        public double MaxVelocity { get; set; }

        [Category("\tGeneral")]
        [DisplayName("Apply Cascading Drain")]
        [PropertyOrder(11)]
        [TypeConverter(typeof(YesNoConverter))]
        public bool CascadingDrainApply { get; set; }

        /// <summary>
        /// PropertyAttributesProvider("Update") names the Update method below, which sets this
        /// property's read-only state.
        /// </summary>
        [Category("\tGeneral")]
        [DisplayName("Maximum Ground Level Gradient, 1/x")]
        [PropertyAttributesProvider("Update")]
        [PropertyOrder(12)]
        public double MaxGroundLevelGradient { get; set; }

        [Category("\tGeneral")]
        [DisplayName("Cascading Drop, mm")]
        [PropertyOrder(13)]
        public double CascadingDrop { get; set; }

        [Category("\t\tDrain Flow Time")]
        [DisplayName("Method")]
        [PropertyOrder(1)]
        [TypeConverter(typeof(DrainFlowMethodConverter))]
        [Description("1) Constant Average Velocity: td = L/V\n" +
         "2) Manning's Equation: based on selected drain physical properties, back calculation will be carried out to determine td automatically.")]
        public DrainFlowMethod DrainFlowMethod { get; set; }

        /// <summary>
        /// This value is made read-only by Update while the Manning method is selected.
        /// </summary>
        [Category("\t\tDrain Flow Time")]
        [DisplayName("Average Drain Velocity, m/s")]
        [PropertyAttributesProvider("Update")]
        [PropertyOrder(2)]
        public double AverageDrainVelocity { get; set; }
 
        [Category("Cummulative Peak Flow")]
        [DisplayName("Method")]
        [TypeConverter(typeof(PeakFlowMethodConverter))]
        [Description("Cumulative Peak Flow can be calculated either from summation of catchment areas or peak flows.")]
        [PropertyOrder(1)]
        public PeakFlowMethod PeakFlowMethod { get; set; }

        [Category("\t\tIDF")]
        [DisplayName("Include Areal Reduction Factor for huge catchment")]
        [PropertyOrder(2)]
        public bool IncludeArealReductor { get; set; }

        /// <summary>
        /// True only for PeakFlows. For CatchmentAreas it is false.
        /// </summary>
        [Browsable(false)]
        public bool isPeakFlowCumulativeMethod => PeakFlowMethod == PeakFlowMethod.PeakFlows;

        /// <summary>
        /// Only two property names are handled. Every other property falls through unchanged, so
        /// adding a new dependent property needs both a case here and the attribute on that
        /// property.
        /// </summary>
        public void Update(PropertyAttributes prop)
        {
            switch (prop.Name)
            {
                case "AverageDrainVelocity":
                    {
                        prop.IsReadOnly = DrainFlowMethod == DrainFlowMethod.ManningEquation;
                        break;
                    }
                case "MaxGroundLevelGradient":
                    {
                        // For example, when CascadingDrainApply is false, MaxGroundLevelGradient
                        // is locked in the grid.
                        prop.IsReadOnly = !CascadingDrainApply;
                        break;
                    }
            }
        }

        /// <summary>
        /// The version int is written first, so Deserialize can choose the matching reader.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            writer.Write(Version);

            // The version-14 layout, including its leading int 14, takes 119 bytes. The six
            // doubles are 48 bytes. The cascade bool and drop are 9. The average velocity and the
            // two method ints are 16. The three culvert and drain depths are 24. Edition is 4, the
            // gradient 8, Engine 4, and the two bools 2.
            switch (Version)
            {
                case 1: Serialize1(writer); break;
                case 2: Serialize2(writer); break;
                case 3: Serialize3(writer); break;
                case 4: Serialize4(writer); break;
                case 5: Serialize5(writer); break;
                case 6: Serialize6(writer); break;
                case 7: Serialize7(writer); break;
                case 8: Serialize8(writer); break;
                case 9: Serialize9(writer); break;
                case 10: Serialize10(writer); break;
                case 11: Serialize11(writer); break;
                case 12: Serialize12(writer); break;
                case 13: Serialize13(writer); break;
                case 14: Serialize14(writer); break;

                default: throw new DALSARIO.Utilities.SerializeVersionNotFound(Version);
            };
        }
        /// <summary>
        /// This is format 1. Format 1, and every format built on it through format 7, starts with
        /// an int 0 after the outer version. The layout has one int and six doubles, and the fourth
        /// double is a fixed constant rather than a property.
        /// </summary>
        private void Serialize1(System.IO.BinaryWriter binaryWriter)
        {
            const int version = 0;
            binaryWriter.Write(version);

            binaryWriter.Write(MinInverseGradient);
            binaryWriter.Write(MaxInverseGradient);
            binaryWriter.Write(InverseGradientInterval);
            // Deserialize1 reads this slot and discards it, so only its position matters.
            binaryWriter.Write(0.3);
            binaryWriter.Write(MinVelocity);
            binaryWriter.Write(MaxVelocity);
        }
        /// <summary>
        /// Formats 2 to 7 each write the previous format and then append one field. For example,
        /// format 4 is format 3 followed by AverageDrainVelocity.
        /// </summary>
        private void Serialize2(System.IO.BinaryWriter binaryWriter)
        {
            Serialize1(binaryWriter);
            binaryWriter.Write(MaxDepth);
        }
        private void Serialize3(System.IO.BinaryWriter writer)
        {
            Serialize2(writer);

            writer.Write(CascadingDrainApply);
            writer.Write(CascadingDrop);
        }
        private void Serialize4(System.IO.BinaryWriter writer)
        {
            Serialize3(writer);
            writer.Write(AverageDrainVelocity);
        }
        private void Serialize5(System.IO.BinaryWriter writer)
        {
            Serialize4(writer);
            // This constant is written only to fill a slot, and Deserialize5 discards it on read.
            writer.Write(6.0);
        }
        private void Serialize6(System.IO.BinaryWriter writer)
        {
            Serialize5(writer);

            writer.Write((int)DrainFlowMethod);
        }
        private void Serialize7(System.IO.BinaryWriter writer)
        {
            Serialize6(writer);

            writer.Write((int)PeakFlowMethod);
        }
        /// <summary>
        /// Format 8 starts a new flat layout. It still begins with an int 0, but it drops the fixed
        /// 0.3 slot and the 6.0 slot. Its field order is the one that later formats keep.
        /// </summary>
        private void Serialize8(System.IO.BinaryWriter writer)
        {
            const int version = 0;
            writer.Write(version);

            writer.Write(MinInverseGradient);
            writer.Write(MaxInverseGradient);
            writer.Write(InverseGradientInterval);
            writer.Write(MinVelocity);
            writer.Write(MaxVelocity);
            writer.Write(MaxDepth);

            writer.Write(CascadingDrainApply);
            writer.Write(CascadingDrop);

            writer.Write(AverageDrainVelocity);
            writer.Write((int)DrainFlowMethod);
            writer.Write((int)PeakFlowMethod);

            writer.Write(MinCoverCulvert);
            writer.Write(MaxDepthCulvert);
            writer.Write(MaxDepthOpenDrain);
        }
        /// <summary>
        /// Format 9 puts Edition in front of the whole format-8 block, including format 8's leading
        /// int.
        /// </summary>
        private void Serialize9(System.IO.BinaryWriter writer)
        {
            writer.Write((int)Edition);
            Serialize8(writer);
        }
        private void Serialize10(System.IO.BinaryWriter writer)
        {
            Serialize9(writer);

            writer.Write(MaxGroundLevelGradient);
        }
        private void Serialize11(System.IO.BinaryWriter writer)
        {
            Serialize10(writer);

            writer.Write((int)Engine);
        }
        private void Serialize12(System.IO.BinaryWriter writer)
        {
            Serialize11(writer);
            writer.Write(IncludeWall);
        }
        /// <summary>
        /// Format 14 is format 13 with IncludeArealReductor appended.
        /// </summary>
        private void Serialize14(System.IO.BinaryWriter writer)
        {
            Serialize13(writer);
            writer.Write(IncludeArealReductor);
        }
        /// <summary>
        /// Format 13 has no leading int 0, and it moves Edition so that it follows
        /// MaxDepthOpenDrain. Its field order must stay identical to Deserialize13.
        /// </summary>
        private void Serialize13(System.IO.BinaryWriter writer)
        {
            writer.Write(MinInverseGradient);
            writer.Write(MaxInverseGradient);
            writer.Write(InverseGradientInterval);
            writer.Write(MinVelocity);
            writer.Write(MaxVelocity);
            writer.Write(MaxDepth);

            writer.Write(CascadingDrainApply);
            writer.Write(CascadingDrop);

            writer.Write(AverageDrainVelocity);
            writer.Write((int)DrainFlowMethod);
            writer.Write((int)PeakFlowMethod);

            writer.Write(MinCoverCulvert);
            writer.Write(MaxDepthCulvert);
            writer.Write(MaxDepthOpenDrain);

            writer.Write((int)Edition);

            writer.Write(MaxGroundLevelGradient);

            // Engine is written, but every reader from format 11 onward discards it and sets
            // Native.
            writer.Write((int)Engine);
            writer.Write(IncludeWall);
        }
        /// <summary>
        /// An unknown version throws before any property is changed. Each reader consumes exactly
        /// the bytes its writer produced.
        /// </summary>
        public void Deserialize(System.IO.BinaryReader reader)
        {
            Int32 version = reader.ReadInt32();

            switch (version)
            {
                case 1: Deserialize1(reader); break;
                case 2: Deserialize2(reader); break;
                case 3: Deserialize3(reader); break;
                case 4: Deserialize4(reader); break;
                case 5: Deserialize5(reader); break;
                case 6: Deserialize6(reader); break;
                case 7: Deserialize7(reader); break;
                case 8: Deserialize8(reader); break;
                case 9: Deserialize9(reader); break;
                case 10: Deserialize10(reader); break;
                case 11: Deserialize11(reader); break;
                case 12: Deserialize12(reader); break;
                case 13: Deserialize13(reader); break;
                case 14: Deserialize14(reader); break;
                default: throw new DALSARIO.Utilities.SerializeVersionNotFound(version);
            };
        }
        /// <summary>
        /// Reads format 1. The first int and the fourth double are read and discarded to keep the
        /// reader aligned.
        /// </summary>
        private void Deserialize1(System.IO.BinaryReader binaryReader)
        {
            binaryReader.ReadInt32();
            MinInverseGradient = binaryReader.ReadDouble();
            MaxInverseGradient = binaryReader.ReadDouble();
            InverseGradientInterval = binaryReader.ReadDouble();
            binaryReader.ReadDouble();
            MinVelocity = binaryReader.ReadDouble();
            MaxVelocity = binaryReader.ReadDouble();
        }
        private void Deserialize2(System.IO.BinaryReader binaryReader)
        {
            Deserialize1(binaryReader);
            // Formats 2 to 7 each call the previous reader and then read their added field. So
            // loading format 7 leaves MinCoverCulvert, the two depth limits, Edition,
            // MaxGroundLevelGradient, IncludeWall and IncludeArealReductor at their current
            // values.
            MaxDepth = binaryReader.ReadDouble();
        }
        private void Deserialize3(System.IO.BinaryReader binaryReader)
        {
            Deserialize2(binaryReader);
            CascadingDrainApply = binaryReader.ReadBoolean();
            CascadingDrop = binaryReader.ReadDouble();
        }
        private void Deserialize4(System.IO.BinaryReader binaryReader)
        {
            Deserialize3(binaryReader);
            AverageDrainVelocity = binaryReader.ReadDouble();
        }
        private void Deserialize5(System.IO.BinaryReader binaryReader)
        {
            Deserialize4(binaryReader);
            // This reads the constant 6.0 written by Serialize5 and discards it.
            binaryReader.ReadDouble();
        }
        private void Deserialize6(System.IO.BinaryReader binaryReader)
        {
            Deserialize5(binaryReader);
            DrainFlowMethod = (DrainFlowMethod)binaryReader.ReadInt32();
        }
        private void Deserialize7(System.IO.BinaryReader binaryReader)
        {
            Deserialize6(binaryReader);
            PeakFlowMethod = (PeakFlowMethod)binaryReader.ReadInt32();
        }
        /// <summary>
        /// Mirrors Serialize8. The leading int is read and ignored.
        /// </summary>
        private void Deserialize8(System.IO.BinaryReader binaryReader)
        {
            binaryReader.ReadInt32(); // dummy version
            
            MinInverseGradient = binaryReader.ReadDouble();
            MaxInverseGradient = binaryReader.ReadDouble();
            InverseGradientInterval = binaryReader.ReadDouble();
            MinVelocity = binaryReader.ReadDouble();
            MaxVelocity = binaryReader.ReadDouble();
            MaxDepth = binaryReader.ReadDouble();

            CascadingDrainApply = binaryReader.ReadBoolean();
            CascadingDrop = binaryReader.ReadDouble();

            AverageDrainVelocity = binaryReader.ReadDouble();
            DrainFlowMethod = (DrainFlowMethod)binaryReader.ReadInt32();
            PeakFlowMethod = (PeakFlowMethod)binaryReader.ReadInt32();

            MinCoverCulvert = binaryReader.ReadDouble();
            MaxDepthCulvert = binaryReader.ReadDouble();
            MaxDepthOpenDrain = binaryReader.ReadDouble();
        }
        /// <summary>
        /// Edition comes before the format-8 block here, as Serialize9 writes it.
        /// </summary>
        private void Deserialize9(System.IO.BinaryReader reader)
        {
            Edition = (MSMA)reader.ReadInt32();
            Deserialize8(reader);
        }
        private void Deserialize10(System.IO.BinaryReader reader)
        {
            Deserialize9(reader);
            MaxGroundLevelGradient = reader.ReadDouble();
        }
        private void Deserialize11(System.IO.BinaryReader reader)
        {
            Deserialize10(reader);
            // The stored Engine value is discarded and Native is forced. This matches the
            // read-only Engine property.
            reader.ReadInt32();
            Engine = EngineEnum.Native;
        }
        private void Deserialize12(System.IO.BinaryReader reader)
        {
            Deserialize11(reader);
            IncludeWall = reader.ReadBoolean();
        }
        /// <summary>
        /// Format 14 is read by format 13's reader followed by one boolean.
        /// </summary>
        private void Deserialize14(System.IO.BinaryReader reader)
        {
            Deserialize13(reader);
            IncludeArealReductor = reader.ReadBoolean();
        }
        /// <summary>
        /// Field for field, this matches Serialize13. It has no leading int, and Edition appears
        /// after MaxDepthOpenDrain.
        /// </summary>
        private void Deserialize13(System.IO.BinaryReader binaryReader)
        {
            MinInverseGradient = binaryReader.ReadDouble();
            MaxInverseGradient = binaryReader.ReadDouble();
            InverseGradientInterval = binaryReader.ReadDouble();
            MinVelocity = binaryReader.ReadDouble();
            MaxVelocity = binaryReader.ReadDouble();
            MaxDepth = binaryReader.ReadDouble();

            CascadingDrainApply = binaryReader.ReadBoolean();
            CascadingDrop = binaryReader.ReadDouble();

            AverageDrainVelocity = binaryReader.ReadDouble();
            DrainFlowMethod = (DrainFlowMethod)binaryReader.ReadInt32();
            PeakFlowMethod = (PeakFlowMethod)binaryReader.ReadInt32();

            MinCoverCulvert = binaryReader.ReadDouble();
            MaxDepthCulvert = binaryReader.ReadDouble();
            MaxDepthOpenDrain = binaryReader.ReadDouble();

            Edition = (MSMA)binaryReader.ReadInt32();

            MaxGroundLevelGradient = binaryReader.ReadDouble();

            // The stored Engine int is skipped in the same way as in Deserialize11.
            binaryReader.ReadInt32();
            Engine = EngineEnum.Native;
            IncludeWall = binaryReader.ReadBoolean();
        }

        /// <summary>
        /// Copying goes through the shared helper. CopyTo passes this object as the source, and
        /// CopyFrom passes this object as the target.
        /// </summary>
        public void CopyTo(Design target) { Utilities.Interface.Copy.CopyObject(this, target); }
        public void CopyFrom(Design source) { Utilities.Interface.Copy.CopyObject(source, this); }
    }

    /// <summary>
    /// Lets the property grid show and accept readable names for DrainFlowMethod. The strings in
    /// ConvertFrom must match the strings in ConvertTo, or a value chosen in the grid will not
    /// parse back.
    /// </summary>
    internal class DrainFlowMethodConverter : System.ComponentModel.EnumConverter
    {
        public DrainFlowMethodConverter() : base(typeof(DrainFlowMethod)) { }

        /// <summary>
        /// Only strings are accepted as input.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // A string that matches neither display name falls through to the base
                // EnumConverter, which handles it as an enum member name.
                switch ((string)value)
                {
                    case "Constant Average Velocity": return DrainFlowMethod.ConstantAverageVelocity;
                    case "Manning's Equation": return DrainFlowMethod.ManningEquation;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// This returns true for every destination type. ConvertTo below still returns the display
        /// string for the two known values, whatever type was asked for.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is DrainFlowMethod)
            {
                switch ((DrainFlowMethod)value)
                {
                    case DrainFlowMethod.ConstantAverageVelocity: return "Constant Average Velocity";
                    case DrainFlowMethod.ManningEquation: return "Manning's Equation";
                }
            }
            // Values that are not DrainFlowMethod, or members without a case, go to the base
            // converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
    /// <summary>
    /// Works the same way as DrainFlowMethodConverter, for PeakFlowMethod with the names "Catchment
    /// Areas" and "Peak Flows". Each display string appears in both ConvertFrom and ConvertTo, and
    /// the two copies must stay identical.
    /// </summary>
    internal class PeakFlowMethodConverter : System.ComponentModel.EnumConverter
    {
        public PeakFlowMethodConverter() : base(typeof(PeakFlowMethod)) { }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                switch ((string)value)
                {
                    case "Catchment Areas": return PeakFlowMethod.CatchmentAreas;
                    case "Peak Flows": return PeakFlowMethod.PeakFlows;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // This returns true for any destination type. ConvertTo answers with the display
            // string for the two known members and defers to the base converter otherwise.
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is PeakFlowMethod)
            {
                switch ((PeakFlowMethod)value)
                {
                    case PeakFlowMethod.CatchmentAreas: return "Catchment Areas";
                    case PeakFlowMethod.PeakFlows: return "Peak Flows";
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
