/*
 * Holds the settings of a U drain (Manning value, colour, layer flag, FB and gradient limits) with
 * a list of preset sizes, and writes and reads them as a versioned binary record. Each size is a
 * dimension object whose five measurements live in the base class's keyed store rather than in
 * fields, and the same static keys make up the dimension type the drain is configured with.
 * Serialize writes a version number, the drain header, each dimension in list order with its own
 * version, and then the gradients; DeserializeVer1 reads that exact sequence back. Constructing
 * either class calls LoadDefaults, so a new drain already holds 34 sizes.
 */
using DALSARIO.Parameters.DraNet.Drain;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace DALSARIO.Parameters.DraNet.Drain
{
    /// <summary>
    /// U Drain from the DWMAC Standard
    /// </summary>
    public class UDrainDWF : Drain<UDrainDWFDimension>, IParameter<UDrainDWF>
    {
        #region Constructor
        /// <summary>
        /// Defaults load on every construction, so a new drain already has its colour, FB,
        /// dimension type and sizes set.
        /// </summary>
        public UDrainDWF() : base() { LoadDefaults(); }
        #endregion

        #region Default
        /// <summary>
        /// Reinstates the Default Dimensions
        /// </summary>
        public void LoadDefaults()
        {
            // The common defaults load first so that the colour, FB and size list assigned below
            // replace anything that call sets for the same members.
            LoadCommonDefaults();
            Colour = Color.DarkBlue;
            FB = 50;
            // This is the same TYPE instance each UDrainDWFDimension passes to its base
            // constructor, so the configuration and the sizes share one set of keys.
            DimensionConfiguration = UDrainDWFDimension.TYPE;
            // A new list replaces any earlier one, so calling LoadDefaults again discards edited
            // sizes rather than appending to them.
            Dimensions = new List<UDrainDWFDimension>();
            // Arguments run W, H, td, c, e; this row gives W 600, H 300, td 70, c 300, e 70, which
            // ToString shows as "600 x 300". The rows are grouped by W, and td, c and e change
            // only where W changes.
            Dimensions.Add(new UDrainDWFDimension(600, 300, 70, 300, 70));
            Dimensions.Add(new UDrainDWFDimension(600, 450, 70, 300, 70));
            Dimensions.Add(new UDrainDWFDimension(600, 600, 70, 300, 70));
            Dimensions.Add(new UDrainDWFDimension(750, 300, 80, 450, 80));
            Dimensions.Add(new UDrainDWFDimension(750, 450, 80, 450, 80));
            Dimensions.Add(new UDrainDWFDimension(750, 600, 80, 450, 80));
            Dimensions.Add(new UDrainDWFDimension(750, 750, 80, 450, 80));
            Dimensions.Add(new UDrainDWFDimension(900, 300, 80, 450, 80));
            Dimensions.Add(new UDrainDWFDimension(900, 450, 80, 450, 80));
            Dimensions.Add(new UDrainDWFDimension(900, 600, 80, 450, 80));
            Dimensions.Add(new UDrainDWFDimension(900, 750, 80, 450, 80));
            Dimensions.Add(new UDrainDWFDimension(900, 900, 80, 450, 80));
            // From W 1200 upward every entry has c 1075 and e 225, while td still varies by group
            // (50, then 100, then 115).
            Dimensions.Add(new UDrainDWFDimension(1200, 300, 50, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1200, 450, 50, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1200, 600, 50, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1200, 750, 50, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1200, 900, 50, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1200, 1050, 50, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1200, 1200, 50, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1500, 600, 100, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1500, 750, 100, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1500, 900, 100, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1500, 1050, 100, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1500, 1200, 100, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1500, 1350, 100, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1500, 1500, 100, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1800, 750, 115, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1800, 900, 115, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1800, 1050, 115, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1800, 1200, 115, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1800, 1350, 115, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1800, 1500, 115, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1800, 1650, 115, 1075, 225));
            Dimensions.Add(new UDrainDWFDimension(1800, 1800, 115, 1075, 225));
        }
        #endregion

        #region Serialize
        /// <summary>
        /// Serializes the Parameters
        /// </summary>
        /// <param name="writer">The Binary Writer to Serialize Out</param>
        public override void Serialize(BinaryWriter writer)
        {
            // The version leads the record so Deserialize can pick a reader, and it accepts only
            // 1, so a layout change here needs a matching reader.
            int Version = 1;
            writer.Write(Version);

            // The header is Manning (double), ColourByLayer (bool), colour text and FB (double);
            // DeserializeVer1 reads the same types in the same order, and any mismatch shifts
            // every later read.
            writer.Write(Manning);
            writer.Write(ColourByLayer);
            // ColorConverter turns the colour into text, and ConvertFromString parses that text
            // back when reading; BinaryWriter stores the string with a length prefix.
            var colConvert = new ColorConverter();
            writer.Write(colConvert.ConvertToString(Colour));
            writer.Write(FB);

            // The count comes before the records so the reader knows how many dimensions to build;
            // an empty list writes 0 and no records.
            writer.Write(Dimensions.Count);
            for (int i = 0; i < Dimensions.Count; i++) { Dimensions[i].Serialize(writer); }

            // The gradients follow all dimensions, so they read back correctly only if each
            // dimension consumes exactly the bytes it wrote.
            writer.Write(MinGradient);
            writer.Write(MaxGradient);
        }
        /// <summary>
        /// Deserializes the Parameters
        /// </summary>
        /// <param name="reader">The Binary Reader to Deserialize In</param>
        public override void Deserialize(BinaryReader reader)
        {
            // The version integer is consumed before the check, so an unknown value throws with
            // the stream already four bytes further on.
            int v = reader.ReadInt32();
            if (v == 1) { DeserializeVer1(reader); }
            else { throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.BoxDrain.Deserialize"); }
        }

        private void DeserializeVer1(BinaryReader reader)
        {

            Manning = reader.ReadDouble();
            ColourByLayer = reader.ReadBoolean();
            var colConvert = new ColorConverter();
            Colour = (Color)colConvert.ConvertFromString(reader.ReadString());
            FB = reader.ReadDouble();

            int count = reader.ReadInt32();
            // A fresh list replaces the constructor's default sizes, so the loaded drain holds
            // only the stored dimensions, and none when count is 0.
            Dimensions = new List<UDrainDWFDimension>();
            for (int i = 0; i < count; i++)
            {
                // Each new dimension starts from its constructor defaults, which Deserialize then
                // overwrites.
                UDrainDWFDimension p = new UDrainDWFDimension();
                p.Deserialize(reader);
                Dimensions.Add(p);
            }

            MinGradient = reader.ReadDouble();
            MaxGradient = reader.ReadDouble();
        }
        #endregion

        #region Copy
        /// <summary>
        /// Copies this Parameter To The Target
        /// </summary>
        /// <param name="target">The Target Parameter</param>
        public void CopyTo(UDrainDWF target)
        {
            // Both copy methods delegate to Copy.CopyObject and differ only in which object is the
            // source and which the target.
            Copy.CopyObject<UDrainDWF>(this, target);
        }
        /// <summary>
        /// Copies the Source Parameter To This
        /// </summary>
        /// <param name="source">The Source Parameter</param>
        public void CopyFrom(UDrainDWF source)
        {
            Copy.CopyObject<UDrainDWF>(source, this);
        }
        #endregion
    }
    /// <summary>
    /// An Dimension for the U Drain from the DWMAC Standard
    /// </summary>
    public class UDrainDWFDimension : DrainDimension<UDrainDWFDimension>
    {
        /// <summary>
        /// Each key pairs a spreadsheet column header with an input label; the properties below use
        /// these keys to index the base class store.
        /// </summary>
        private static readonly DrainDimensionItemKey KEY_H = new DrainDimensionItemKey() { SpreadSheetHeader = "H, mm", InputLabel = "H" };
        private static readonly DrainDimensionItemKey KEY_W = new DrainDimensionItemKey() { SpreadSheetHeader = "W, mm", InputLabel = "W" };
        private static readonly DrainDimensionItemKey KEY_Td = new DrainDimensionItemKey() { SpreadSheetHeader = "td, mm", InputLabel = "td" };
        private static readonly DrainDimensionItemKey KEY_e = new DrainDimensionItemKey() { SpreadSheetHeader = "e, mm", InputLabel = "e" };
        private static readonly DrainDimensionItemKey KEY_c = new DrainDimensionItemKey() { SpreadSheetHeader = "c, mm", InputLabel = "c" };
        /// <summary>
        /// The key order here is H, W, td, c, e, which differs from the constructor's W, H order
        /// and from the W, H, td, c, e order of the binary record.
        /// </summary>
        public static readonly DrainDimensionType TYPE = new DrainDimensionType()
        {
            Name = "UDrainDWF",
            ValueTypes = new List<DrainDimensionItemKey>() { KEY_H, KEY_W, KEY_Td, KEY_c, KEY_e, }
        };

        #region Constructor
        /// <summary>
        /// Passing TYPE gives this dimension its five keys before LoadDefaults assigns through
        /// them.
        /// </summary>
        public UDrainDWFDimension() : base(TYPE) { LoadDefaults(); }
        /// <param name="w">The W Value</param>
        /// <param name="h">The H Value</param>
        /// <param name="td">The Td Value</param>
        /// <param name="c">The c Value</param>
        /// <param name="e">The e Value</param>
        public UDrainDWFDimension(double w, double h, double td, double c, double e) : this()
        {
            // Runs after this() has loaded defaults, so every value is overwritten; e.g. (750,
            // 450, 80, 450, 80) sets W 750, H 450, td 80, c 450, e 80.
            W = w; H = h; this.td = td; this.c = c; this.e = e;
        }
        #endregion

        /// <summary>
        /// Reloads the default parameters
        /// </summary>
        public override void LoadDefaults()
        {
            // These defaults equal the first catalogue entry: 600 x 300 with td 70, c 300 and e
            // 70.
            W = 600;
            H = 300;
            td = 70;
            e = 70;
            c = 300;
        }

        /// <summary>
        /// The Mass Inlet Width, mm
        /// </summary>
        public double W
        {
            // The value is kept in the base class store under KEY_W, not in a backing field.
            get { return this[KEY_W]; }
            set { this[KEY_W] = value; }
        }
        /// <summary>
        /// The Mass Inlet Height ((mm)
        /// </summary>
        public double H
        {
            get { return this[KEY_H]; }
            set { this[KEY_H] = value; }
        }
        /// <summary>
        /// The Height of the Rebate, mm
        /// </summary>
        public double td
        {
            get { return this[KEY_Td]; }
            set { this[KEY_Td] = value; }
        }
        /// <summary>
        /// The Horizontal Distance from Side of Mass Inlet to Neck, mm
        /// </summary>
        public double e
        {
            get { return this[KEY_e]; }
            set { this[KEY_e] = value; }
        }
        /// <summary>
        /// The Width of the Neck, mm
        /// </summary>
        public double c
        {
            get { return this[KEY_c]; }
            set { this[KEY_c] = value; }
        }

        /// <summary>
        /// Converts to a string
        /// </summary>
        /// <returns>W x H</returns>
        public override string ToString()
        {
            // The "0" format rounds to whole numbers and leaves out td, c and e, so sizes
            // differing only in those print alike.
            return W.ToString("0") + " x " + H.ToString("0");
        }

        /// <summary>
        /// Serializes this DrainDimension out
        /// </summary>
        /// <param name="writer">The Binary Writer to Serialize Out</param>
        public override void Serialize(BinaryWriter writer)
        {
            // Each record is its own version int followed by five doubles.
            int Version = 1;
            writer.Write(Version);

            // Written as W, H, td, c, e, the order DeserializeVer1 reads them back in.
            writer.Write(W);
            writer.Write(H);
            writer.Write(td);
            writer.Write(c);
            writer.Write(e);
        }
        /// <summary>
        /// Desirializes this DrainDimension in
        /// </summary>
        /// <param name="reader">The Binary Writer to Deserialize In</param>
        public override void Deserialize(BinaryReader reader)
        {
            // Only version 1 is accepted; any other value throws after the version bytes have been
            // read.
            int Version = reader.ReadInt32();
            if (Version == 1) { DeserializeVer1(reader); }
            else { throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.BoxDrainDimension.Deserialize"); }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            W = reader.ReadDouble();
            H = reader.ReadDouble();
            td = reader.ReadDouble();
            c = reader.ReadDouble();
            e = reader.ReadDouble();
        }
    }
}
