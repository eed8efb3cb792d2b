/*
 * Keeps a layer's visibility, name and color in the observable base's property store and reads and
 * writes them as a version-1 record. Update then copies these values onto a current layer object.
 * Deserialize must read the fields in the order Serialize writes them: a bool, the name string,
 * then three color bytes.
 */
using System.Windows.Media;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Rendering;

namespace DALSARIO.MiTS.Common.Data.Legacy
{
    /// <summary>
    /// Kept only to read old projects. Update copies the values into the current layer type.
    /// </summary>
    [System.Obsolete("Should not instantiate this class, use the one in Layers folder. Preserved just for backward compatibility")]
    public class Layer : ObservableObject, IMESSerializable
    {
        protected Layer()
        {
        }

        public Layer(string name, bool visible, Color color)
        {
            Name = name;
            Visible = visible;
            Color = color;
        }

        public bool Visible
        {
            get { return Get<bool>("Visible"); }
            set { Set(value, "Visible"); }
        }

        public string Name
        {
            get { return Get<string>("Name"); }
            // The private setter means only the constructor and Deserialize can change Name after
            // creation.
            private set { Set(value, property: "Name"); }
        }

        public Color Color
        {
            get { return Get<Color>("Color"); }
            set { Set(value, "Color"); }
        }

        uint IMESSerializable.Version { get { return 1; } }

        /// <summary>
        /// Alpha is not stored. On read, FromRgb makes the color fully opaque.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Visible);
            writer.Write(Name);
            writer.Write(Color.R);
            writer.Write(Color.G);
            writer.Write(Color.B);
        }

        /// <summary>
        /// The version argument is ignored, so every stored record is read with the same layout.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Visible = reader.ReadBoolean();
            Name = reader.ReadString();
            // C# evaluates arguments left to right, so the three bytes come back as R, G, B,
            // matching the write order.
            Color = Color.FromRgb(reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
        }

        /// <summary>
        /// Visible goes to IsVisible on the current type; the whole Color is copied as is.
        /// </summary>
        public virtual void Update(Data.Layers.Layer current)
        {
            current.IsVisible = Visible;
            current.Name = Name;
            current.Color = Color;
        }

    }
}
