/*
 * Describes one retaining structure type by name, height band, colour, line weight, wall shape and
 * hatch, and stores it as a versioned binary record. Serialize always writes the newest layout,
 * version 3. Deserialize reads the leading version number and calls the matching DeserializeN,
 * each of which runs the one before it and then reads the fields its version added. FromStream
 * builds an instance with defaults and fills it this way, so any field a version lacks keeps its
 * default.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.EW3D
{
    public class RetainingStructure : IMESSerialize, IMESCopy<RetainingStructure>
    {
        /// <summary>
        /// Builds a default instance first, so fields missing from an older record keep the
        /// LoadDefaults values.
        /// </summary>
        public static RetainingStructure FromStream(BinaryReader reader)
        {
            RetainingStructure st = new RetainingStructure();
            st.Deserialize(reader);
            return st;
        }
        
        #region Constructor

        /// <summary>
        /// Name, Height and Color are not set here. Serialize needs Name and Height set first,
        /// because it writes Name as a string and reads Height.Item1.
        /// </summary>
        public RetainingStructure()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            WallShape = "Trapezoid";
            Visible = true;
            LineWeight = LineEnum.ConstLineWeight.LW_30;
            HatchPattern = SolidEnum.HatchPattern.DASH;
            HatchScale = 10;
        }
        
        /// <summary>
        /// Applies the same wall shape, visibility, hatch and hatch scale defaults as LoadDefaults.
        /// Item1 of Height is the lower height and Item2 the upper.
        /// </summary>
        public RetainingStructure(string name, double heightFrom, double heightTo, Color color, LineEnum.ConstLineWeight lineWeight)
        {
            Name = name;
            Height = new Tuple<double, double>(heightFrom, heightTo);
            Color = color;
            LineWeight = lineWeight;
            Visible = true;
            WallShape = "Trapezoid";
            HatchPattern = SolidEnum.HatchPattern.DASH;
            HatchScale = 10;
        }

        /// <summary>
        /// HatchScale is set to the default 10 used by the other
        /// constructors.
        /// </summary>
        public RetainingStructure(string name, double heightFrom, double heightTo, Color color, LineEnum.ConstLineWeight lineWeight, string wallShape, SolidEnum.HatchPattern wallHatchPattern)
        {
            Name = name;
            Height = new Tuple<double, double>(heightFrom, heightTo);
            Color = color;
            LineWeight = lineWeight;
            Visible = true;
            WallShape = wallShape;
            HatchPattern = wallHatchPattern;
            HatchScale = 10;
        }

        #endregion

        #region Property

        /// <summary>
        /// Visible
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Color
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Height (m)
        /// </summary>
        public Tuple<double, double> Height { get; set; }


        /// <summary>
        /// Line Weight
        /// </summary>
        public LineEnum.ConstLineWeight LineWeight { get; set; }

        /// <summary>
        /// Wall Shape
        /// </summary>
        public string WallShape { get; set; }

        /// <summary>
        /// Wall Hatch Pattern
        /// </summary>
        public SolidEnum.HatchPattern HatchPattern { get; set; }
        
        /// <summary>
        /// Hatch Scale
        /// </summary>
        public double HatchScale { get; set; }
        #endregion

        #region Serialize

        /// <summary>
        /// Raise this only together with a new DeserializeN and a new case in Deserialize, and
        /// append the new fields after the existing ones in Serialize.
        /// </summary>
        private const int SERIALIZE_VERSION = 3;
        public void Serialize(BinaryWriter writer)
        {
            int version = SERIALIZE_VERSION;
            writer.Write(version);
            // ver1
            writer.Write(Visible);
            writer.Write(Name);
            writer.Write(Height.Item1);
            writer.Write(Height.Item2);
            writer.Write((int)LineWeight);
            // Colour is stored as text from ColorConverter, for example "Yellow" for a named
            // colour, and Deserialize1 parses it back the same way.
            ColorConverter converter = new ColorConverter();
            writer.Write(converter.ConvertToString(Color));

            // ver2
            writer.Write(WallShape);
            writer.Write((int)HatchPattern);

            // ver3
            writer.Write(HatchScale);
        }

        /// <summary>
        /// An unknown version throws SerializeVersionNotFound after the version int has already
        /// been consumed from the reader.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
                case 3:
                    Deserialize3(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound("Invalid version");
            }
        }

        /// <summary>
        /// Reads the version 1 fields in the order Serialize writes them; the two doubles rebuild
        /// the Height tuple as lower then upper.
        /// </summary>
        public void Deserialize1(BinaryReader reader)
        {
            Visible = reader.ReadBoolean();
            Name = reader.ReadString();
            double heightm1 = reader.ReadDouble();
            double height2 = reader.ReadDouble();
            Height = new Tuple<double, double>(heightm1, height2);
            LineWeight = (LineEnum.ConstLineWeight)reader.ReadInt32();
            ColorConverter converter = new ColorConverter();
            Color = (Color)converter.ConvertFromString(reader.ReadString());
        }

        /// <summary>
        /// Version 2 appends wall shape and hatch pattern after all version 1 fields.
        /// </summary>
        public void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            WallShape = reader.ReadString();
            HatchPattern = (SolidEnum.HatchPattern)reader.ReadInt32();
        }

        /// <summary>
        /// Version 3 appends HatchScale as a double.
        /// </summary>
        private void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
            HatchScale = reader.ReadDouble();
        }
        #endregion

        #region IMESCopy Members

        /// <summary>
        /// Both copy directions go through Copy.CopyObject: this instance is the source here and
        /// the target in CopyFrom.
        /// </summary>
        public void CopyTo(RetainingStructure target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(RetainingStructure source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
        }
        #endregion

    }
}
