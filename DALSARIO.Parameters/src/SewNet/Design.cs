/*
 * Holds the sewer design settings (gradient, depth, velocity, cover, backdrop, part-full flow and
 * the nested ForceMain and SewageProperties) and shows them in a property grid through the
 * attributes on each property. The constructor stores the pipe types and then calls LoadDefaults,
 * which resets every value, including the two nested objects. Serialize always writes the version
 * 14 layout. Deserialize reads the version number and dispatches to one of fourteen readers; each
 * newer reader mostly extends an older one with fields appended at the end. Fields that an older
 * stream does not contain keep whatever values the instance already held. Several setters enforce
 * ranges, but the readers write the backing fields directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using DALSARIO.Parameters.Converter;
using System.IO;

namespace DALSARIO.Parameters.SewNet
{
    /// <summary>
    /// general sewer design
    /// </summary>
    [TypeConverter(typeof(DALSARIO.Utilities.PropertiesDeluxeTypeConverter))]
    public class Design : IParameter<Design>, IMESSerialize, IMESCopy<Design>
    {
        /// <summary>
        /// constructor
        /// </summary>
        public Design(PipeTypes pipes)
        {
            // Kept as a field because the PartFullCircularPipeFlow getter and setter consult
            // pipe.Equation on every access.
            pipe = pipes;
            
            LoadDefaults();
        }

        /// <summary>
        /// Resets this instance to its default options.
        /// </summary>
        public void LoadDefaults()
        {
            // IterationMethod, InverseGradientInterval, MinDiameter, MaxDiameter, DiameterInterval
            // and Diameters are marked obsolete, but they still get defaults because Serialize
            // writes them and the older readers fill them.
            IterationMethod = IterationType.Both;
            // Values are inverse gradients (1/x), so the minimum 1/200 = 0.005 is shallower than
            // the maximum 1/50 = 0.02; that is why the "minimum" value is the larger number.
            MinInverseGradient = 200;
            MaxInverseGradient = 50;
            InverseGradientInterval = 1;
            MinDiameter = 100;
            MaxDiameter = 300;
            DiameterInterval = 25;
            MinDepth = 1.2;
            // maxDepth_old is kept apart from MaxDepth: Serialize writes it in the old slot after
            // MinDepth, while MaxDepth goes near the end of the record.
            maxDepth_old = 5.0;
            MaxDepth = 4.0;
            MinSewerDepth = 1.2;
            MaxSewerDepth = 4.0;
            MinVelocity = 0.80;
            MaxVelocity = 4.00;
            Diameters = new List<DiameterSet>() 
            { 
                new DiameterSet(){ InnerPipeDiameter = 150, OuterPipeDiameter= 200, MinManholeDiameter = 1200 }, 
                new DiameterSet(){ InnerPipeDiameter = 175, OuterPipeDiameter= 225, MinManholeDiameter = 1200 }, 
                new DiameterSet(){ InnerPipeDiameter = 200, OuterPipeDiameter= 250, MinManholeDiameter = 1200 }, 
                new DiameterSet(){ InnerPipeDiameter = 225, OuterPipeDiameter= 275, MinManholeDiameter = 1350 }, 
                new DiameterSet(){ InnerPipeDiameter = 250, OuterPipeDiameter= 300, MinManholeDiameter = 1350 }, 
                new DiameterSet(){ InnerPipeDiameter = 275, OuterPipeDiameter= 325, MinManholeDiameter = 1500 }, 
                new DiameterSet(){ InnerPipeDiameter = 300, OuterPipeDiameter= 350, MinManholeDiameter = 1500 },
            };
            // The backing fields are assigned directly here, so the setter range checks and the
            // ColebrookWhite test in PartFullCircularPipeFlow do not apply to defaults.
            minCover = 0.3;

            partFullCircularPipeFlow = false;
            depth = 0.75;
            averageFlowDensity = 225;

            angleInletOutlet = 90;

            minBackdrop = 0.75;

            // ForceMain and SewageProperties are created by their property initializers before the
            // constructor body runs, so they exist when LoadDefaults calls them.
            ForceMain.LoadDefaults();
            SewageProperties.LoadDefaults();
        }

        /// <summary>
        /// Holds the maximum depth stored in the earlier stream layout; it is written and read but
        /// not exposed as a property.
        /// </summary>
        private double maxDepth_old;        
        /// <summary>
        /// double value describing minimum cover
        /// </summary>
        public double minCover;
        /// <summary>
        /// Supplies the velocity equation that decides whether part-full flow can be switched on.
        /// </summary>
        private PipeTypes pipe;
        private double averageFlowDensity;
        private double angleInletOutlet;
        private double minBackdrop;
        /// <summary>
        /// Hidden from the property grid; these nested objects are serialized after the flat fields
        /// and read back only by the version 14 reader.
        /// </summary>
        [Browsable(false)]
        public ForceMain ForceMain { get; set; } = new ForceMain();
        [Browsable(false)]
        public SewageProperties SewageProperties { get; set; } = new SewageProperties();

        #region General
        /// <summary>
        /// gets the internal version
        /// </summary>
        internal int Version
        {
            // Serialize writes this number, and Deserialize must have a case for it; raising it
            // requires a new DeserializeVerN that matches the new layout.
            get { return 14; }
        }
        
        /// <summary>
        /// sewer iteration method value
        /// </summary>
        [Category("General")]
        [DisplayName("Iteration Method")]
        [PropertyOrder(1)]
        [Browsable(false)]
        [Obsolete]
        public IterationType IterationMethod { get; set; }
        
        /// <summary>
        /// sewer minimum inverse gradient value
        /// </summary>
        [Category("General")]
        [DisplayName("Minimum Gradient, 1/x")]
        [PropertyOrder(2)]
        public double MinInverseGradient { get; set; }

        /// <summary>
        /// sewer maximum inverse gradient value
        /// </summary>
        [Category("General")]
        [DisplayName("Maximum Gradient, 1/x")]
        [PropertyOrder(3)]
        public double MaxInverseGradient { get; set; }

        /// <summary>
        /// sewer inverse gradient interval value
        /// </summary>
        [Category("General")]
        [DisplayName("Gradient Interval")]
        [PropertyOrder(4)]
        [Browsable(false)]
        [Obsolete]
        public double InverseGradientInterval { get; set; }

        /// <summary>
        /// sewer minimum diameter value
        /// </summary>
        [Category("General")]
        [DisplayName("Minimum Diameter, mm")]
        [PropertyOrder(5)]
        [Browsable(false)]
        [Obsolete]
        public double MinDiameter { get; set; }

        /// <summary>
        /// sewer maximum diameter value
        /// </summary>
        [Category("General")]
        [DisplayName("Maximum Diameter, mm")]
        [PropertyOrder(6)]
        [Browsable(false)]
        [Obsolete]
        public double MaxDiameter { get; set; }

        /// <summary>
        /// sewer diameter interval value
        /// </summary>
        [Category("General")]
        [DisplayName("Diameter Interval")]
        [PropertyOrder(7)]
        [Browsable(false)]
        [Obsolete]
        public double DiameterInterval { get; set; }

        /// <summary>
        /// minimum manhole depth value
        /// </summary>
        [Category("General")]
        [DisplayName("Minimum Manhole Depth, m")]
        [PropertyOrder(8)]
        public double MinDepth { get; set; }

        /// <summary>
        /// maximum manhole depth value
        /// </summary>
        [Category("General")]
        [DisplayName("Maximum Manhole Depth, m")]
        [PropertyOrder(9)]
        public double MaxDepth { get; set; }

        /// <summary>
        /// minimum sewer depth value
        /// </summary>
        [Category("General")]
        [DisplayName("Minimum Sewer Depth, m")]
        [PropertyOrder(10)]
        public double MinSewerDepth { get; set; }

        /// <summary>
        /// maximum sewer depth value
        /// </summary>
        [Category("General")]
        [DisplayName("Maximum Sewer Depth, m")]
        [PropertyOrder(11)]
        public double MaxSewerDepth { get; set; }

        /// <summary>
        /// minimum velocity value
        /// </summary>
        [Category("General")]
        [DisplayName("Minimum Velocity, m/s")]
        [PropertyOrder(12)]
        public double MinVelocity { get; set; }

        /// <summary>
        /// maximum velocity value
        /// </summary>
        [Category("General")]
        [DisplayName("Maximum Velocity, m/s")]
        [PropertyOrder(13)]
        public double MaxVelocity { get; set; }

        /// <summary>
        /// minimum cover
        /// </summary>
        [Category("General")]
        [DisplayName("Minimum cover, m")]
        [PropertyOrder(14)]
        public double MinCover
        {
            // Wraps the public field minCover without validation, so any value, including
            // negatives, is accepted here.
            get { return minCover; }
            set { minCover = value; }
        }

        /// <summary>
        /// average flow density - the base density considered for flow calculation
        /// </summary>
        [Category("General")]
        [DisplayName("Sewage Production Value, L/head/day")]
        [PropertyOrder(15)]
        public double AverageFlowDensity
        {
            get { return averageFlowDensity; }
            // Zero or negative values are ignored and the previous value stays.
            set { if (value > 0)averageFlowDensity = value; }
        }

        /// <summary>
        /// gets or sets angle between inlet and outlet, defaults to 90
        /// </summary>
        [Category("General")]
        [DisplayName("Angle Between Inlet and Outlet Sewer, º")]
        [PropertyOrder(16)]
        public double AngleInletOutlet
        {
            get { return angleInletOutlet; }
            // The value is rounded to a whole degree and wrapped into 0 to 359. For example, 450.4
            // becomes 450 and then 90, and 360 becomes 0. Zero or negative input is ignored.
            set { if (value > 0)angleInletOutlet = Math.Round(value, 0) % 360; }
        }

        /// <summary>
        /// gets or sets minimum backdrop, defaults to 0.75m
        /// </summary>
        [Category("General")]
        [DisplayName("Minimum Depth for Backdrop, m")]
        [PropertyOrder(17)]
        [Description("Drops equal to or more than this value will be indicated as backdrop manhole.")]
        public double MinimumBackdrop
        {
            get { return minBackdrop; }
            // Zero or negative values are ignored; this threshold is described as the drop from
            // which a manhole is marked as a backdrop.
            set { if (value > 0)minBackdrop = value; }
        }
        #endregion

        #region Part-full
        /// <summary>
        /// describes if part full design is on for sewernet
        /// </summary>
        [Category("Part-full Circular Pipe Flow (Gravity Pipes only)")]
        [DisplayName("Part-full Flow Design")]
        [PropertyOrder(1)]
        [Description("Set to Yes to enable part-full flow design in sewer network, No to disable. Can be enabled with Manning or Hazen-Williams equation.")]
        [TypeConverter( typeof(DALSARIO.Parameters.Converter.YesNoConverter))]
        public bool PartFullCircularPipeFlow 
        {
            get 
            {
                // Under ColebrookWhite the property always reports false, whatever the stored
                // field holds.
                if (pipe.Equation == VelocityEquation.ColebrookWhite)
                {
                    return false;
                }

                return partFullCircularPipeFlow; 
            }
            set 
            {
                // Writes are dropped while the equation is ColebrookWhite, and the stored flag is
                // left untouched, so switching to another equation brings back the earlier
                // setting.
                if (pipe.Equation != VelocityEquation.ColebrookWhite)
                {
                    partFullCircularPipeFlow = value; 
                }
            }
        
        }

        private bool partFullCircularPipeFlow;

        /// <summary>
        /// describes the proportional depth for sewernet
        /// </summary>
        [Category("Part-full Circular Pipe Flow (Gravity Pipes only)")]
        [DisplayName("Proportional Depth, d/D")]
        [PropertyOrder(2)]
        [Description("d = depth of flow, D = internal pipe diameter. Value range is 0 < d/D <= 1")]
        public double ProportionalDepth
        {
            get { return depth; }
            // Only 0 < d/D <= 1 is accepted; for example, 0 or 1.2 leave the previous depth
            // unchanged.
            set { if (value>0 && value<=1)depth = value; }
        }

        private double depth;

        #endregion
        
        #region Diameter
        /// <summary>
        /// diameter set
        /// </summary>
        [Browsable(false)]
        [Obsolete("diameters now per pipe type")]
        public List <DiameterSet> Diameters { get; set; }
        #endregion
        #region Serialisation
        /// <summary>
        /// writes the sewer data to the stream
        /// </summary>
        /// <param name="writer">DALSARIOBinaryWriter</param>
        public void Serialize(BinaryWriter writer)
        {
            // The version leads the record so Deserialize can pick the matching reader; the order
            // of the writes below must match DeserializeVer12, DeserializeVer13 and
            // DeserializeVer14.
            writer.Write(Version);
            writer.Write((int)IterationMethod);          
            writer.Write(MinInverseGradient);
            writer.Write(MaxInverseGradient);
            writer.Write(InverseGradientInterval);
            writer.Write(MinDiameter);
            writer.Write(MaxDiameter);
            writer.Write(DiameterInterval);
            writer.Write(MinDepth);
            //keep for file compatibility
            writer.Write(maxDepth_old);
            writer.Write(MinVelocity);
            writer.Write(MaxVelocity);
            // This Int32 sits where DeserializeVer12 reads the DiameterSet count, so the obsolete
            // Diameters list is always stored as empty and reloads as an empty list.
            writer.Write(0);
            writer.Write(minCover);
            // The raw field is written, not the property, so a flag saved while ColebrookWhite is
            // in use keeps its stored value.
            writer.Write(partFullCircularPipeFlow);
            writer.Write(depth);
            writer.Write(averageFlowDensity);
            writer.Write(angleInletOutlet);
            writer.Write(minBackdrop);
            writer.Write(MaxDepth);
            writer.Write(MinSewerDepth);
            writer.Write(MaxSewerDepth);

            // The nested objects follow the flat fields and write their own data; only
            // DeserializeVer14 reads them back.
            ForceMain.Serialize(writer);
            SewageProperties.Serialize(writer);
        }

        /// <summary>
        /// reads the sewer data from the stream
        /// </summary>
        /// <param name="reader">DALSARIOBinaryReader</param>
        public void Deserialize(BinaryReader reader)
        {
            // Deserialize does not call LoadDefaults, so any field missing from an older stream
            // keeps its current value, usually the defaults set by the constructor.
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
                case 12:
                    DeserializeVer12(reader);
                    break;
                case 13:
                    DeserializeVer13(reader);
                    break;
                case 14:
                    DeserializeVer14(reader);
                    break;
                // Any version other than 1 to 14 raises SerializeVersionNotFound before more data
                // is read.
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        /// <summary>
        /// The oldest layout has no maxDepth_old, cover, part-full or later fields.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            IterationMethod         = (IterationType)reader.ReadInt32();
            MinInverseGradient      = reader.ReadDouble();
            MaxInverseGradient      = reader.ReadDouble();
            InverseGradientInterval = reader.ReadDouble();
            MinDiameter             = reader.ReadDouble();
            MaxDiameter             = reader.ReadDouble();
            DiameterInterval        = reader.ReadDouble();
            MinDepth                = reader.ReadDouble();
            MinVelocity             = reader.ReadDouble();
            MaxVelocity             = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader) 
        {

            DeserializeVer1(reader);

            // Versions 2 and 3 carry one trailing boolean that is read only to advance the stream
            // and is then discarded.
            reader.ReadBoolean();
        }

        private void DeserializeVer3(BinaryReader reader)
        {

            IterationMethod                     = (IterationType)reader.ReadInt32();
            MinInverseGradient                  = reader.ReadDouble();
            MaxInverseGradient                  = reader.ReadDouble();
            InverseGradientInterval             = reader.ReadDouble();
            MinDiameter                         = reader.ReadDouble();
            MaxDiameter                         = reader.ReadDouble();
            DiameterInterval                    = reader.ReadDouble();
            MinDepth                            = reader.ReadDouble();
            // Version 3 differs from versions 1 and 2 by this maxDepth_old value between MinDepth
            // and MinVelocity.
            maxDepth_old                               = reader.ReadDouble();
            MinVelocity                         = reader.ReadDouble();
            MaxVelocity                         = reader.ReadDouble();

            reader.ReadBoolean();
        }

        /// <summary>
        /// deserialize version 4
        /// </summary>
        /// <param name="reader">source</param>
        private void DeserializeVer4(BinaryReader reader)
        {
            DeserializeVer3(reader);
            
            // Version 4 follows the version 3 fields, including the discarded boolean, with a
            // count and a list of inner diameters only.
            Diameters = new List<DiameterSet>();

            int count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                DiameterSet ds = new DiameterSet();
                ds.InnerPipeDiameter    = reader.ReadDouble();
                ds.OuterPipeDiameter = ds.InnerPipeDiameter+50;
                // The outer and manhole diameters are derived, and the square root is truncated to
                // an integer before the multiply. For example, inner 150 gives outer 200 and
                // manhole (int)12.25 = 12, times 5 = 60.
                ds.MinManholeDiameter   = (int)Math.Sqrt(ds.InnerPipeDiameter) * 5; 
                Diameters.Add(ds);
            }
        }
        /// <summary>
        /// deserialize version 5
        /// </summary>
        /// <param name="reader">source</param>
        private void DeserializeVer5(BinaryReader reader)
        {
            IterationMethod         = (IterationType)reader.ReadInt32();
            MinInverseGradient      = reader.ReadDouble();
            MaxInverseGradient      = reader.ReadDouble();
            InverseGradientInterval = reader.ReadDouble();
            MinDiameter             = reader.ReadDouble();
            MaxDiameter             = reader.ReadDouble();
            DiameterInterval        = reader.ReadDouble();
            MinDepth                = reader.ReadDouble();
            maxDepth_old            = reader.ReadDouble();
            MinVelocity             = reader.ReadDouble();
            MaxVelocity             = reader.ReadDouble();
          
            Diameters = new List<DiameterSet>();

            int count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                DiameterSet ds = new DiameterSet();
                ds.InnerPipeDiameter = reader.ReadDouble();
                ds.OuterPipeDiameter = ds.InnerPipeDiameter + 50;
                // Same layout as version 3 without the boolean, followed by the diameter list;
                // here the factor is 50, so inner 150 gives 12 × 50 = 600.
                ds.MinManholeDiameter = (int)Math.Sqrt(ds.InnerPipeDiameter) * 50; 
                Diameters.Add(ds);
            }
        }

        /// <summary>
        /// deserialize version 6
        /// </summary>
        /// <param name="reader">source</param>
        private void DeserializeVer6(BinaryReader reader)
        {
            DeserializeVer5(reader);
 
            // Versions 6 to 11 each extend the previous reader by appending fields in the order
            // they were added.
            this.minCover = reader.ReadDouble();
        }

        /// <summary>
        /// deserializes version 7
        /// </summary>
        /// <param name="reader">source</param>
        private void DeserializeVer7(BinaryReader reader)
        {
            DeserializeVer6(reader);

            // Backing fields are set directly, so loaded values bypass the ColebrookWhite test and
            // the 0 < d/D <= 1 check.
            partFullCircularPipeFlow = reader.ReadBoolean();

            depth = reader.ReadDouble();
        }

        /// <summary>
        /// deserializes version 8
        /// </summary>
        /// <param name="reader">source</param>
        private void DeserializeVer8(BinaryReader reader)
        {
            DeserializeVer7(reader);
            averageFlowDensity = reader.ReadDouble();
        }

        private void DeserializeVer9(BinaryReader reader)
        {
            DeserializeVer8(reader);
            angleInletOutlet = reader.ReadDouble();
        }

        /// <summary>
        /// ver 10 deserialiser 
        /// </summary>
        /// <param name="reader">source</param>
        private void DeserializeVer10(BinaryReader reader)
        {
            DeserializeVer9(reader);
            minBackdrop = reader.ReadDouble();
        }

        private void DeserializeVer11(BinaryReader reader)
        {
            DeserializeVer10(reader);
            MaxDepth = reader.ReadDouble();           
        }

        private void DeserializeVer12(BinaryReader reader)
        {
            // Version 12 repeats the flat field order without chaining, and is the first layout in
            // which each DiameterSet reads its own data.
            IterationMethod = (IterationType)reader.ReadInt32();
            MinInverseGradient = reader.ReadDouble();
            MaxInverseGradient = reader.ReadDouble();
            InverseGradientInterval = reader.ReadDouble();
            MinDiameter = reader.ReadDouble();
            MaxDiameter = reader.ReadDouble();
            DiameterInterval = reader.ReadDouble();
            MinDepth = reader.ReadDouble();
            maxDepth_old = reader.ReadDouble();
            MinVelocity = reader.ReadDouble();
            MaxVelocity = reader.ReadDouble();

            Diameters = new List<DiameterSet>();

            int count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                DiameterSet ds = new DiameterSet();

                // Each DiameterSet reads its own fields from the stream, in place of the derived
                // values used by versions 4 and 5.
                ds.Deserialize(reader);

                Diameters.Add(ds);
            }

            this.minCover = reader.ReadDouble();

            partFullCircularPipeFlow = reader.ReadBoolean();

            depth = reader.ReadDouble();

            averageFlowDensity = reader.ReadDouble();

            angleInletOutlet = reader.ReadDouble();

            minBackdrop = reader.ReadDouble();

            // Here MaxDepth is read after minBackdrop, the same position where Serialize writes
            // it.
            MaxDepth = reader.ReadDouble();
        }

        private void DeserializeVer13(BinaryReader reader)
        {
            DeserializeVer12(reader);

            MinSewerDepth = reader.ReadDouble();

            MaxSewerDepth = reader.ReadDouble();
        }

        private void DeserializeVer14(BinaryReader reader)
        {
            DeserializeVer13(reader);
            // The order ForceMain then SewageProperties must match Serialize; both objects already
            // exist because of their property initializers.
            ForceMain.Deserialize(reader);
            SewageProperties.Deserialize(reader);
        }
        #endregion

        #region IMESCopy Design Members

        /// <summary>
        /// Copies this instance to the target
        /// </summary>
        /// <param name="target">targetted Design</param>
        public void CopyTo(Design target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<Design>(this, target);            
        }

        /// <summary>
        /// Copies the source to this instance
        /// </summary>
        /// <param name="source">Design source</param>
        public void CopyFrom(Design source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<Design>(source, this);
        }

        #endregion

    }
}
