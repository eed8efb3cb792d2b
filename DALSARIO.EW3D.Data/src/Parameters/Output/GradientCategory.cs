/*
 * Describes one gradient class: a name, a colour, and an angle range from FromGradient to
 * ToGradient. ToString shows the range in degrees, and serialization stores the name, colour,
 * lower bound and upper bound in that order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using System.Windows.Media;

namespace DALSARIO.EW3D.Data.Parameters.Output
{
    public class GradientCategory : ObservableObject, IMESSerializable
    {
        public GradientCategory()
        {
            // Name starts empty rather than null.
            Name = string.Empty;
        }

        public GradientCategory(double from, double to)
            : this()
        {
            FromGradient = from;
            ToGradient = to;
        }

        public string Name
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public Color Color
        {
            get { return Get<Color>(); }
            set { Set(value); }
        }

        public double FromGradient
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double ToGradient
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public override string ToString()
        {
            // For example, 15 and 25 give "15° to 25°".
            return $"{FromGradient}° to {ToGradient}°";
        }

        uint IMESSerializable.Version
        {
            get { return 1; }
        }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Name);
            // Color is wrapped in SerializedColor for writing and unwrapped from the same type
            // when reading.
            writer.Write(new SerializedColor(Color));
            writer.Write(FromGradient);
            writer.Write(ToGradient);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Reads in the same order Serialize writes; only version 1 exists, so the version is
            // not checked.
            Name = reader.ReadString();
            Color = reader.ReadObject<SerializedColor>().Color;
            FromGradient = reader.ReadDouble();
            ToGradient = reader.ReadDouble();
        }
    }
}
