/*
 * Defines the half-round drain parameter set, whose size rows carry a single W2 value, together
 * with its binary save and load. HalfRoundDrain adds H1, W1 and an Iteration object to the common
 * drain settings. Serialize writes the version from the Version property and then a layered
 * record, in which each version's writer calls the previous one and appends its own fields.
 * Deserialize reads the version and runs the matching reader, which chains the same way, so the
 * writer and reader chains must stay in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.DraNet.Drain
{
    public class HalfRoundDrain : Drain<HalfRoundDrainDimension>, IParameter<HalfRoundDrain>
    {
        public HalfRoundDrain()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Resets all settings and replaces both the size list (W2 of 225, 300, 305, 375, 450 and
        /// 600) and Iteration with new objects.
        /// </summary>
        public void LoadDefaults()
        {
            LoadCommonDefaults();
            Colour = System.Drawing.Color.Coral;
            FB = 50;
            H1 = 600;
            W1 = 450;
            DimensionConfiguration = HalfRoundDrainDimension.TYPE;
            Dimensions = new List<HalfRoundDrainDimension>();
            Dimensions.Add(new HalfRoundDrainDimension(225));
            Dimensions.Add(new HalfRoundDrainDimension(300));
            Dimensions.Add(new HalfRoundDrainDimension(305));
            Dimensions.Add(new HalfRoundDrainDimension(375));
            Dimensions.Add(new HalfRoundDrainDimension(450));
            Dimensions.Add(new HalfRoundDrainDimension(600));

            // A fresh Iteration is needed here because DeserializeVer3 reads into the existing
            // object rather than creating one.
            Iteration = new HalfRoundDrainIteration();
        }
        public double H1 { get; set; }
        public double W1 { get; set; }
        public HalfRoundDrainIteration Iteration { get; set; }

        /// <summary>
        /// Fixed at 4, so Serialize always writes version 4, while Deserialize still accepts
        /// versions 1 to 4.
        /// </summary>
        public int Version { get { return 4; } }
        public override void Serialize(BinaryWriter writer)
        {
            writer.Write(Version);

            switch (Version)
            {
                case 2:
                    SerializeVer2(writer);
                    break;
                case 3:
                    SerializeVer3(writer);
                    break;
                case 4:
                    SerializeVer4(writer);
                    break;
                default:
                    SerializeVer2(writer);
                    break;
            }

        }

        /// <summary>
        /// The version 2 body is Manning, ColourByLayer, Colour text, FB, H1, W1, then the row
        /// count and each row's record.
        /// </summary>
        private void SerializeVer2(BinaryWriter writer)
        {
            writer.Write(Manning);
            writer.Write(ColourByLayer);
            System.Drawing.ColorConverter converter = new System.Drawing.ColorConverter();
            writer.Write(converter.ConvertToString(Colour));
            writer.Write(FB);
            writer.Write(H1);
            writer.Write(W1);
            writer.Write(Dimensions.Count);
            for (int i = 0; i < Dimensions.Count; i++)
            {
                Dimensions[i].Serialize(writer);
            }
        }

        /// <summary>
        /// Version 3 appends the Iteration object's own record after the version 2 body.
        /// </summary>
        private void SerializeVer3(BinaryWriter writer)
        {
            SerializeVer2(writer);
            Iteration.Serialize(writer);
        }

        /// <summary>
        /// Version 4 appends MinGradient then MaxGradient, and DeserializeVer4 reads them in that
        /// order.
        /// </summary>
        private void SerializeVer4(BinaryWriter writer)
        {
            SerializeVer3(writer);
            writer.Write(MinGradient);
            writer.Write(MaxGradient);
        }

        /// <summary>
        /// Dispatches on the stored version; anything outside 1 to 4 throws before further reading.
        /// </summary>
        public override void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    return;
                case 2:
                    DeserializeVer2(reader);
                    return;
                case 3:
                    DeserializeVer3(reader);
                    return;
                case 4:
                    DeserializeVer4(reader);
                    return;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.HalfRoundDrain.Deserialize");
            }
        }

        /// <summary>
        /// Version 1 holds no colour settings, no Iteration and no gradient limits, so those keep
        /// the instance's current values.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            Manning = reader.ReadDouble();
            FB = reader.ReadDouble();
            H1 = reader.ReadDouble();
            W1 = reader.ReadDouble();
            int count = reader.ReadInt32();
            Dimensions = new List<HalfRoundDrainDimension>();
            for (int i = 0; i < count; i++)
            {
                // Each row starts at W2 = 305 and is then overwritten from its versioned record.
                HalfRoundDrainDimension item = new HalfRoundDrainDimension();
                item.Deserialize(reader);
                Dimensions.Add(item);
            }
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            Manning = reader.ReadDouble();
            ColourByLayer = reader.ReadBoolean();
            System.Drawing.ColorConverter converter = new System.Drawing.ColorConverter();
            Colour = (System.Drawing.Color)converter.ConvertFromString(reader.ReadString());
            FB = reader.ReadDouble();
            H1 = reader.ReadDouble();
            W1 = reader.ReadDouble();
            int count = reader.ReadInt32();
            Dimensions = new List<HalfRoundDrainDimension>();
            for (int i = 0; i < count; i++)
            {
                HalfRoundDrainDimension item = new HalfRoundDrainDimension();
                item.Deserialize(reader);
                Dimensions.Add(item);
            }
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            Iteration.Deserialize(reader);
        }

        private void DeserializeVer4(BinaryReader reader)
        {
            DeserializeVer3(reader);
            MinGradient = reader.ReadDouble();
            MaxGradient = reader.ReadDouble();
        }

        public void CopyTo(HalfRoundDrain target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(HalfRoundDrain source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }

    public class HalfRoundDrainDimension : DrainDimension<HalfRoundDrainDimension>
    {
        private static readonly DrainDimensionItemKey KEY_W2 = new DrainDimensionItemKey
        {
            SpreadSheetHeader = "W2, mm",
            InputLabel = "W2"
        };
        public static readonly DrainDimensionType TYPE = new DrainDimensionType
        {
            Name = "Half Round",
            ValueTypes = new List<DrainDimensionItemKey>
            {
                KEY_W2
            }
        };

        /// <summary>
        /// The base constructor has already sized the value map for the single W2 key and run
        /// LoadDefaults; this call repeats it.
        /// </summary>
        public HalfRoundDrainDimension() : base(TYPE)
        {
            LoadDefaults();
        }
        public HalfRoundDrainDimension(double w2) : this()
        {
            W2 = w2;
        }
        /// <summary>
        /// Parses a bare number: " 450 " gives W2 = 450. Unlike the box rows, text that fails to
        /// parse does not keep the default; it sets W2 to 0, since TryParse outputs 0 on failure.
        /// </summary>
        public HalfRoundDrainDimension(string dim) : this()
        {
            double W2temp;
            double.TryParse(dim.Trim(), out W2temp);

            W2 = W2temp;
        }

        public override void LoadDefaults()
        {
            W2 = 305;
        }

        public double W2
        {
            get { return this[KEY_W2]; }
            set { this[KEY_W2] = value; }
        }

        /// <summary>
        /// Rounds to whole millimetres, so 304.6 gives "305".
        /// </summary>
        public override string ToString()
        {
            return W2.ToString("0");
        }

        /// <summary>
        /// Row version 1 is just the version number followed by W2.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);

            writer.Write(W2);
        }

        /// <summary>
        /// Only version 1 is read; any other number throws.
        /// </summary>
        public override void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            if (version == 1)
                DeserializeVer1(reader);
            else
                throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.HalfRoundDrainDimension.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            W2 = reader.ReadDouble();
        }
    }

}
