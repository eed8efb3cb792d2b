/*
 * Defines the pipe culvert drain parameter set and its per-size dimension rows, both stored in
 * versioned binary streams. PipeCulvertDrain extends Drain<PipeCulvertDrainDimension> and, in
 * LoadDefaults, fills its shared fields and a list of sixteen default diameters. It writes each
 * dimension through that dimension's own Serialize, so the drain's stream embeds the rows. Reading
 * mirrors this: the drain reads a count, then builds and deserializes that many dimensions.
 * PipeCulvertDrainDimension keeps its single diameter in the base class's keyed storage under
 * KEY_DIA, described by TYPE.
 */
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace DALSARIO.Parameters.DraNet.Drain
{
    public class PipeCulvertDrain : Drain<PipeCulvertDrainDimension>, IParameter<PipeCulvertDrain>
    {
        public PipeCulvertDrain()
            : base()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            // LoadCommonDefaults runs first so that, where it sets the same members, the
            // pipe-specific values below win.
            LoadCommonDefaults();           
            Colour = Color.SkyBlue;
            FB = 50;
            H = 630.5;          
            DimensionConfiguration = PipeCulvertDrainDimension.TYPE;
            // A new list replaces any existing one, so defaults never pile onto earlier rows. The
            // diameters run from 150 to 1800 in ascending order.
            Dimensions = new List<PipeCulvertDrainDimension>();
            Dimensions.Add(new PipeCulvertDrainDimension(150));
            Dimensions.Add(new PipeCulvertDrainDimension(225));
            Dimensions.Add(new PipeCulvertDrainDimension(300));
            Dimensions.Add(new PipeCulvertDrainDimension(375));
            Dimensions.Add(new PipeCulvertDrainDimension(450));
            Dimensions.Add(new PipeCulvertDrainDimension(525));
            Dimensions.Add(new PipeCulvertDrainDimension(600));
            Dimensions.Add(new PipeCulvertDrainDimension(675));
            Dimensions.Add(new PipeCulvertDrainDimension(750));
            Dimensions.Add(new PipeCulvertDrainDimension(900));
            Dimensions.Add(new PipeCulvertDrainDimension(1050));
            Dimensions.Add(new PipeCulvertDrainDimension(1200));
            Dimensions.Add(new PipeCulvertDrainDimension(1350));
            Dimensions.Add(new PipeCulvertDrainDimension(1500));
            Dimensions.Add(new PipeCulvertDrainDimension(1650));
            Dimensions.Add(new PipeCulvertDrainDimension(1800));

        }

       
        /// <summary>
        /// Serialize and Deserialize do not include H, so it keeps the value the instance already
        /// had, which is 630.5 after LoadDefaults.
        /// </summary>
        public double H
        {
            get;set;
        }

        /// <summary>
        /// Version 3 layout: version, Manning, ColourByLayer, colour as a ColorConverter string,
        /// FB, dimension count, each dimension's own block, then MinGradient and MaxGradient.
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
        /// Unknown version numbers throw, leaving the reader partway into the stream.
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
                        throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.PipeCulvertDrain.Deserialize");
                    }
            }
        }

        /// <summary>
        /// Version 1 has no colour or gradient data, so those members are left unchanged.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {

            Manning = reader.ReadDouble();
            FB = reader.ReadDouble();

            int count = reader.ReadInt32();
            Dimensions = new List<PipeCulvertDrainDimension>();
            for (int i = 0; i < count; ++i)
            {
                PipeCulvertDrainDimension dim = new PipeCulvertDrainDimension();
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
            Dimensions = new List<PipeCulvertDrainDimension>();
            for (int i = 0; i < count; ++i)
            {
                PipeCulvertDrainDimension dim = new PipeCulvertDrainDimension();
                dim.Deserialize(reader);
                Dimensions.Add(dim);
            }
        }

        /// <summary>
        /// Version 3 is the version 2 layout followed by the two gradients, so it reuses
        /// DeserializeVer2 before reading them.
        /// </summary>
        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            MinGradient = reader.ReadDouble();
            MaxGradient = reader.ReadDouble();
        }

        public void CopyTo(PipeCulvertDrain target)
        {
            Utilities.Interface.Copy.CopyObject<PipeCulvertDrain>(this, target);
        }

        public void CopyFrom(PipeCulvertDrain source)
        {
            Utilities.Interface.Copy.CopyObject<PipeCulvertDrain>(source, this);
        }
    }

    public class PipeCulvertDrainDimension : DrainDimension<PipeCulvertDrainDimension>
    {
        /// <summary>
        /// This is the key under which the diameter is stored in the base class's indexer. TYPE
        /// lists it as the only value column.
        /// </summary>
        private static readonly DrainDimensionItemKey KEY_DIA = new DrainDimensionItemKey { SpreadSheetHeader = "Ø, mm", InputLabel = "Ø" };

        public static readonly DrainDimensionType TYPE = new DrainDimensionType
        {
            Name = "Pipe Culvert",
            ValueTypes = new List<DrainDimensionItemKey>() { 
                KEY_DIA
            }
        };

        public PipeCulvertDrainDimension() : base(TYPE)
        {
            LoadDefaults();
        }

        /// <summary>
        /// this() first runs LoadDefaults, which sets Dia to 300, before the argument overwrites
        /// it.
        /// </summary>
        public PipeCulvertDrainDimension(double dia) : this()
        {
            Dia = dia;
        }

        /// <summary>
        /// A failed parse leaves d at 0, which is still assigned, so "abc" gives Dia 0 rather than
        /// the default 300. Trim throws on a null string.
        /// </summary>
        public PipeCulvertDrainDimension(string dim) : this()
        {
            double d;
            double.TryParse(dim.Trim(), out d);
            Dia = d;
        }

        public override void LoadDefaults()
        {
            Dia = 300;
        }

        
        public double Dia
        {
            get
            {
                return this[KEY_DIA];
            }
            set
            {
                this[KEY_DIA] = value;
            }
        }

        /// <summary>
        /// Rounds to a whole number, so 150.4 becomes "150", which the string constructor parses
        /// back.
        /// </summary>
        public override string ToString()
        {
            return Dia.ToString("0");
        }

        #region StorageFile
        /// <summary>
        /// Layout: int version 1, then Dia as a double.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            writer.Write(Dia);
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
                default:
                    {
                        throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.PipeCulvertDrainDimension.Deserialize");
                    }
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            Dia = reader.ReadDouble();
        }
        #endregion
    }
}
