/*
 * Represents a named single-color layer with a visibility flag and optional line, text and hatch
 * property objects, all observable. Its serializer writes the scalar values first and then each
 * property object. On reading, property objects are merged into any instances the layer already
 * holds instead of replacing them, so subscribers attached to those instances stay attached.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Mvvm;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.Data.Layers;

public class Layer : ObservableObject, ILayer
{
        public Layer()
                : base()
        {
        }

        /// <summary>
        /// Sets the name, color and visibility but, like the parameterless constructor, leaves the
        /// three property objects null.
        /// </summary>
        public Layer(string name, Color color, bool isVisible = true)
                : base()
        {
                Name = name;
                IsVisible = isVisible;
                Color = color;
        }

        public string Name
        {
                get => Get<string>();
                set => Set(value);
        }

        public bool IsVisible
        {
                get => Get<bool>();
                set => Set(value);
        }

        public Color Color
        {
                get => Get<Color>();
                set => Set(value);
        }

        public LineProperties LineProperties
        {
                get => Get<LineProperties>();
                set => Set(value);
        }

        public TextProperties TextProperties
        {
                get => Get<TextProperties>();
                set => Set(value);
        }

        public HatchProperties HatchProperties
        {
                get => Get<HatchProperties>();
                set => Set(value);
        }

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Only the red, green and blue bytes of Color are written; alpha is not stored.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
                writer.Write(Name);
                writer.Write(IsVisible);
                writer.Write(Color.R);
                writer.Write(Color.G);
                writer.Write(Color.B);
                writer.Write(LineProperties);
                writer.Write(TextProperties);
                writer.Write(HatchProperties);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
                Name = reader.ReadString();
                IsVisible = reader.ReadBoolean();
                // Color.FromRgb yields a fully opaque color, so a color saved with alpha 128 comes
                // back with alpha 255. C# evaluates arguments left to right, so the bytes are
                // consumed as R, G, then B.
                Color = Color.FromRgb(reader.ReadByte(), reader.ReadByte(), reader.ReadByte());

                // A null result leaves the current LineProperties untouched. Otherwise an existing
                // instance is updated through CopyFrom, so listeners such as
                // LayerBaseChangedMonitor that subscribed to that instance keep receiving its
                // changes.
                LineProperties? lp = reader.ReadObject<LineProperties>();
                if (lp is not null)
                {
                        if (LineProperties is null)
                                LineProperties = lp;
                        else
                                LineProperties.CopyFrom(lp);
                }

                TextProperties? tp = reader.ReadObject<TextProperties>();
                if (tp is not null)
                {
                        if (TextProperties is null)
                                TextProperties = tp;
                        else
                                TextProperties.CopyFrom(tp);
                }

                HatchProperties? hp = reader.ReadObject<HatchProperties>();
                if (hp is not null)
                {
                        if (HatchProperties is null)
                                HatchProperties = hp;
                        else
                                HatchProperties.CopyFrom(hp);
                }
        }
}
