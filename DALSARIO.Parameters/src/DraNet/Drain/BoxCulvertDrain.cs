/*
 * Defines the box culvert drain parameter set and its width-by-depth cross-section sizes, both of
 * which write themselves to and read themselves from a binary stream. BoxCulvertDrain holds the
 * common drain settings from DrainConfigBase plus a list of BoxCulvertDrainDimension rows. Its
 * Serialize writes a version number and the settings, then asks each row to write its own
 * versioned record, and Deserialize reads them back in the same order. BoxCulvertDrainDimension
 * stores W and D in the keyed value map of DrainDimension, and its static TYPE lists which keys
 * exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.DraNet.Drain
{
    public class BoxCulvertDrain : Drain<BoxCulvertDrainDimension>, IParameter<BoxCulvertDrain>
    {
        /// <summary>
        /// Construction goes straight to LoadDefaults, so a new instance already carries the full
        /// size table and common settings before any Deserialize call overwrites them.
        /// </summary>
        public BoxCulvertDrain()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Resets every setting, and replaces the size list with a new list rather than clearing
        /// it, so anyone holding the old list keeps it unchanged. The table pairs widths 600, 750,
        /// 900, 1200, 1500 and 1800 with depths in 150 steps up to the width itself, starting at
        /// 300 for widths up to 1200, at 600 for 1500 and at 750 for 1800; for example, width 900
        /// gets depths 300, 450, 600, 750 and 900.
        /// </summary>
        public void LoadDefaults()
        {
            // Sets Manning, ColourByLayer and the gradient limits shared by all drain types; the
            // lines below add the settings specific to this type.
            LoadCommonDefaults();
            Colour = System.Drawing.Color.SeaGreen;
            FB = 50;
            H = 650;
            // Points the drain at the dimension TYPE, whose key list names the values (W, then D)
            // that each size row holds.
            DimensionConfiguration = BoxCulvertDrainDimension.TYPE;
            Dimensions = new List<BoxCulvertDrainDimension>();
            Dimensions.Add(new BoxCulvertDrainDimension(600, 300));
            Dimensions.Add(new BoxCulvertDrainDimension(600, 450));
            Dimensions.Add(new BoxCulvertDrainDimension(600, 600));
            Dimensions.Add(new BoxCulvertDrainDimension(750, 300));
            Dimensions.Add(new BoxCulvertDrainDimension(750, 450));
            Dimensions.Add(new BoxCulvertDrainDimension(750, 600));
            Dimensions.Add(new BoxCulvertDrainDimension(750, 750));
            Dimensions.Add(new BoxCulvertDrainDimension(900, 300));
            Dimensions.Add(new BoxCulvertDrainDimension(900, 450));
            Dimensions.Add(new BoxCulvertDrainDimension(900, 600));
            Dimensions.Add(new BoxCulvertDrainDimension(900, 750));
            Dimensions.Add(new BoxCulvertDrainDimension(900, 900));
            Dimensions.Add(new BoxCulvertDrainDimension(1200, 300));
            Dimensions.Add(new BoxCulvertDrainDimension(1200, 450));
            Dimensions.Add(new BoxCulvertDrainDimension(1200, 600));
            Dimensions.Add(new BoxCulvertDrainDimension(1200, 750));
            Dimensions.Add(new BoxCulvertDrainDimension(1200, 900));
            Dimensions.Add(new BoxCulvertDrainDimension(1200, 1050));
            Dimensions.Add(new BoxCulvertDrainDimension(1200, 1200));
            Dimensions.Add(new BoxCulvertDrainDimension(1500, 600));
            Dimensions.Add(new BoxCulvertDrainDimension(1500, 750));
            Dimensions.Add(new BoxCulvertDrainDimension(1500, 900));
            Dimensions.Add(new BoxCulvertDrainDimension(1500, 1050));
            Dimensions.Add(new BoxCulvertDrainDimension(1500, 1200));
            Dimensions.Add(new BoxCulvertDrainDimension(1500, 1350));
            Dimensions.Add(new BoxCulvertDrainDimension(1500, 1500));
            Dimensions.Add(new BoxCulvertDrainDimension(1800, 750));
            Dimensions.Add(new BoxCulvertDrainDimension(1800, 900));
            Dimensions.Add(new BoxCulvertDrainDimension(1800, 1050));
            Dimensions.Add(new BoxCulvertDrainDimension(1800, 1200));
            Dimensions.Add(new BoxCulvertDrainDimension(1800, 1350));
            Dimensions.Add(new BoxCulvertDrainDimension(1800, 1500));
            Dimensions.Add(new BoxCulvertDrainDimension(1800, 1650));
            Dimensions.Add(new BoxCulvertDrainDimension(1800, 1800));
        }
        public double H { get; set; }
        /// <summary>
        /// Writes format version 3 in this order: version, Manning, ColourByLayer, Colour as
        /// ColorConverter text, FB, the row count followed by each row's own record, then
        /// MinGradient and MaxGradient. DeserializeVer3 must read in exactly this order.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            int version = 3;
            writer.Write(version);
            writer.Write(Manning);
            writer.Write(ColourByLayer);
            System.Drawing.ColorConverter converter = new System.Drawing.ColorConverter();
            writer.Write(converter.ConvertToString(Colour));
            writer.Write(FB);
            // The count is written ahead of the rows so the reader knows how many row records to
            // consume.
            writer.Write(Dimensions.Count);
            for (int i = 0; i < this.Dimensions.Count; i++)
            {
                this.Dimensions[i].Serialize(writer);
            }
            writer.Write(MinGradient);
            writer.Write(MaxGradient);
        }

        /// <summary>
        /// Reads the leading version number and dispatches to the matching reader. Any value other
        /// than 1, 2 or 3 throws, and at that point only the version number has been consumed, so
        /// no property has changed.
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
                    throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.BoxCulvertDrain.Deserialize");
            }
        }

        /// <summary>
        /// The version 1 layout has no colour fields and no gradient limits, so ColourByLayer,
        /// Colour, MinGradient and MaxGradient keep their current values. The row list is replaced,
        /// not merged.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            Manning = reader.ReadDouble();
            FB = reader.ReadDouble();
            int count = reader.ReadInt32();
            Dimensions = new List<BoxCulvertDrainDimension>();
            for (int i = 0; i < count; i++)
            {
                // Each row is created with its defaults (600 x 300) and then overwritten by its
                // own versioned record; a row with an unknown version throws partway through the
                // stream.
                BoxCulvertDrainDimension item = new BoxCulvertDrainDimension();
                item.Deserialize(reader);
                Dimensions.Add(item);
            }
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            Manning = reader.ReadDouble();
            ColourByLayer = reader.ReadBoolean();
            System.Drawing.ColorConverter converter = new System.Drawing.ColorConverter();
            // Turns the ColorConverter text written by Serialize back into a Color.
            Colour = (System.Drawing.Color)converter.ConvertFromString(reader.ReadString());
            FB = reader.ReadDouble();
            int count = reader.ReadInt32();
            Dimensions = new List<BoxCulvertDrainDimension>();
            for (int i = 0; i < count; i++)
            {
                BoxCulvertDrainDimension item = new BoxCulvertDrainDimension();
                item.Deserialize(reader);
                Dimensions.Add(item);
            }
        }

        /// <summary>
        /// Version 3 is version 2 followed by the two gradient limits, so it reuses DeserializeVer2
        /// and then reads the limits in the order Serialize wrote them, MinGradient first.
        /// </summary>
        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            MinGradient = reader.ReadDouble();
            MaxGradient = reader.ReadDouble();
        }

        /// <summary>
        /// Copies this drain's state onto target through the shared Copy.CopyObject helper;
        /// CopyFrom makes the same call with the roles swapped.
        /// </summary>
        public void CopyTo(BoxCulvertDrain target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(BoxCulvertDrain source)
        {
            Copy.CopyObject(source, this);
        }

    }

    public class BoxCulvertDrainDimension : DrainDimension<BoxCulvertDrainDimension>
    {
        /// <summary>
        /// Keys are structs, and the row's value map uses default struct equality, so two keys
        /// match when both their header and label strings match.
        /// </summary>
        private static readonly DrainDimensionItemKey KEY_D = new DrainDimensionItemKey
        {
            SpreadSheetHeader = "D, mm",
            InputLabel = "D"
        };
        private static readonly DrainDimensionItemKey KEY_W = new DrainDimensionItemKey
        {
            SpreadSheetHeader = "W, mm",
            InputLabel = "W"
        };
        /// <summary>
        /// Each row receives a struct copy of this, but the ValueTypes list inside it is one shared
        /// list, so every row built from TYPE sees the same list object.
        /// </summary>
        public static readonly DrainDimensionType TYPE = new DrainDimensionType
        {
            Name = "Box Culvert",
            ValueTypes = new List<DrainDimensionItemKey>
            {
                KEY_W, KEY_D
            }
        };

        /// <summary>
        /// The base constructor builds the value map from TYPE and already runs LoadDefaults;
        /// calling it again here sets the same 600 x 300 defaults.
        /// </summary>
        public BoxCulvertDrainDimension() : base(TYPE)
        {
            LoadDefaults();
        }
        public BoxCulvertDrainDimension(double w, double d) : this()
        {
            W = w;
            D = d;
        }

        /// <summary>
        /// Parses text in the form ToString writes: "750 x 450" splits on the lowercase x into "750
        /// " and " 450", giving W = 750 and D = 450. Text that does not split into exactly two
        /// parts, such as "750X450", keeps the defaults. A part that fails to parse sets that value
        /// to 0.
        /// </summary>
        public BoxCulvertDrainDimension(string dim) : this()
        {
            string[] temp = dim.Split(new char[] { 'x' });
            if (temp.Length == 2)
            {
                double w;
                double.TryParse(temp[0].Trim(), out w);
                double d;
                double.TryParse(temp[1].Trim(), out d);

                W = w;
                D = d;
            }
        }

        public override void LoadDefaults()
        {
            W = 600;
            D = 300;
        }

        public double W
        {
            get { return this[KEY_W]; }
            set { this[KEY_W] = value; }
        }
        public double D
        {
            get { return this[KEY_D]; }
            set { this[KEY_D] = value; }
        }

        /// <summary>
        /// Values are rounded to whole millimetres, so W = 600.4 and D = 300 give "600 x 300".
        /// </summary>
        public override string ToString()
        {
            return W.ToString("0") + " x " + D.ToString("0");
        }

        /// <summary>
        /// Each row writes its own version number (1) before W and D, separate from the drain's
        /// version.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);

            writer.Write(W);
            writer.Write(D);
        }

        /// <summary>
        /// Only version 1 is accepted; any other number throws before W or D are read.
        /// </summary>
        public override void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            if (version == 1)
                DeserializeVer1(reader);
            else
                throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.BoxCulvertDrainDimension.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            W = reader.ReadDouble();
            D = reader.ReadDouble();
        }
    }
}
