/*
 * Defines the trapezoid drain parameter set and its dimension rows of H, W1 and W2, all stored in
 * versioned binary streams. TrapezoidDrain fills shared drain fields and four default sizes. It
 * then writes Manning, colour, freeboard, the dimension rows and the gradients, and reading
 * rebuilds the dimension list from a stored count. TrapezoidDrainDimension keeps its three values
 * in the base class's keyed storage. It converts to and from a text form "H x W2/W1" that ToString
 * and the string constructor share. Argument order matters: the numeric constructor, Serialize and
 * the text form all place W2 before W1.
 */
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace DALSARIO.Parameters.DraNet.Drain
{
    public class TrapezoidDrain : Drain<TrapezoidDrainDimension>, IParameter<TrapezoidDrain>
    {
        public TrapezoidDrain() : base()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            // Shared defaults come first, so the trapezoid-specific colour, FB and sizes set below
            // are what remain.
            LoadCommonDefaults();           
            Colour = Color.Magenta;
            FB = 100;
            DimensionConfiguration = TrapezoidDrainDimension.TYPE;
            Dimensions = new List<TrapezoidDrainDimension>();
            // Arguments are H, W2, W1, so this row has H 150, W2 150 and W1 450.
            Dimensions.Add(new TrapezoidDrainDimension(150, 150, 450));
            Dimensions.Add(new TrapezoidDrainDimension(300, 300, 900));
            Dimensions.Add(new TrapezoidDrainDimension(450, 450, 1350));
            Dimensions.Add(new TrapezoidDrainDimension(600, 600, 1800));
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
                        throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.TrapezoidDrain.Deserialize");
                    }
            }
        }

        /// <summary>
        /// Version 1 has no colour fields. Version 2 adds ColourByLayer and the colour string, and
        /// version 3 adds the gradients. Members that a version lacks are left as they were.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {

            Manning = reader.ReadDouble();
            FB = reader.ReadDouble();

            int count = reader.ReadInt32();
            // The list is replaced rather than appended to, so reading twice does not duplicate
            // rows.
            Dimensions = new List<TrapezoidDrainDimension>();
            for (int i = 0; i < count; ++i)
            {
                TrapezoidDrainDimension dim = new TrapezoidDrainDimension();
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
            Dimensions = new List<TrapezoidDrainDimension>();
            for (int i = 0; i < count; ++i)
            {
                TrapezoidDrainDimension dim = new TrapezoidDrainDimension();
                dim.Deserialize(reader);
                Dimensions.Add(dim);
            }
        }

        /// <summary>
        /// Version 3 reuses the version 2 reader, then reads the two gradients.
        /// </summary>
        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            MinGradient = reader.ReadDouble();
            MaxGradient = reader.ReadDouble();
        }

        public void CopyTo(TrapezoidDrain target)
        {
            Utilities.Interface.Copy.CopyObject<TrapezoidDrain>(this, target);
        }
   
        public void CopyFrom(TrapezoidDrain source)
        {
            Utilities.Interface.Copy.CopyObject<TrapezoidDrain>(source, this);
        }
    }

    public class TrapezoidDrainDimension : DrainDimension<TrapezoidDrainDimension>
    {
        private static readonly DrainDimensionItemKey KEY_H = new DrainDimensionItemKey { SpreadSheetHeader = "H, mm", InputLabel = "H" };
        private static readonly DrainDimensionItemKey KEY_W1 = new DrainDimensionItemKey { SpreadSheetHeader = "W1, mm", InputLabel = "W1" };
        private static readonly DrainDimensionItemKey KEY_W2 = new DrainDimensionItemKey { SpreadSheetHeader = "W2, mm", InputLabel = "W2" };

        /// <summary>
        /// Column order here is H, W1, W2, unlike the H, W2, W1 order used by the constructor,
        /// Serialize and ToString.
        /// </summary>
        public static readonly DrainDimensionType TYPE = new DrainDimensionType
        {
            Name = "Trapezoid",
            ValueTypes = new List<DrainDimensionItemKey>() { 
                KEY_H,
                KEY_W1,
                KEY_W2
            }
        };
        public TrapezoidDrainDimension(): base(TYPE)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Parameter order is h, w2, w1. this() has already loaded the defaults, which these values
        /// then overwrite.
        /// </summary>
        public TrapezoidDrainDimension(double h, double w2, double w1) : this()
        {
            H = h;
            W2 = w2;
            W1 = w1;
        }

        /// <summary>
        /// Parses "H x W2/W1". For example, "300 x 300/900" splits on 'x' into "300 " and "
        /// 300/900", then on '/' into W2 300 and W1 900. Any other number of 'x' parts keeps the
        /// defaults, and an uppercase 'X' does not separate. A width part without '/' throws
        /// IndexOutOfRangeException, and an unparsable number becomes 0.
        /// </summary>
        public TrapezoidDrainDimension(string dim) : this()
        {
            string[] tmp = dim.Split('x');
            if (tmp.Length == 2)
            {
                double h;
                double.TryParse(tmp[0].Trim(), out h);
                string[] tmpW = tmp[1].Split('/');
                double w2;
                double w1;
                double.TryParse(tmpW[0].Trim(), out w2);
                double.TryParse(tmpW[1].Trim(), out w1);
                H = h;
                W1 = w1;
                W2 = w2;
            }
        }

        public override void LoadDefaults()
        {
            H = 300;
            W2 = 300;
            W1 = 900;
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
        /// Produces the same "H x W2/W1" form that the string constructor reads, with values
        /// rounded to whole numbers.
        /// </summary>
        public override string ToString()
        {
            return H.ToString("0") + " x " + W2.ToString("0") + "/" + W1.ToString("0");
        }
      
        #region StorageFile
        /// <summary>
        /// Layout: int version 1, then H, W2, W1 as doubles.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            writer.Write(H);
            writer.Write(W2);
            writer.Write(W1);
        }

        /// <summary>
        /// Only version 1 exists for dimension rows, and any other number throws.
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
                default:
                    {
                        throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.TrapezoidDrainDimension.Deserialize");
                    }
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            H = reader.ReadDouble();
            W2 = reader.ReadDouble();
            W1 = reader.ReadDouble();
        }
        #endregion
    }
}
