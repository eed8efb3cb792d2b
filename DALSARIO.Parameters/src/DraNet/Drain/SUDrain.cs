/*
 * Defines a drain type whose cross-section sizes are width, height and cantilever triples, and
 * writes it to and reads it back from a versioned binary stream. SUDrain holds the drain-wide
 * settings and a list of SUDrainDimension entries. Its Serialize writes its own fields, then the
 * entry count, then hands each entry to SUDrainDimension.Serialize, and Deserialize reads them
 * back in exactly that order. Both classes put the version number 1 before their data and reject
 * any other. SUDrainDimension keeps its three sizes in the base dimension store under the static
 * item keys listed in TYPE.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.DraNet.Drain
{
    public class SUDrain : Drain<SUDrainDimension>, IParameter<SUDrain>, IMESSerialize, IMESCopy<SUDrain>
    {
        /// <summary>
        /// Calls LoadDefaults, so every new instance starts with the default colour, FB and
        /// four-entry dimension list.
        /// </summary>
        public SUDrain() => LoadDefaults();

        public void LoadDefaults()
        {
            // The shared defaults come first, so the assignments that follow override anything
            // they set.
            LoadCommonDefaults();
            Colour = Color.DarkBlue;
            FB = 50;
            // Uses the same TYPE descriptor that each SUDrainDimension passes to its base
            // constructor, which names the H, W and C items.
            DimensionConfiguration = SUDrainDimension.TYPE;
            #region Dimensions

            #region 'Version 1
            // The list is replaced rather than cleared, so a reference to the old list keeps its
            // old entries. Each entry is (W, H, Cantilever), e.g. the second is 600 wide, 900 high
            // with a cantilever of 150.
            Dimensions = new List<SUDrainDimension>();
            Dimensions.Add(new SUDrainDimension(600, 600, 150));
            Dimensions.Add(new SUDrainDimension(600, 900, 150));
            Dimensions.Add(new SUDrainDimension(1200, 1200, 125));
            Dimensions.Add(new SUDrainDimension(1200, 1200, 125));
            #endregion

            #endregion
        }

        #region '双元路径
        /// <summary>
        /// This field order is the stream format: version, Manning, ColourByLayer, colour string,
        /// FB, count, each dimension, MinGradient, MaxGradient. DeserializeVer1 must read in the
        /// same order.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            writer.Write(Manning);
            writer.Write(ColourByLayer);
            ColorConverter colorConverter = new ColorConverter();
            // The colour is stored as its ColorConverter string form and parsed back with the same
            // converter.
            writer.Write(colorConverter.ConvertToString(Colour));
            writer.Write(this.FB);
            // The count goes before the entries so the reader knows how many nested dimension
            // records follow.
            writer.Write(this.Dimensions.Count);
            for (int i = 0; i < this.Dimensions.Count; i++)
            {
                this.Dimensions[i].Serialize(writer);
            }
            writer.Write(this.MinGradient);
            writer.Write(this.MaxGradient);
        }

        public override void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // Only version 1 is understood; any other value throws before any field is changed.
            if (version == 1)
            {
                DeserializeVer1(reader);
                return;
            }
            throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.BoxDrain.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            Manning = reader.ReadDouble();
            ColourByLayer = reader.ReadBoolean();
            ColorConverter colorConverter = new ColorConverter();
            Colour = (Color) colorConverter.ConvertFromString(reader.ReadString());
            this.FB = reader.ReadDouble();
            int dimensionCount = reader.ReadInt32();
            // A new list is built, so existing entries are discarded, not merged. Each entry reads
            // its own version prefix.
            this.Dimensions = new List<SUDrainDimension>();
            for (int i = 0; i < dimensionCount; i++)
            {
                SUDrainDimension dimension = new SUDrainDimension();
                dimension.Deserialize(reader);
                this.Dimensions.Add(dimension);
            }
            this.MinGradient = reader.ReadDouble();
            this.MaxGradient = reader.ReadDouble();
        }

        /// <summary>
        /// Copy.CopyObject does the copying; CopyTo and CopyFrom differ only in direction.
        /// </summary>
        public void CopyTo(SUDrain target) => Copy.CopyObject(this, target);

        public void CopyFrom(SUDrain source) => Copy.CopyObject(source, this);

        #endregion
    }

    public class SUDrainDimension : DrainDimension<SUDrainDimension>
    {
        /// <summary>
        /// Passes TYPE to the base constructor before LoadDefaults sets W, H and Cantilever through
        /// the keyed store.
        /// </summary>
        public SUDrainDimension(): base(TYPE) => LoadDefaults();

        /// <summary>
        /// Chains to the parameterless constructor, so the defaults are set first and then
        /// overwritten.
        /// </summary>
        public SUDrainDimension(double w, double h, double cantilever) : this()
        {
            W = w;
            H = h;
            Cantilever = cantilever;
        }

        /// <summary>
        /// Expects text like "600 x 900 x 150". Splitting on lowercase 'x' must give exactly three
        /// parts, or the 600/300/150 defaults stay. A part that fails to parse becomes 0, because
        /// TryParse sets its output to 0 on failure, and parsing follows the current culture.
        /// </summary>
        public SUDrainDimension(string dim) : this()
        {
            var d = dim.Split('x');
            if (d.Length == 3)
            {
                double.TryParse(d[0].Trim(), out double w);
                double.TryParse(d[1].Trim(), out double h);
                double.TryParse(d[2].Trim(), out double cantilever);
                W = w;
                H = h;
                Cantilever = cantilever;
            }
        }

        public override void LoadDefaults()
        {
            W = 600;
            H = 300;
            Cantilever = 150;
        }

        private static readonly DrainDimensionItemKey KEY_H = new DrainDimensionItemKey()
        {
            SpreadSheetHeader = "H, mm",
            InputLabel = "H",
        };

        private static readonly DrainDimensionItemKey KEY_W = new DrainDimensionItemKey()
        {
            SpreadSheetHeader = "W, mm",
            InputLabel = "W",
        };

        private static readonly DrainDimensionItemKey KEY_Cantilever = new DrainDimensionItemKey()
        {
            SpreadSheetHeader = "C, mm",
            InputLabel = "C",
        };


        /// <summary>
        /// ValueTypes is ordered H, W, C, unlike the W, H, C order used by the constructor and the
        /// binary format.
        /// </summary>
        public static readonly DrainDimensionType TYPE = new DrainDimensionType()
        {
            Name = nameof(SUDrain),
            ValueTypes = new List<DrainDimensionItemKey>() { KEY_H, KEY_W, KEY_Cantilever }
        };

        /// <summary>
        /// Each size property reads and writes the base store through its key, so no value lives in
        /// a field of this class.
        /// </summary>
        public double Cantilever { get => this[KEY_Cantilever]; set => this[KEY_Cantilever] = value; }

        public double W { get => this[KEY_W]; set => this[KEY_W] = value; }

        public double H { get => this[KEY_H]; set => this[KEY_H] = value; }


        /// <summary>
        /// Shows only width and height with no decimals, e.g. W 600.4 and H 900 give "600 x 900";
        /// the cantilever is left out.
        /// </summary>
        public override string ToString() => $"{W:0} x {H:0}";

        #region '双元路径

        /// <summary>
        /// Writes version 1, then W, H, Cantilever; DeserializeVer1 reads the same three doubles in
        /// this order.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            writer.Write(W);
            writer.Write(H);
            writer.Write(Cantilever);
        }

        public override void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            if (version == 1)
            {
                DeserializeVer1(reader);
                return;
            }
            throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.BoxDrainDimension.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            W = reader.ReadDouble();
            H = reader.ReadDouble();
            Cantilever = reader.ReadDouble();
        }

        #endregion
    }
}
