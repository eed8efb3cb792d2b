/*
 * Holds analysis settings (flow factors, residual pressure and headloss limits, velocity checks,
 * draw-off table labels) that a property grid edits and that are saved in a versioned binary form.
 * The constructor fills most settings through LoadDefaults, so a new object has values before
 * Deserialize overwrites any of them. Serialize always writes version 13 followed by the fields in
 * one fixed order. Deserialize reads the version and hands the rest of the stream to a matching
 * reader; most readers call the previous version's reader first and then read the fields that
 * version appended. Fields a stored version lacks keep whatever value the object already held.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using DALSARIO.Parameters.LoopWin.Editors;
using DALSARIO.Parameters.Converter;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.Parameters.LoopWin
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class Analysis : IMESSerialize, IMESCopy<Analysis> 
    {
        #region constructor(s)
        public Analysis() 
        {
            // Filling defaults here means that loading an older version leaves the fields it lacks
            // at these values rather than at zero.
            LoadDefaults();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Resets the settings to their starting values. AverageFlowFactor, IncludeAverageFlow and
        /// HeadlossFormula are not touched, so they keep their current values: on a new object that
        /// is 0, false and the enum's zero value.
        /// </summary>
        public void LoadDefaults()
        {
            MaxUnbalance = 0.0002;            
            MinimumResidualPressureAverage = 7.5;
            MinimumResidualPressurePeak = 7.5;
            MinimumResidualPressureFire = 7.5;
            MaximumResidualPressure = 30.0;
            PeakFlowFactor = 2.5;
            FireFlowFactor = 1.0;
            FireFlowWaterDemand = 22.7;
            FireFlowSupplyLevel = SupplyLevel.GL;
            MaxHeadLossPerKMAverageFlow = 2.0;
            MaxHeadLossPerKMPeakFlow = 2.0;
            MaxHeadLossPerKMFireFlow = 15.0;
            CheckVelocity = true;
            LowVelocityLimit = 0.3;
            HighVelocityLimit = 2.0;
            NodeSourceVerifcationTolerance = 0.01;
            CriticalNodeIdentification = false;
            // Starts the draw-off table with a new list of the values EnumUtils.GetValues returns
            // for DrawOffLabel, so this object holds its own list.
            DrawOffLabelOrder = new List<DrawOffLabel>(EnumUtils.GetValues<DrawOffLabel>());
            TankSupplyLevel = TankHSL.None;
        }

        /// <summary>
        /// The write order is the format. It must stay identical to the read order of
        /// DeserializeVer13, which chains back through versions 12 to 6. A new field belongs at the
        /// end, together with a higher version number and a new reader. DrawOffLabelOrder must not
        /// be null, because its Count is read.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            //Version 13
            int version = 13;
            // The leading version number is what lets Deserialize pick the reader that matches the
            // layout that follows.
            writer.Write(version);

            writer.Write(MaxUnbalance);
            writer.Write(MinimumResidualPressurePeak);
            writer.Write(MaximumResidualPressure);
            writer.Write(PeakFlowFactor);
            writer.Write(FireFlowFactor);
            writer.Write(FireFlowWaterDemand);
            writer.Write(MaxHeadLossPerKMPeakFlow); // added in ver 2
            writer.Write(LowVelocityLimit);  
            writer.Write(HighVelocityLimit);  
            writer.Write(NodeSourceVerifcationTolerance);  
            writer.Write(CriticalNodeIdentification);  
            writer.Write(MinimumResidualPressureFire);  
            // Enums are stored as their integer values, so renumbering the members of SupplyLevel,
            // DrawOffLabel or TankHSL changes the meaning of saved data.
            writer.Write((int)FireFlowSupplyLevel);
            // The count goes first so the reader knows how many integers to consume; an empty list
            // writes just 0.
            writer.Write(DrawOffLabelOrder.Count);
            foreach (var l in DrawOffLabelOrder)
            {
                writer.Write((int)l);
            }
            writer.Write(MaxHeadLossPerKMFireFlow);
            writer.Write(CheckVelocity);
            writer.Write((int)TankSupplyLevel);
            writer.Write(MinimumResidualPressureAverage);
            writer.Write(MaxHeadLossPerKMAverageFlow);
            writer.Write(AverageFlowFactor);
            writer.Write(IncludeAverageFlow);
        }

        /// <summary>
        /// Expects the reader to be positioned at the integer Serialize wrote first. A version of
        /// 0, a negative one or one above 13 throws before any property is changed. If the stream
        /// ends partway through, the properties already read keep their new values.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            // Worked trace: a version 9 stream runs the readers for 9, 8, 7 and 6. It fills the
            // fields through the draw-off labels and stops, leaving MaxHeadLossPerKMFireFlow,
            // CheckVelocity, TankSupplyLevel and the four average-flow fields unchanged.
            var version = reader.ReadInt32();

            switch (version) {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    deserializeVer2(reader);
                    break;
                case 3:
                    deserializeVer3(reader);
                    break;
                case 4:
                    deserializeVer4(reader);
                    break;
                case 5:
                    deserializeVer5(reader);
                    break;
                case 6:
                    deserializeVer6(reader);
                    break;
                case 7:
                    deserializeVer7(reader);
                    break;
                case 8:
                    deserializeVer8(reader);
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
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.LoopWin.Analysis.Deserialize");
            }
        }

        /// <summary>
        /// Oldest layout, five doubles only. MaximumResidualPressure and every later field keep
        /// their existing values. Readers 2 to 4 extend this one.
        /// </summary>
        void DeserializeVer1(BinaryReader reader)
        {
            MaxUnbalance = reader.ReadDouble();
            MinimumResidualPressurePeak = reader.ReadDouble();
            PeakFlowFactor = reader.ReadDouble();
            FireFlowFactor = reader.ReadDouble();
            FireFlowWaterDemand = reader.ReadDouble();
        }

        void deserializeVer2(BinaryReader reader)
        {
            DeserializeVer1(reader);
            MaxHeadLossPerKMPeakFlow = reader.ReadDouble();
            LowVelocityLimit = reader.ReadDouble();
        }

        void deserializeVer3(BinaryReader reader)
        {
            deserializeVer2(reader);
            HighVelocityLimit = reader.ReadDouble();
        }

        void deserializeVer4(BinaryReader reader)
        {
            deserializeVer3(reader);
            NodeSourceVerifcationTolerance = reader.ReadDouble();
        }

        /// <summary>
        /// Version 5 inserted MaximumResidualPressure after MinimumResidualPressurePeak, which
        /// shifts every later field. That is why this reader cannot reuse the 1 to 4 chain and
        /// lists all ten doubles in the new order.
        /// </summary>
        void deserializeVer5(BinaryReader reader)
        {
            MaxUnbalance = reader.ReadDouble();
            MinimumResidualPressurePeak = reader.ReadDouble();
            MaximumResidualPressure = reader.ReadDouble();
            PeakFlowFactor = reader.ReadDouble();
            FireFlowFactor = reader.ReadDouble();
            FireFlowWaterDemand = reader.ReadDouble();
            MaxHeadLossPerKMPeakFlow = reader.ReadDouble();
            LowVelocityLimit = reader.ReadDouble();
            HighVelocityLimit = reader.ReadDouble();
            NodeSourceVerifcationTolerance = reader.ReadDouble();
        }

        /// <summary>
        /// Same layout as version 5 plus one boolean. Readers 7 to 13 build on this one, and it
        /// matches the start of what Serialize writes.
        /// </summary>
        void deserializeVer6(BinaryReader reader)
        {
            MaxUnbalance = reader.ReadDouble();
            MinimumResidualPressurePeak = reader.ReadDouble();
            MaximumResidualPressure = reader.ReadDouble();
            PeakFlowFactor = reader.ReadDouble();
            FireFlowFactor = reader.ReadDouble();
            FireFlowWaterDemand = reader.ReadDouble();
            MaxHeadLossPerKMPeakFlow = reader.ReadDouble();
            LowVelocityLimit = reader.ReadDouble();
            HighVelocityLimit = reader.ReadDouble();
            NodeSourceVerifcationTolerance = reader.ReadDouble();
            CriticalNodeIdentification = reader.ReadBoolean();
        }

        /// <summary>
        /// Each later reader calls the previous one and then reads only what its version appended,
        /// so the order of calls is the order of fields in the stream.
        /// </summary>
        void deserializeVer7(BinaryReader reader)
        {
            deserializeVer6(reader);
            MinimumResidualPressureFire = reader.ReadDouble();
        }

        void deserializeVer8(BinaryReader reader)
        {
            deserializeVer7(reader);
            FireFlowSupplyLevel = (SupplyLevel)reader.ReadInt32();
          
        }

        /// <summary>
        /// Replaces the whole label list with a new one filled in stored order. A stored count of 0
        /// gives an empty list, not the default labels.
        /// </summary>
        void DeserializeVer9(BinaryReader reader)
        {
            deserializeVer8(reader);
            var count = reader.ReadInt32();
            DrawOffLabelOrder = new List<DrawOffLabel>();
            for (int c = 0; c < count; c++)
            {
                DrawOffLabel l = (DrawOffLabel)reader.ReadInt32();
                DrawOffLabelOrder.Add(l);
            }
        }

        void DeserializeVer10(BinaryReader reader)
        {
            DeserializeVer9(reader);
            MaxHeadLossPerKMFireFlow = reader.ReadDouble();
        }

        void DeserializeVer11(BinaryReader reader)
        {
            DeserializeVer10(reader);
            CheckVelocity = reader.ReadBoolean();
        }

        void DeserializeVer12(BinaryReader reader)
        {
            DeserializeVer11(reader);
            TankSupplyLevel = (TankHSL) reader.ReadInt32();
        }

        /// <summary>
        /// Current layout. It reads exactly what Serialize writes, ending with the four
        /// average-flow values.
        /// </summary>
        void DeserializeVer13(BinaryReader reader)
        {
            DeserializeVer12(reader);
            MinimumResidualPressureAverage = reader.ReadDouble();
            MaxHeadLossPerKMAverageFlow = reader.ReadDouble();
            AverageFlowFactor = reader.ReadDouble();
            IncludeAverageFlow = reader.ReadBoolean();
        }
        #endregion

        #region public properties
        /// <summary>
        /// Hidden from the grid, and neither written by Serialize nor read by Deserialize, so it is
        /// not part of the saved settings.
        /// </summary>
        [Browsable(false)]
        public HeadlossFormula HeadlossFormula { get; set; }


        /// <summary>
        /// Hidden from the grid. It is saved, and loaded from version 13 streams, but LoadDefaults
        /// never assigns it.
        /// </summary>
        [Browsable(false)]
        [Category("\tAverage Flow")]
        [DisplayName("Average Flow Factor")]
        [Description("Average flow factor.")]
        [PropertyOrder(1)]
        public Double AverageFlowFactor { get; set; }


        /// <summary>
        /// The leading tab is part of the category string, so properties group together only when
        /// their category strings match exactly, tab included.
        /// </summary>
        [Category("\tPeak Flow")]
        [DisplayName("Peak Flow Factor")]
        [Description("Peak flow factor.")]
        [PropertyOrder(1)]
        public Double PeakFlowFactor { get; set; }


        [Category("\tPeak Flow")]
        [DisplayName("Minimum Residual Pressure")]
        [Description("Minimum residual head for peak flow from Highest Supply Level.")]
        [PropertyOrder(2)]
        public Double MinimumResidualPressurePeak { get; set; }

        [Browsable(false)]
        [Category("\tAverage Flow")]
        [DisplayName("Minimum Residual Pressure")]
        [Description("Minimum residual head for average flow from Highest Supply Level.")]
        [PropertyOrder(2)]
        public Double MinimumResidualPressureAverage { get; set; }

        [Category("\tPeak Flow")]
        [DisplayName("Maximum Headloss, m/km")]
        [Description("Maximum allowable headloss (m/km).")]
        [PropertyOrder(3)]
        public Double MaxHeadLossPerKMPeakFlow { get; set; }
        

        [Category("Fire Flow")]
        [DisplayName("Fire Flow Factor")]
        [Description("Fire flow factor.")]
        [PropertyOrder(3)]
        public Double FireFlowFactor { get; set; }


        [Category("Fire Flow")]
        [DisplayName("Minimum Residual Pressure")]
        [Description("Minimum residual head for fire flow from Fire Flow Supply Level.")]
        [PropertyOrder(4)]
        public Double MinimumResidualPressureFire { get; set; }


        [Category("Fire Flow")]
        [DisplayName("Fire Flow Water Demand, LPS")]
        [Description("Fire flow water demand of the node.")]
        [PropertyOrder(5)]
        public Double FireFlowWaterDemand { get; set; }


        [Category("Fire Flow")]
        [DisplayName("Fire Flow Supply Level")]
        [Description("Fire flow supply level of the node.\nGL: Ground Level (Platform Level)\nHSL: Highest Supply Level")]
        [PropertyOrder(6)]
        [TypeConverter(typeof(EnumConverter))]
        public SupplyLevel FireFlowSupplyLevel { get; set; }

        /// <summary>
        /// HSL is set to 1, so GL is 2 and the type's default value 0 names neither member. These
        /// integers are what Serialize stores.
        /// </summary>
        public enum SupplyLevel { HSL = 1, GL };

        [Category("Fire Flow")]
        [DisplayName("Maximum Headloss, m/km")]
        [Description("Maximum allowable headloss (m/km).")]
        [PropertyOrder(7)]
        public Double MaxHeadLossPerKMFireFlow { get; set; }

        [Browsable(false)]
        [Category("Average Flow")]
        [DisplayName("Maximum Headloss, m/km")]
        [Description("Maximum allowable headloss (m/km).")]
        [PropertyOrder(7)]
        public Double MaxHeadLossPerKMAverageFlow { get; set; }

        [Category("General")]
        [DisplayName("Fix Head HSL")]
        [Description("Whether to use ground level as Highest Supply Level for fix head nodes or to not display HSL/pressure in the reports.")]
        [PropertyOrder(7)]
        [TypeConverter(typeof(EnumConverter))]
        public TankHSL TankSupplyLevel { get; set; }


        /// <summary>
        /// None is 0 and GL is 1; these are the integers written to the stream.
        /// </summary>
        public enum TankHSL {None, GL};

        [Category("General")]
        [DisplayName("Maximum Residual Pressure, m")]
        [Description("Maximum residual head from Highest Supply Level.")]
        [PropertyOrder(8)]
        public Double MaximumResidualPressure { get; set; }
      

        /// <summary>
        /// Also decides, through Update, whether the two velocity limits below are shown.
        /// </summary>
        [Category("General")]
        [DisplayName("Perform Velocity Check")]
        [Description("Whether or not to validate the pipe velocities.")]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(9)]
        public Boolean CheckVelocity { get; set; }


        /// <summary>
        /// The attribute's argument names the Update method below, which sets this property's
        /// visibility.
        /// </summary>
        [Category("General")]
        [DisplayName("Low Velocity Limit, m/s")]
        [Description("Low velocity limit.")]
        [PropertyOrder(10)]
        [PropertyAttributesProvider("Update")]
        public Double LowVelocityLimit { get; set; }


        [Category("General")]
        [DisplayName("High Velocity Limit, m/s")]
        [Description("High velocity limit.")]
        [PropertyOrder(11)]
        [PropertyAttributesProvider("Update")]
        public Double HighVelocityLimit { get; set; }

        /// <summary>
        /// Sets each velocity limit's browsable flag to CheckVelocity; other property names are
        /// left as they are. It matches on the name as a string, so renaming either limit property
        /// means changing its case label too. Hidden limits keep their values.
        /// </summary>
        public void Update(PropertyAttributes prop)
        {
            switch (prop.Name)
            {
                case "LowVelocityLimit":
                    prop.IsBrowsable = CheckVelocity;
                    break;

                case "HighVelocityLimit":
                    prop.IsBrowsable = CheckVelocity;
                    break;
            }
        }

        [Category("General")]
        [DisplayName("Maximum Unbalance")]
        [Description("Maximum unbalance.")]
        [PropertyOrder(12)]
        public Double MaxUnbalance { get; set; }


        [Category("General")]
        [DisplayName("Node Source Verification Tolerance")]
        [Description("Node Source Verification Tolerance.")]
        [PropertyOrder(13)]
        public Double NodeSourceVerifcationTolerance { get; set; }


        [Category("General")]
        [DisplayName("Critical Node Identification")]
        [Description("Identify most critical node (shown in Key Plan Output). Most critical node is the node with the lowest residue pressure in case a hydrant is added to the peak flow set-up.")]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(14)]
        public Boolean CriticalNodeIdentification { get; set; }


        /// <summary>
        /// Saved as its count followed by each label's integer value, so list order survives a
        /// round trip.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Node Draw-off Table")]
        [Description("Labels that will be displayed in the Draw-off Table.")]
        [PropertyOrder(15)]
        [TypeConverter(typeof(CutSectionLabelOrderConverter))]
        [Editor(typeof(CutSectionLabelEditor), typeof(UITypeEditor))]
        public List<DrawOffLabel> DrawOffLabelOrder { get; set; }

        //This property is not displayed on Gui.
        [Browsable(false)]
        public Boolean IncludeAverageFlow { get; set; }

        #endregion
        #region public methods
        /// <summary>
        /// Both copy directions hand the work to Copy.CopyObject, only swapping which object is the
        /// source and which the target.
        /// </summary>
        public void CopyTo(Analysis target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(Analysis source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
