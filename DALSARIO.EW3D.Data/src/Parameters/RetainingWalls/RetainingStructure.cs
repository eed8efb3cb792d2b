using System;
using DALSARIO.Library.Serialization;
using System.Windows.Media;
using DALSARIO.Library.Mvvm;
using DALSARIO.Parameters;

namespace DALSARIO.EW3D.Data.Parameters.RetainingWalls
{
    /// <summary>
    /// This class represents a retaining wall type and its corresponding high-low height range.
    /// </summary>
    public class RetainingStructure : ObservableObject, IMESSerializable
    {
        public RetainingStructure()
        {
            Visible = true;
            // A zero-to-zero range gives an empty band until a real height range is set.
            Height = new Tuple<double, double>(0, 0);
            LineWeight = LineEnum.ConstLineWeight.LW_0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name of Segments</param>
        /// <param name="heightFrom">Starting Height</param>
        /// <param name="heightTo">Ending Height</param>
        /// <param name="color">Display Colour</param>
        /// <param name="wallShape">Wall Shape</param>
        /// <param name="wallHatchPattern">The hatch pattern within the wall</param>
        public RetainingStructure(string name, double heightFrom, double heightTo, Color color,
            RetainingWallDesigns wallShape, SolidEnum.HatchPattern wallHatchPattern
            ) : this()
        {
            Name = name;
            Height = new Tuple<double, double>(heightFrom, heightTo);
            Color = color;
            WallShape = wallShape;
            HatchPattern = wallHatchPattern;
        }

        /// <summary>
        /// True - visible, else hidden
        /// </summary>
        public bool Visible
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Display name for the retaining structure
        /// </summary>
        public string Name
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Shaded Colour Used for Each Retaining Structure
        /// </summary>
        public Color Color
        {
            get => Get<Color>();
            set => Set(value);
        }

        /// <summary>
        /// Height range of the Retaining structure.
        /// </summary>
        public Tuple<double, double> Height
        {
            get => Get<Tuple<double, double>>();
            set => Set(value);
        }

        /// <summary>
        /// The line weight of the crossection drawn
        /// </summary>
        public LineEnum.ConstLineWeight LineWeight
        {
            get => Get<LineEnum.ConstLineWeight>();
            set => Set(value);
        }

        /// <summary>
        /// Which of the standard wall shape should be drawn
        /// </summary>
        public RetainingWallDesigns WallShape
        {
            get => Get<RetainingWallDesigns>();
            set => Set(value);  
        }

        /// <summary>
        /// The hatch pattern with the retaining structure.
        /// </summary>
        public SolidEnum.HatchPattern HatchPattern
        {
            get => Get<SolidEnum.HatchPattern>();
            set => Set(value);
        }

        /// <summary>
        /// The scale applied to the hatch pattern
        /// </summary>
        public double HatchScale
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Serialization support
        /// </summary>
        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Serializes the retaining wall structures
        /// </summary>
        /// <param name="writer">The serializers</param>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // The field order here must match Deserialize exactly, because the values are read
            // back by position with no names.
            writer.Write(Visible);
            writer.Write(Name);
            writer.Write(Height.Item1);
            writer.Write(Height.Item2);
            writer.Write(LineWeight);
            // Color is wrapped in SerializedColor for writing; Deserialize unwraps it with .Color.
            writer.Write(new MiTS.Common.Data.Serialization.SerializedColor(Color));
            writer.Write(WallShape);
            writer.Write(HatchPattern);
            writer.Write(HatchScale);
        }

        /// <summary>
        /// Deserializes the retaining wall structures
        /// </summary>
        /// <param name="reader">The deserializer</param>
        /// <param name="version">The version of the serialized blob</param>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Visible = reader.ReadBoolean();
            Name = reader.ReadString();
            // The two ReadDouble calls are evaluated left to right, so the first value read
            // becomes Item1, the lower bound.
            Height = new Tuple<double, double>(reader.ReadDouble(), reader.ReadDouble());
            LineWeight = reader.ReadEnum<LineEnum.ConstLineWeight>();
            Color = reader.ReadObject<MiTS.Common.Data.Serialization.SerializedColor>().Color;
            WallShape = reader.ReadEnum<RetainingWallDesigns>();
            HatchPattern = reader.ReadEnum<SolidEnum.HatchPattern>();
            // HatchScale comes last; the one version has no fallback, so every blob must contain
            // all nine fields.
            HatchScale = reader.ReadDouble();
        }
    }
}
