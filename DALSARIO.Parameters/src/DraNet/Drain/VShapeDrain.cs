/*
 * Defines the V-shaped drain parameter set and its dimension rows of H, W1 and W2, stored in
 * versioned binary streams. VShapeDrain sets shared drain fields and four default sizes. It writes
 * them in the same layout as the other drain types: Manning, colour, freeboard, the rows written
 * by each row's own Serialize, then the gradients. VShapeDrainDimension keeps its values in the
 * base class's keyed storage and shares a text form "H x W1 x W2" between ToString and its string
 * constructor. Rows are at format version 2; version 1 rows held a single width that the reader
 * splits in half.
 */
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace DALSARIO.Parameters.DraNet.Drain
{
    public class VShapeDrain : Drain<VShapeDrainDimension>, IParameter<VShapeDrain>
    {
        public VShapeDrain()
            : base()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            // Shared defaults are applied first, and the colour, FB and sizes below then set the
            // V-shape values.
            LoadCommonDefaults();           
            Colour = Color.Snow;
            FB = 100;
            DimensionConfiguration = VShapeDrainDimension.TYPE;
            Dimensions = new List<VShapeDrainDimension>();
            // Arguments are H, W1, W2. In each default row W1 and W2 equal half of H, so 150 gives
            // 75 and 75.
            Dimensions.Add(new VShapeDrainDimension(150, 75, 75));
            Dimensions.Add(new VShapeDrainDimension(300, 150, 150));
            Dimensions.Add(new VShapeDrainDimension(450, 225, 225));
            Dimensions.Add(new VShapeDrainDimension(600, 300, 300));
        }

        /// <summary>
        /// Version 3 layout: version, Manning, ColourByLayer, colour string, FB, dimension count,
        /// each dimension's block, MinGradient, MaxGradient.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            int version = 3;
            writer.Write(version);
            writer.Write(Manning);
            writer.Write(ColourByLayer);
            ColorConverter c = new ColorConverter();
            writer.Write(c.ConvertToString(Colour));
            writer.Write(FB);
            writer.Write(Dimensions.Count);
            for (int i = 0; i < Dimensions.Count; ++i)
            {
                Dimensions[i].Serialize(writer);
            }
            writer.Write(MinGradient);
            writer.Write(MaxGradient);
        }

        /// <summary>
        /// Any version other than 1 to 3 throws an Exception.
        /// </summary>
        public override void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    {
                        DeserializeVer1(reader);
                        break;
                    }
                case 2:
                    {
                        DeserializeVer2(reader);
                        break;
                    }
                case 3:
                    {
                        DeserializeVer3(reader);
                        break;
                    }
                default:
                    {
                        throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.HalfRoundDrain.Deserialize");
                    }
            }
        }

        /// <summary>
        /// Version 1 carries only Manning, FB and the rows. Colour and gradients keep whatever
        /// values the instance already had.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {

            Manning = reader.ReadDouble();
            FB = reader.ReadDouble();

            int count = reader.ReadInt32();
            Dimensions = new List<VShapeDrainDimension>();
            for (int i = 0; i < count; ++i)
            {
                VShapeDrainDimension dim = new VShapeDrainDimension();
                dim.Deserialize(reader);
                Dimensions.Add(dim);
            }
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            Manning = reader.ReadDouble();
            ColourByLayer = reader.ReadBoolean();
            ColorConverter c = new ColorConverter();
            Colour = (Color)c.ConvertFromString(reader.ReadString());
            FB = reader.ReadDouble();

            int count = reader.ReadInt32();
            // A fresh list replaces the old one, so rows are never duplicated across reads.
            Dimensions = new List<VShapeDrainDimension>();
            for (int i = 0; i < count; ++i)
            {
                VShapeDrainDimension dim = new VShapeDrainDimension();
                dim.Deserialize(reader);
                Dimensions.Add(dim);
            }
        }

        /// <summary>
        /// Version 3 is version 2 followed by the two gradient doubles.
        /// </summary>
        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            MinGradient = reader.ReadDouble();
            MaxGradient = reader.ReadDouble();
        }

        public void CopyTo(VShapeDrain target)
        {
            Utilities.Interface.Copy.CopyObject<VShapeDrain>(this, target);
        }

        public void CopyFrom(VShapeDrain source)
        {
            Utilities.Interface.Copy.CopyObject<VShapeDrain>(source, this);
        }
    }

    public class VShapeDrainDimension : DrainDimension<VShapeDrainDimension>
    {
        private static readonly DrainDimensionItemKey KEY_H = new DrainDimensionItemKey { SpreadSheetHeader = "H, mm", InputLabel = "H" };
        private static readonly DrainDimensionItemKey KEY_W1 = new DrainDimensionItemKey { SpreadSheetHeader = "W1, mm", InputLabel = "W1" };
        private static readonly DrainDimensionItemKey KEY_W2 = new DrainDimensionItemKey { SpreadSheetHeader = "W2, mm", InputLabel = "W2" };

        /// <summary>
        /// Column order H, W1, W2 matches the constructor, Serialize and ToString.
        /// </summary>
        public static readonly DrainDimensionType TYPE = new DrainDimensionType
        {
            Name = "V-Shape",
            ValueTypes = new List<DrainDimensionItemKey>() { 
                KEY_H,
                KEY_W1,
                KEY_W2
            }
        };

        /// <summary>
        /// LoadDefaults runs after base(TYPE), so every constructor path starts from 300, 150, 150.
        /// </summary>
        public VShapeDrainDimension(): base(TYPE)
        {
            LoadDefaults();
        }

        public VShapeDrainDimension(double h, double w1, double w2) : this()
        {
            H = h;
            W1 = w1;
            W2 = w2;
        }

        /// <summary>
        /// Parses "H x W1 x W2", so "600 x 300 x 300" gives H 600, W1 300 and W2 300. Anything that
        /// does not split into exactly three parts keeps the defaults 300, 150, 150, and an
        /// uppercase 'X' does not separate. An unparsable number becomes 0.
        /// </summary>
        public VShapeDrainDimension(string dim) : this()
        {
            string[] tmp = dim.Split('x');
            if (tmp.Length == 3)
            {
                double h;
                double.TryParse(tmp[0].Trim(), out h);
                double w1;
                double.TryParse(tmp[1].Trim(), out w1);
                double w2;
                double.TryParse(tmp[2].Trim(), out w2);
                H = h;
                W1 = w1;
                W2 = w2;
            }
        }

        public override void LoadDefaults()
        {
            H = 300;
            W1 = 150;
            W2 = 150;
        }

        public double H
        {
            get
            {
                return this[KEY_H];
            }
            set
            {
                this[KEY_H] = value;
            }
        }
        public double W2
        {
            get
            {
                return this[KEY_W2];
            }
            set
            {
                this[KEY_W2] = value;
            }
        }
        public double W1
        {
            get
            {
                return this[KEY_W1];
            }
            set
            {
                this[KEY_W1] = value;
            }
        }

    

        /// <summary>
        /// Writes the same "H x W1 x W2" form that the string constructor reads, rounding each
        /// value to a whole number.
        /// </summary>
        public override string ToString()
        {
            return H.ToString("0") + " x " + W1.ToString("0") + " x " + W2.ToString("0");
        }
       
        #region StorageFile
        /// <summary>
        /// Layout: int version 2, then H, W1, W2 as doubles.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            int version = 2;
            writer.Write(version);
            writer.Write(H);
            writer.Write(W1);
            writer.Write(W2);
        }

        /// <summary>
        /// Versions other than 1 and 2 throw.
        /// </summary>
        public override void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    {
                        DeserializeVer1(reader);
                        break;
                    }
                case 2:
                    {
                        DeserializeVer2(reader);
                        break;
                    }
                default:
                    {
                        throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.VShapeDrainDimension.Deserialize");
                    }
            }
        }

        /// <summary>
        /// Version 1 rows held one width double. Half of it goes to each side, so a stored 300
        /// becomes W1 150 and W2 150.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            H = reader.ReadDouble();
            W1 = reader.ReadDouble() / 2;
            W2 = W1;
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            H = reader.ReadDouble();
            W1 = reader.ReadDouble();
            W2 = reader.ReadDouble();
        }
        #endregion
    }
}
