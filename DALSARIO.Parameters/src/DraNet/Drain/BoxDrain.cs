/*
 * Defines the box drain parameter set and its width-by-height cross-section sizes, each able to
 * write itself to and read itself from a binary stream. BoxDrain carries the settings from
 * DrainConfigBase plus a list of BoxDrainDimension rows. Serialize writes a version number and the
 * settings, then hands its writer to each row in turn, and Deserialize mirrors that order.
 * BoxDrainDimension keeps W and H in the keyed value map of DrainDimension, whose available keys
 * come from its static TYPE.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.DraNet.Drain
{
    public class BoxDrain : Drain<BoxDrainDimension>, IParameter<BoxDrain>
    {
        public BoxDrain()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Replaces all settings and builds a new 34-row size list. Widths run from 600 to 1800 mm,
        /// and each is paired with heights in 150 mm steps up to the width itself.
        /// </summary>
        public void LoadDefaults()
        {
            // Sets the values shared by all drain types (Manning 0.013, ColourByLayer true and the
            // two gradient limits) before the box-specific colour and freeboard.
            LoadCommonDefaults();
            Colour = Color.DarkBlue;
            FB = 50;
            // Describes the rows' value keys, here H and W.
            DimensionConfiguration = BoxDrainDimension.TYPE;
            Dimensions = new List<BoxDrainDimension>();
            Dimensions.Add(new BoxDrainDimension(600, 300));
            Dimensions.Add(new BoxDrainDimension(600, 450));
            Dimensions.Add(new BoxDrainDimension(600, 600));
            Dimensions.Add(new BoxDrainDimension(750, 300));
            Dimensions.Add(new BoxDrainDimension(750, 450));
            Dimensions.Add(new BoxDrainDimension(750, 600));
            Dimensions.Add(new BoxDrainDimension(750, 750));
            Dimensions.Add(new BoxDrainDimension(900, 300));
            Dimensions.Add(new BoxDrainDimension(900, 450));
            Dimensions.Add(new BoxDrainDimension(900, 600));
            Dimensions.Add(new BoxDrainDimension(900, 750));
            Dimensions.Add(new BoxDrainDimension(900, 900));
            Dimensions.Add(new BoxDrainDimension(1200, 300));
            Dimensions.Add(new BoxDrainDimension(1200, 450));
            Dimensions.Add(new BoxDrainDimension(1200, 600));
            Dimensions.Add(new BoxDrainDimension(1200, 750));
            Dimensions.Add(new BoxDrainDimension(1200, 900));
            Dimensions.Add(new BoxDrainDimension(1200, 1050));
            Dimensions.Add(new BoxDrainDimension(1200, 1200));
            Dimensions.Add(new BoxDrainDimension(1500, 600));
            Dimensions.Add(new BoxDrainDimension(1500, 750));
            Dimensions.Add(new BoxDrainDimension(1500, 900));
            Dimensions.Add(new BoxDrainDimension(1500, 1050));
            Dimensions.Add(new BoxDrainDimension(1500, 1200));
            Dimensions.Add(new BoxDrainDimension(1500, 1350));
            Dimensions.Add(new BoxDrainDimension(1500, 1500));
            Dimensions.Add(new BoxDrainDimension(1800, 750));
            Dimensions.Add(new BoxDrainDimension(1800, 900));
            Dimensions.Add(new BoxDrainDimension(1800, 1050));
            Dimensions.Add(new BoxDrainDimension(1800, 1200));
            Dimensions.Add(new BoxDrainDimension(1800, 1350));
            Dimensions.Add(new BoxDrainDimension(1800, 1500));
            Dimensions.Add(new BoxDrainDimension(1800, 1650));
            Dimensions.Add(new BoxDrainDimension(1800, 1800));
        }

        /// <summary>
        /// Writes format version 3 in this order: version, Manning, ColourByLayer, Colour text, FB,
        /// row count, each row's record, MinGradient, MaxGradient. Changing this order without a
        /// new version number would make streams already written as version 3 unreadable by
        /// DeserializeVer3.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            int version = 3;
            writer.Write(version);
            writer.Write(Manning);
            writer.Write(ColourByLayer);
            System.Drawing.ColorConverter converter = new System.Drawing.ColorConverter();
            // ColorConverter produces text that DeserializeVer2 converts back with
            // ConvertFromString.
            writer.Write(converter.ConvertToString(Colour));
            writer.Write(FB);
            writer.Write(Dimensions.Count);

            for (int i = 0; i < this.Dimensions.Count; i++)
            {
                this.Dimensions[i].Serialize(writer);
            }

            writer.Write(MinGradient);
            writer.Write(MaxGradient);
        }

        /// <summary>
        /// Dispatches on the leading version number; an unknown version throws after only that
        /// number has been read.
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
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.BoxDrain.Deserialize");
            }
        }

        /// <summary>
        /// The oldest layout is Manning, FB, then the rows. Colour settings and gradient limits are
        /// absent, so those properties keep whatever values the instance held, for example the
        /// LoadDefaults values on a new instance.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            Manning = reader.ReadDouble();
            FB = reader.ReadDouble();
            int count = reader.ReadInt32();
            Dimensions = new List<BoxDrainDimension>();
            for (int i = 0; i < count; i++)
            {
                // Each row starts at 600 x 300 and is then filled from its own versioned record.
                BoxDrainDimension item = new BoxDrainDimension();
                item.Deserialize(reader);
                Dimensions.Add(item);
            }
        }

        /// <summary>
        /// Version 2 inserts ColourByLayer and the Colour text between Manning and FB.
        /// </summary>
        private void DeserializeVer2(BinaryReader reader)
        {
            Manning = reader.ReadDouble();
            ColourByLayer = reader.ReadBoolean();
            System.Drawing.ColorConverter converter = new System.Drawing.ColorConverter();
            Colour = (System.Drawing.Color)converter.ConvertFromString(reader.ReadString());
            FB = reader.ReadDouble();
            int count = reader.ReadInt32();
            Dimensions = new List<BoxDrainDimension>();
            for (int i = 0; i < count; i++)
            {
                BoxDrainDimension item = new BoxDrainDimension();
                item.Deserialize(reader);
                Dimensions.Add(item);
            }
        }

        /// <summary>
        /// Builds on version 2 and then reads the gradient limits, MinGradient before MaxGradient,
        /// matching Serialize.
        /// </summary>
        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            MinGradient = reader.ReadDouble();
            MaxGradient = reader.ReadDouble();
        }

        /// <summary>
        /// Both copy directions go through Copy.CopyObject, with the source given first.
        /// </summary>
        public void CopyTo(BoxDrain target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(BoxDrain source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }

    public class BoxDrainDimension : DrainDimension<BoxDrainDimension>
    {
        /// <summary>
        /// Keys compare by their two strings, so this KEY_W equals the W key of
        /// BoxCulvertDrainDimension; each row has its own map, so the values never mix.
        /// </summary>
        private static readonly DrainDimensionItemKey KEY_H = new DrainDimensionItemKey
        {
            SpreadSheetHeader = "H, mm",
            InputLabel = "H"
        };
        private static readonly DrainDimensionItemKey KEY_W = new DrainDimensionItemKey
        {
            SpreadSheetHeader = "W, mm",
            InputLabel = "W"
        };
        /// <summary>
        /// Lists H before W; this sets the key order of each row's map, while the constructors and
        /// ToString take width first.
        /// </summary>
        public static readonly DrainDimensionType TYPE = new DrainDimensionType
        {
            Name = "Box",
            ValueTypes = new List<DrainDimensionItemKey>
            {
                KEY_H, KEY_W
            }
        };

        public BoxDrainDimension() : base(TYPE)
        {
            LoadDefaults();
        }
        /// <summary>
        /// Width comes first, as in the size table: (600, 300) gives W = 600 and H = 300.
        /// </summary>
        public BoxDrainDimension(double w, double h) : this()
        {
            W = w;
            H = h;
        }

        /// <summary>
        /// Accepts "W x H" text: "900 x 450" gives W = 900 and H = 450. Text without exactly one
        /// lowercase x leaves the 600 x 300 defaults, and a part that fails to parse becomes 0.
        /// </summary>
        public BoxDrainDimension(string dim) : this()
        {
            string[] temp = dim.Split(new char[] { 'x' });
            if (temp.Length == 2)
            {
                double w;
                double.TryParse(temp[0].Trim(), out w);
                double d;
                double.TryParse(temp[1].Trim(), out d);

                W = w;
                H = d;
            }
        }

        public override void LoadDefaults()
        {
            W = 600;
            H = 300;
        }

        public double W
        {
            get { return this[KEY_W]; }
            set { this[KEY_W] = value; }
        }
        public double H
        {
            get { return this[KEY_H]; }
            set { this[KEY_H] = value; }
        }

        /// <summary>
        /// Produces whole-millimetre text in the same "W x H" form that the string constructor
        /// reads back.
        /// </summary>
        public override string ToString()
        {
            return W.ToString("0") + " x " + H.ToString("0");
        }

        /// <summary>
        /// Row format version 1 is the version number, then W and H as doubles.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);

            writer.Write(W);
            writer.Write(H);
        }

        /// <summary>
        /// Rejects any version other than 1 with an exception.
        /// </summary>
        public override void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            if (version == 1)
                DeserializeVer1(reader);
            else
                throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.BoxDrainDimension.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            W = reader.ReadDouble();
            H = reader.ReadDouble();
        }
    }
}
