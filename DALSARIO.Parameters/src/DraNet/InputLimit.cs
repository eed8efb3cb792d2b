/*
 * Holds the user-editable limits for node display size, node spacing and drain length, grouped and
 * ordered for a property grid, and stores them in a versioned binary stream. The constructor loads
 * defaults. Each length property refuses a value that would cross the other. Serialize writes the
 * version first, and Deserialize uses it to pick the matching reader. Reading an older version
 * fills only the fields that version contains.
 */
using System.ComponentModel;
using DALSARIO.Utilities;
using System;
using System.Drawing;
using DALSARIO.Utilities.Interface;
using Copy = DALSARIO.Utilities.Interface.Copy;
using System.IO;

namespace DALSARIO.Parameters.DraNet
{
    // Input Limit 1
    // Only contain those input limit changable
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class InputLimit : IMESSerialize, IMESCopy<InputLimit>
    {
        /// <summary>
        /// Backing fields let the defaults and the readers skip the range checks in the length
        /// setters.
        /// </summary>
        private double minDrainLength;
        private double maxDrainLength;

        public InputLimit()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            NodeDisplaySize = 1500;
            MinNodeSpacing = 1;
            // Set through the fields, because the setters compare against each other and could
            // reject the starting pair.
            minDrainLength = 1;
            maxDrainLength = 100;
        }

        [Category("Node"), DisplayName("Display Size"), PropertyOrder(1), Browsable(false)]
        public double NodeDisplaySize { get; set; }

        [Category("Node"), DisplayName("Minimum Node Spacing, m"), PropertyOrder(2)]
        public double MinNodeSpacing { get; set; }

        [Category("Drain"), DisplayName("Minimum Drain Length, m"), PropertyOrder(1)]
        public double MinDrainLength
        {
            get => minDrainLength;
            set
            {
                // Accepts a value only if it is strictly below the current maximum and silently
                // ignores any other. With a maximum of 100, setting 150 keeps the old minimum, so
                // raise MaxDrainLength first.
                if (value < maxDrainLength) minDrainLength = value;
            }
        }

        [Category("Drain"), DisplayName("Maximum Drain Length, m"), PropertyOrder(2)]
        public double MaxDrainLength
        {
            get => maxDrainLength;
            set
            {
                // Accepts only values strictly above the current minimum. An equal value is
                // dropped too, so the two can never be made equal through these properties.
                if (value > minDrainLength) maxDrainLength = value;
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            // Serialize only writes version 3, with all four values; Deserialize can still read
            // versions 1 and 2.
            int version = 3;
            writer.Write(version);
            writer.Write(NodeDisplaySize);
            writer.Write(MinNodeSpacing);
            writer.Write(minDrainLength);
            writer.Write(maxDrainLength);
        }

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
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.SewNet.InputLimit.Deserialize");
            }
        }

        /// <summary>
        /// Version 1 holds only the two lengths, so NodeDisplaySize and MinNodeSpacing keep what
        /// the instance already had. Version 2 likewise leaves NodeDisplaySize unchanged.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            minDrainLength = reader.ReadDouble();
            maxDrainLength = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            MinNodeSpacing = reader.ReadDouble();
            minDrainLength = reader.ReadDouble();
            maxDrainLength = reader.ReadDouble();
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            // Reading into the fields skips the min/max checks, so the values load as written.
            NodeDisplaySize = reader.ReadDouble();
            MinNodeSpacing = reader.ReadDouble();
            minDrainLength = reader.ReadDouble();
            maxDrainLength = reader.ReadDouble();
        }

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
