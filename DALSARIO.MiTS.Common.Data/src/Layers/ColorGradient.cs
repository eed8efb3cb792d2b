/*
 * Describes a two-color gradient between a Low and a High WPF color as a change-notifying
 * ColorDefinition. Visitors reach it through Accept. It saves itself by writing both colors as
 * SerializedColor objects in a fixed order, which Deserialize reads back in the same order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Library.Serialization;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.Data.Layers;

public class ColorGradient : ObservableObject, ColorDefinition
{
        public ColorGradient()
        {
        }

        /// <summary>
        /// Converts each System.Drawing color channel by channel, alpha included, then chains to
        /// the WPF-color constructor.
        /// </summary>
        public ColorGradient(System.Drawing.Color low, System.Drawing.Color high)
                : this(Color.FromArgb(low.A, low.R, low.G, low.B), Color.FromArgb(high.A, high.R, high.G, high.B))
        {
        }

        public ColorGradient(Color low, Color high)
        {
                Low = low;
                High = high;
        }

        public Color Low
        {
                get => Get<Color>();
                set => Set(value);
        }

        public Color High
        {
                get => Get<Color>();
                set => Set(value);
        }

        /// <summary>
        /// Double dispatch: passing this selects the visitor's ColorGradient overload of Visit.
        /// </summary>
        public void Accept(IColorDefinitionVisitor visitor)
        {
                visitor.Visit(this);
        }

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Low is written before High, and Deserialize must read them in that same order.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
                writer.Write(new SerializedColor(Low));
                writer.Write(new SerializedColor(High));
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
                Low = reader.ReadObject<SerializedColor>().Color;
                High = reader.ReadObject<SerializedColor>().Color;
        }
}
