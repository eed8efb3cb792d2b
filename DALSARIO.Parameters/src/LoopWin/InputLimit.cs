/*
 * Holds input limits for nodes and pipes, plus the gravity and water density used for pump and
 * valve design. The pipe length setters accept a value only if it keeps the minimum strictly below
 * the maximum, while LoadDefaults and the version readers write the backing fields directly and
 * skip that check. Serialize writes version 4; each of versions 1 to 3 is a suffix of the next,
 * and version 4 appends the pump fields to version 3. Update makes Gravity and Density of Water
 * read-only whenever PumpDesign is false.
 */
using System;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using DALSARIO.Parameters.Converter;

namespace DALSARIO.Parameters.LoopWin
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class InputLimit : IMESSerialize, IMESCopy<InputLimit>
    {
        private double minPipeLength, maxPipeLength;

        public InputLimit()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            this.NodeDisplaySize = 1500;
            this.MinNodeSpacing = 1;
            // Set through the fields because the setters compare against the other bound: with
            // both fields still 0, setting MinPipeLength to 1 would be rejected, since 1 < 0 is
            // false.
            this.minPipeLength = 1;
            this.maxPipeLength = 1000;
            this.PumpDesign = true;
            this.Gravity = 9.81;
            this.WaterDensity = 1000;
        }

        #region Properties
        [Category("Node")]
        [DisplayName("Display Size")]
        [PropertyOrder(1)]
        [Browsable(false)]
        public double NodeDisplaySize { get; set; }

        [Category("Node")]
        [DisplayName("Minimum Node Spacing, m")]
        [PropertyOrder(2)]
        public double MinNodeSpacing { get; set; }

        [Category("Pipe")]
        [DisplayName("Minimum Pipe Length, m")]
        [PropertyOrder(1)]
        public double MinPipeLength
        {
            get { return this.minPipeLength; }
            set
            {
                // Rejected values are dropped silently; for example, with a maximum of 1000,
                // setting the minimum to 1000 or 1200 leaves it unchanged.
                if (value < this.maxPipeLength)
                {
                    this.minPipeLength = value;
                }
            }
        }

        [Category("Pipe")]
        [DisplayName("Maximum Pipe Length, m")]
        [PropertyOrder(2)]
        public double MaxPipeLength
        {
            get { return this.maxPipeLength; }
            set 
            {
                // This check is also strict: with a minimum of 1, setting the maximum to 1 is
                // ignored. To move both bounds upward, raise the maximum first.
                if (value > minPipeLength)
                {
                    this.maxPipeLength = value;
                }
            }
        }

        [Category("Pump && Valve")]
        [DisplayName("Pump and Valve design")]
        [PropertyOrder(1)]
        [TypeConverter(typeof(YesNoConverter))]
        public bool PumpDesign { get; set; }

        [Category("Pump && Valve")]
        [DisplayName("Gravity")]
        [PropertyOrder(2)]
        [Description("Acceleration due to gravity, g")]
        [PropertyAttributesProvider("Update")]
        public double Gravity { get; set; }

        [Category("Pump && Valve")]
        [DisplayName("Density of Water")]
        [PropertyOrder(3)]
        [Description("Density of water, ϱ")]
        [PropertyAttributesProvider("Update")]
        public double WaterDensity { get; set; }

        /// <summary>
        /// Matched on display names, so renaming either DisplayName attribute stops that property
        /// from being locked.
        /// </summary>
        public void Update(PropertyAttributes prop)
        {
            switch (prop.DisplayName)
            {
                case "Gravity":
                case "Density of Water":
                    prop.IsReadOnly = !PumpDesign;
                    break;
            }

        }

        #endregion

        #region Save/Load
        public void Serialize(BinaryWriter writer)
        {
            int iValue = 4;
            writer.Write(iValue);

            writer.Write(NodeDisplaySize);
            writer.Write(MinNodeSpacing);
            writer.Write(minPipeLength);
            writer.Write(maxPipeLength);

            writer.Write(PumpDesign);
            writer.Write(Gravity);
            writer.Write(WaterDensity);
        }

        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();

            switch (ver)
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
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.SewNet.InputLimit.Deserialize");
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            // Read into the fields directly, so stored lengths are restored even if they break the
            // min-below-max rule.
            minPipeLength = reader.ReadDouble();
            maxPipeLength = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            // Version 2 stores the node spacing before the two pipe lengths, so it is read first
            // and then the version 1 layout follows.
            MinNodeSpacing = reader.ReadDouble();
            DeserializeVer1(reader);
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            // Version 3 adds the node display size in front of the version 2 layout.
            NodeDisplaySize = reader.ReadDouble();
            DeserializeVer2(reader);
        }

        private void DeserializeVer4(BinaryReader reader)
        {
            // Version 4 is the version 3 layout followed by the pump fields, matching the order
            // Serialize writes.
            DeserializeVer3(reader);
            PumpDesign = reader.ReadBoolean();
            Gravity = reader.ReadDouble();
            WaterDensity = reader.ReadDouble();
        }
        #endregion

        public void CopyTo(InputLimit target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(InputLimit source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
