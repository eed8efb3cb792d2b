/*
 * Defines a U drain with a three-value size list (W, H, td), along with its Manning value, colour,
 * FB and gradient limits, and writes and reads it as a versioned binary record. The dimension
 * class keeps its values in the base class's keyed store under static keys, which also make up the
 * dimension type the drain is configured with. Serialize emits the drain header, a count, each
 * dimension's own versioned record and then the gradients, and DeserializeVer1 reads the same
 * sequence. LoadDefaults runs from each constructor, so a new drain carries 34 sizes.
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
    /// The U-Drain from the WMAC Standard
    /// </summary>
    public class UDrainStandard : Drain<UDrainStandardDimension>, IParameter<UDrainStandard>
    {
        #region Constructor
        /// <summary>
        /// Defaults are loaded at once, so Dimensions and DimensionConfiguration are set before any
        /// caller uses the drain.
        /// </summary>
        public UDrainStandard() : base() { LoadDefaults(); }
        #endregion

        #region Default
        /// <summary>
        /// Reinstates the Default Dimensions
        /// </summary>
        public void LoadDefaults()
        {
            // Called before the assignments below so that these drain-specific values win over
            // anything it sets for the same members.
            LoadCommonDefaults();
            Colour = Color.DarkBlue;
            FB = 50;
            DimensionConfiguration = UDrainStandardDimension.TYPE;
            // Replaces rather than extends the list, so repeating LoadDefaults drops any sizes
            // added or edited since.
            Dimensions = new List<UDrainStandardDimension>();
            // Arguments are W, H, td; this row yields W 600, H 300, td 70 and ToString "600 x
            // 300". td depends only on W: 70 at 600, 80 at 750 and 900, 50 at 1200, 100 at 1500,
            // 115 at 1800.
            Dimensions.Add(new UDrainStandardDimension(600, 300, 70));
            Dimensions.Add(new UDrainStandardDimension(600, 450, 70));
            Dimensions.Add(new UDrainStandardDimension(600, 600, 70));
            Dimensions.Add(new UDrainStandardDimension(750, 300, 80));
            Dimensions.Add(new UDrainStandardDimension(750, 450, 80));
            Dimensions.Add(new UDrainStandardDimension(750, 600, 80));
            Dimensions.Add(new UDrainStandardDimension(750, 750, 80));
            Dimensions.Add(new UDrainStandardDimension(900, 300, 80));
            Dimensions.Add(new UDrainStandardDimension(900, 450, 80));
            Dimensions.Add(new UDrainStandardDimension(900, 600, 80));
            Dimensions.Add(new UDrainStandardDimension(900, 750, 80));
            Dimensions.Add(new UDrainStandardDimension(900, 900, 80));
            Dimensions.Add(new UDrainStandardDimension(1200, 300, 50));
            Dimensions.Add(new UDrainStandardDimension(1200, 450, 50));
            Dimensions.Add(new UDrainStandardDimension(1200, 600, 50));
            Dimensions.Add(new UDrainStandardDimension(1200, 750, 50));
            Dimensions.Add(new UDrainStandardDimension(1200, 900, 50));
            Dimensions.Add(new UDrainStandardDimension(1200, 1050, 50));
            Dimensions.Add(new UDrainStandardDimension(1200, 1200, 50));
            // The 1500 and 1800 groups start at H 600 and H 750 rather than at 300.
            Dimensions.Add(new UDrainStandardDimension(1500, 600, 100));
            Dimensions.Add(new UDrainStandardDimension(1500, 750, 100));
            Dimensions.Add(new UDrainStandardDimension(1500, 900, 100));
            Dimensions.Add(new UDrainStandardDimension(1500, 1050, 100));
            Dimensions.Add(new UDrainStandardDimension(1500, 1200, 100));
            Dimensions.Add(new UDrainStandardDimension(1500, 1350, 100));
            Dimensions.Add(new UDrainStandardDimension(1500, 1500, 100));
            Dimensions.Add(new UDrainStandardDimension(1800, 750, 115));
            Dimensions.Add(new UDrainStandardDimension(1800, 900, 115));
            Dimensions.Add(new UDrainStandardDimension(1800, 1050, 115));
            Dimensions.Add(new UDrainStandardDimension(1800, 1200, 115));
            Dimensions.Add(new UDrainStandardDimension(1800, 1350, 115));
            Dimensions.Add(new UDrainStandardDimension(1800, 1500, 115));
            Dimensions.Add(new UDrainStandardDimension(1800, 1650, 115));
            Dimensions.Add(new UDrainStandardDimension(1800, 1800, 115));
        }
        #endregion

        #region Serialize

        /// <summary>
        /// Serializes the Parameters
        /// </summary>
        /// <param name="writer">The Binary Writer to Serialize Out</param>
        public override void Serialize(BinaryWriter writer)
        {
            // Deserialize accepts only version 1, so the written layout and DeserializeVer1 have
            // to change together.
            int Version = 1;
            writer.Write(Version);

            // Field order and types (double, bool, string, double) must match DeserializeVer1
            // exactly, or every later read is misaligned.
            writer.Write(Manning);
            writer.Write(ColourByLayer);
            // The colour is stored as converter text and parsed back with
            // ColorConverter.ConvertFromString when reading.
            var colConvert = new ColorConverter();
            writer.Write(colConvert.ConvertToString(Colour));
            writer.Write(FB);

            // The count lets the reader rebuild the list; zero writes no dimension records.
            writer.Write(Dimensions.Count);
            for (int i = 0; i < Dimensions.Count; i++) { Dimensions[i].Serialize(writer); }

            // Placed after the dimensions, so they read back correctly only if each dimension
            // consumes exactly what it wrote.
            writer.Write(MinGradient);
            writer.Write(MaxGradient);
        }
        /// <summary>
        /// Deserializes the Parameters
        /// </summary>
        /// <param name="reader">The Binary Reader to Deserialize In</param>
        public override void Deserialize(BinaryReader reader)
        {
            // The four version bytes are consumed before the check, and an unsupported value
            // throws an Exception.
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
            // Discards the constructor's default sizes, leaving only what the stream holds.
            Dimensions = new List<UDrainStandardDimension>();
            for (int i = 0; i < count; i++)
            {
                // Starts from defaults that Deserialize then overwrites with the stored W, H and
                // td.
                UDrainStandardDimension p = new UDrainStandardDimension();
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
        public void CopyTo(UDrainStandard target)
        {
            // CopyTo and CopyFrom both hand the work to Copy.CopyObject with source and target
            // swapped.
            Copy.CopyObject<UDrainStandard>(this, target);
        }
        /// <summary>
        /// Copies the Source Parameter To This
        /// </summary>
        /// <param name="source">The Source Parameter</param>
        public void CopyFrom(UDrainStandard source)
        {
            Copy.CopyObject<UDrainStandard>(source, this);
        }
        #endregion
    }
    /// <summary>
    /// An Dimension for the Parameters for the U-Drain from the WMAC Standard
    /// </summary>
    public class UDrainStandardDimension : DrainDimension<UDrainStandardDimension>
    {
        /// <summary>
        /// Keys pair a spreadsheet header with an input label and address the base class store.
        /// </summary>
        private static readonly DrainDimensionItemKey KEY_H = new DrainDimensionItemKey() { SpreadSheetHeader = "H, mm", InputLabel = "H" };
        private static readonly DrainDimensionItemKey KEY_W = new DrainDimensionItemKey() { SpreadSheetHeader = "W, mm", InputLabel = "W" };
        private static readonly DrainDimensionItemKey KEY_td = new DrainDimensionItemKey() { SpreadSheetHeader = "td, mm", InputLabel = "td" };
        /// <summary>
        /// Lists the keys as H, W, td, while the constructor, LoadDefaults and the binary record
        /// all use W, H, td.
        /// </summary>
        public static readonly DrainDimensionType TYPE = new DrainDimensionType()
        {
            Name = "UDrainStandard",
            ValueTypes = new List<DrainDimensionItemKey>() { KEY_H, KEY_W, KEY_td }
        };

        #region Constructor
        /// <summary>
        /// TYPE goes to the base constructor before LoadDefaults writes through its keys.
        /// </summary>
        public UDrainStandardDimension() : base(TYPE) { LoadDefaults(); }
        /// <param name="w">The W Value</param>
        /// <param name="h">The H Value</param>
        /// <param name="td">The Td Value</param>
        public UDrainStandardDimension(double w, double h, double td) : this()
        {
            // this() has already applied the defaults; these three assignments replace all of
            // them.
            W = w; H = h; Td = td;
        }
        #endregion

        /// <summary>
        /// Reloads the default parameters
        /// </summary>
        public override void LoadDefaults()
        {
            W = 600;
            H = 300;
            Td = 70;
        }

        /// <summary>
        /// The Width of the Drain, mm
        /// </summary>
        public double W
        {
            // Reads and writes go to the base class store under KEY_W, not to a backing field.
            get { return this[KEY_W]; }
            set { this[KEY_W] = value; }
        }
        /// <summary>
        /// The Height of the Drain, mm
        /// </summary>
        public double H
        {
            get { return this[KEY_H]; }
            set { this[KEY_H] = value; }
        }
        /// <summary>
        /// The Height of the Rebate, mm
        /// </summary>       
        public double Td
        {
            get { return this[KEY_td]; }
            set { this[KEY_td] = value; }
        }

        /// <summary>
        /// Converts to a string
        /// </summary>
        /// <returns>W x H</returns>
        public override string ToString()
        {
            // The whole-number format omits Td, so sizes differing only in Td show the same text,
            // and a W of 1200.4 with H 300 prints as "1200 x 300".
            return W.ToString("0") + " x " + H.ToString("0");
        }

        /// <summary>
        /// Serializes this DrainDimension out
        /// </summary>
        /// <param name="writer">The Binary Writer to Serialize Out</param>
        public override void Serialize(BinaryWriter writer)
        {
            // Each record is a version int followed by three doubles.
            int Version = 1;
            writer.Write(Version);

            writer.Write(W);
            writer.Write(H);
            writer.Write(Td);
        }
        /// <summary>
        /// Desirializes this DrainDimension in
        /// </summary>
        /// <param name="reader">The Binary Writer to Deserialize In</param>
        public override void Deserialize(BinaryReader reader)
        {
            // Versions other than 1 throw after the int has been read.
            int Version = reader.ReadInt32();
            if (Version == 1) { DeserializeVer1(reader); }
            else { throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.BoxDrainDimension.Deserialize"); }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            W = reader.ReadDouble();
            H = reader.ReadDouble();
            Td = reader.ReadDouble();
        }
    }
}
