using DALSARIO.Parameters.DraNet.Drain;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace DALSARIO.Parameters.DraNet.Drain
{
    /// <summary>
    /// A Block Drain for the DraNet
    /// </summary>
    public class BlockDrain : Drain<BlockDrainDimension>, IParameter<BlockDrain>
    {
        #region Constructor
        /// <summary>
        /// Defaults include a fresh Iteration, which DeserializeVer3 relies on, since it reads into
        /// the existing object rather than creating one.
        /// </summary>
        public BlockDrain() : base() { LoadDefaults(); }
        #endregion

        #region Default
        /// <summary>
        /// Reinstates the Default Dimensions
        /// </summary>
        public void LoadDefaults()
        {
            // Common defaults go first so the colour, freeboard and inlet sizes set after them are
            // the values that stick.
            LoadCommonDefaults();
            Colour = Color.Firebrick;
            FB = 50;
            H1 = 600;
            W1 = 450;
            R = 75;
            DimensionConfiguration = BlockDrainDimension.TYPE;
            Dimensions = new List<BlockDrainDimension>();
            // Arguments are ordered (H2, W2); the defaults are all square.
            Dimensions.Add(new BlockDrainDimension(225, 225));
            Dimensions.Add(new BlockDrainDimension(300, 300));
            Dimensions.Add(new BlockDrainDimension(375, 375));
            Dimensions.Add(new BlockDrainDimension(450, 450));
            Dimensions.Add(new BlockDrainDimension(600, 600));

            // optimisation
            Iteration = new BlockDrainIteration();
        }
        /// <summary>
        /// Gets or Sets the height of the Block Drain Inlet
        /// </summary>
        public double H1 { get; set; }
        /// <summary>
        /// Gets or Sets the width of the Block Drain Inlet
        /// </summary>
        public double W1 { get; set; }
        /// <summary>
        /// Gets or Sets the Radius of the Block Drain Inlet
        /// </summary>
        public double R { get; set; }
        #endregion

        /// <summary>
        /// The Iterator for Optimisation
        /// </summary>
        public BlockDrainIteration Iteration { get; set; }

        #region Serialize
        /// <summary>
        /// Gets the version for serialization
        /// </summary>
        public int Version => 4;
        /// <summary>
        /// Serializes The BlockDrain to the Binary Stream
        /// </summary>
        /// <param name="writer">The Binary Writer to Serialze Out</param>
        public override void Serialize(BinaryWriter writer)
        {
            // Always writes the current Version (4); the switch picks the layout matching that
            // number.
            writer.Write(Version);

            switch (Version)
            {
                case 2: SerializeVer2(writer); break;
                case 3: SerializeVer3(writer); break;
                case 4: SerializeVer4(writer); break;

                // An unlisted version falls back to the version 2 layout while still writing the
                // other version number in the header, so the two must stay in step.
                default: SerializeVer2(writer); break;
            }
        }
        /// <summary>
        /// Version 2 layout: Manning, ColourByLayer, colour string, FB, H1, W1, R, then the counted
        /// dimension list.
        /// </summary>
        private void SerializeVer2(BinaryWriter writer)
        {
            writer.Write(Manning);
            writer.Write(ColourByLayer);
            var colConvert = new ColorConverter();
            writer.Write(colConvert.ConvertToString(Colour));
            writer.Write(FB);
            writer.Write(H1);
            writer.Write(W1);
            writer.Write(R);
            writer.Write(Dimensions.Count);
            for (int i = 0; i < Dimensions.Count; i++) { Dimensions[i].Serialize(writer); }
        }
        private void SerializeVer3(BinaryWriter writer)
        {
            // Each newer layout is the previous one plus fields appended at the end, so older
            // readers' field order stays fixed.
            SerializeVer2(writer);

            Iteration.Serialize(writer);
        }
        private void SerializeVer4(BinaryWriter writer)
        {
            SerializeVer3(writer);

            // The gradients come last, so data written as versions 1 to 3 loads with whatever
            // gradient values the object already held.
            writer.Write(MinGradient);
            writer.Write(MaxGradient);
        }

        /// <summary>
        /// Deserializes The BlockDrain to the Binary Stream
        /// </summary>
        /// <param name="reader">The Binary Reader to Deserialze In</param>
        public override void Deserialize(BinaryReader reader)
        {
            // Versions 1 to 4 are all readable; anything else throws before a field is changed.
            int v = reader.ReadInt32();
            switch (v)
            {
                case 1: DeserializeVer1(reader); break;
                case 2: DeserializeVer2(reader); break;
                case 3: DeserializeVer3(reader); break;
                case 4: DeserializeVer4(reader); break;
                default: throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.BlockDrain.Deserialize");
            }
        }

        /// <summary>
        /// Version 1 has no ColourByLayer or colour, so those keep their current values.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            Manning = reader.ReadDouble();
            FB = reader.ReadDouble();
            H1 = reader.ReadDouble();
            W1 = reader.ReadDouble();
            R = reader.ReadDouble();

            int count = reader.ReadInt32();
            Dimensions = new List<BlockDrainDimension>();
            for (int i = 0; i < count; i++)
            {
                BlockDrainDimension p = new BlockDrainDimension();
                p.Deserialize(reader);
                Dimensions.Add(p);
            }

            // optimisation defaults only (not serialized)
        }
        private void DeserializeVer2(BinaryReader reader)
        {
            Manning = reader.ReadDouble();
            ColourByLayer = reader.ReadBoolean();
            var colConvert = new ColorConverter();
            Colour = (Color)colConvert.ConvertFromString(reader.ReadString());

            FB = reader.ReadDouble();
            H1 = reader.ReadDouble();
            W1 = reader.ReadDouble();
            R = reader.ReadDouble();

            int count = reader.ReadInt32();
            Dimensions = new List<BlockDrainDimension>();
            for (int i = 0; i < count; i++)
            {
                BlockDrainDimension p = new BlockDrainDimension();
                p.Deserialize(reader);
                Dimensions.Add(p);
            }

            // optimisation defaults only (not serialized)
        }
        /// <summary>
        /// Reads into the existing Iteration, which must already exist; the constructor's defaults
        /// provide it.
        /// </summary>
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
        #endregion

        #region Copy
        /// <summary>
        /// Copies this Parameter To The Target
        /// </summary>
        /// <param name="target">The Target Parameter</param>
        public void CopyTo(BlockDrain target)
        {
            Copy.CopyObject<BlockDrain>(this, target);
        }
        /// <summary>
        /// Copies the Source Parameter To This
        /// </summary>
        /// <param name="source">The Source Parameter</param>
        public void CopyFrom(BlockDrain source)
        {
            Copy.CopyObject<BlockDrain>(source, this);
        }
        #endregion
    }
    /// <summary>
    /// An Dimension for the Block Drain for the DraNet
    /// </summary>
    public class BlockDrainDimension : DrainDimension<BlockDrainDimension>
    {
        /// <summary>
        /// Column order comes from ValueTypes (H2, W2), which matches the constructor's argument
        /// order.
        /// </summary>
        private static readonly DrainDimensionItemKey KEY_H2 = new DrainDimensionItemKey() { SpreadSheetHeader = "H2, mm", InputLabel = "H2" };
        private static readonly DrainDimensionItemKey KEY_W2 = new DrainDimensionItemKey() { SpreadSheetHeader = "W2, mm", InputLabel = "W2" };
        public static readonly DrainDimensionType TYPE = new DrainDimensionType()
        {
            Name = "Block",
            ValueTypes = new List<DrainDimensionItemKey>() { KEY_H2, KEY_W2,}
        };

        #region Constructor
        public BlockDrainDimension() : base(TYPE) { LoadDefaults(); }
        /// <param name="h2">The H2 Value, mm</param>
        /// <param name="w2">The W2 Value, mm</param>
        public BlockDrainDimension(double h2, double w2) : this()
        {
            H2 = h2;
            W2 = w2;
        }
        /// <param name="dim">The H2 x W2 Value, mm</param>
        public BlockDrainDimension(string dim) : this()
        {
            // Expects "H2 x W2", split on a lowercase x; for "450 x 600", H2 = 450 and W2 = 600.
            string[] hw = dim.Split('x');
            // Any other number of parts leaves the defaults of 305 x 305 in place.
            if (hw.Length == 2)
            {
                // Each side that fails to parse becomes 0, because TryParse sets its out value to
                // 0 on failure.
                double.TryParse(hw[0].Trim(), out double h2); double.TryParse(hw[1].Trim(), out double w2);
                H2 = h2;
                W2 = w2;
            }
        }
        #endregion

        /// <summary>
        /// Reloads the default parameters
        /// </summary>
        public override void LoadDefaults()
        {
            H2 = 305;
            W2 = 305;
        }

        /// <summary>
        /// the H2 Value (mm)
        /// </summary>
        public double H2
        {
            get { return this[KEY_H2]; }
            set { this[KEY_H2] = value; }
        }
        /// <summary>
        /// The W2 Value (mm)
        /// </summary>
        public double W2
        {
            get { return this[KEY_W2]; }
            set { this[KEY_W2] = value; }
        }

        /// <summary>
        /// Converts to a string
        /// </summary>
        /// <returns>H2 x W2</returns>
        public override string ToString()
        {
            // Rounds to whole millimetres, giving the same "H2 x W2" form that the string
            // constructor reads back.
            return H2.ToString("0") + " x " + W2.ToString("0");
        }

        /// <summary>
        /// Serializes this DrainDimension out
        /// </summary>
        /// <param name="writer">The Binary Writer to Serialize Out</param>
        public override void Serialize(BinaryWriter writer)
        {
            int Version = 1;
            writer.Write(Version);

            writer.Write(H2);
            writer.Write(W2);
        }
        /// <summary>
        /// Desirializes this DrainDimension in
        /// </summary>
        /// <param name="reader">The Binary Writer to Deserialize In</param>
        public override void Deserialize(BinaryReader reader)
        {
            int v = reader.ReadInt32();
            if (v == 1) { DeserializeVer1(reader); }
            else { throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.BlockDrainDimension.Deserialize"); }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            H2 = reader.ReadDouble();
            W2 = reader.ReadDouble();
        }
    }
    /// <summary>
    /// The Class of Block Drain Optimisation Properties
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class BlockDrainIteration : IParameter<BlockDrainIteration>, IOpenDrainIteration
    {
        /// <summary>
        /// Only this constructor loads the defaults; the three-value constructor sets every field
        /// itself.
        /// </summary>
        public BlockDrainIteration() : base() { LoadDefaults(); }
        /// <param name="h1Ratio">The H1 Ratio</param>
        /// <param name="w1Ratio">The W1 Ratio</param>
        /// <param name="r">The Radius</param>
        public BlockDrainIteration(double h1Ratio, double w1Ratio, double r) { this.h1Ratio = h1Ratio; this.w1Ratio = w1Ratio; this.r = r; }

        /// <summary>
        /// Loads the Defaults for the Properties
        /// </summary>
        public void LoadDefaults()
        {
            h1Ratio = 2;
            w1Ratio = 2;
            r = 75;
        }

        /// <summary>
        /// The h1Ratio Value
        /// </summary>
        public double h1Ratio;
        /// <summary>
        /// The h1Ratio Value
        /// </summary>
        [Category("Iteration"), PropertyOrder(1)]
        [DisplayName("Maximum H1 / W1 Ratio")]
        public double H1Ratio { get { return h1Ratio; } set { h1Ratio = value; } }
        /// <summary>
        /// The w1Ratio Value
        /// </summary>
        public double w1Ratio;
        /// <summary>
        /// The w1Ratio Value
        /// </summary>
        [Category("Iteration"), PropertyOrder(2)]
        [DisplayName("W1 / H2 Ratio")]
        public double W1Ratio { get { return w1Ratio; } set { w1Ratio = value; } }
        /// <summary>
        /// The r Value
        /// </summary>
        public double r;
        /// <summary>
        /// The r Value
        /// </summary>        
        [Category("Iteration"), PropertyOrder(3)]
        [DisplayName("R, mm")]
        public double R { get { return r; } set { r = value; } }

        #region Serialize
        /// <summary>
        /// Serializes The BlockDrain to the Binary Stream
        /// </summary>
        /// <param name="writer">The Binary Writer to Serialze Out</param>
        public void Serialize(BinaryWriter writer)
        {
            // Version 2 drops a value that version 1 stored between w1Ratio and r.
            int Version = 2;
            writer.Write(Version);

            writer.Write(h1Ratio);
            writer.Write(w1Ratio);
            writer.Write(r);
        }

        /// <summary>
        /// Deserializes The BlockDrain to the Binary Stream
        /// </summary>
        /// <param name="reader">The Binary Reader to Deserialze In</param>
        public void Deserialize(BinaryReader reader)
        {
            int v = reader.ReadInt32();
            switch (v)
            {
                // Version 1 data is still readable, through the reader that skips the dropped
                // value.
                case 1: DeserializeVer1(reader); break;
                case 2: DeserializeVer2(reader); break;
                default: throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.BlockDrainIteration.Deserialize");
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            h1Ratio = reader.ReadDouble();
            w1Ratio = reader.ReadDouble();
            // obsolete value, read and discarded
            reader.ReadDouble();
            r = reader.ReadDouble();
        }
        private void DeserializeVer2(BinaryReader reader)
        {
            h1Ratio = reader.ReadDouble();
            w1Ratio = reader.ReadDouble();
            r = reader.ReadDouble();
        }
        #endregion

        #region Copy
        /// <summary>
        /// Copies this Parameter To The Target
        /// </summary>
        /// <param name="target">The Target Parameter</param>
        public void CopyTo(BlockDrainIteration target)
        {
            Copy.CopyObject<BlockDrainIteration>(this, target);
        }
        /// <summary>
        /// Copies the Source Parameter To This
        /// </summary>
        /// <param name="source">The Source Parameter</param>
        public void CopyFrom(BlockDrainIteration source)
        {
            Copy.CopyObject<BlockDrainIteration>(source, this);
        }
        #endregion
    }
}
