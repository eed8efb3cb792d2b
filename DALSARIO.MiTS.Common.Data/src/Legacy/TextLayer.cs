/*
 * Keeps a text height as an observable property on a layer and stores it as a single double under
 * version 1. When a newer layer is updated from this one, the height is copied onto that layer's
 * text properties.
 */
using System.Windows.Media;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Common.Data.Legacy
{
    [System.Obsolete("Should not instantiate this class, use the one in Layers folder. Preserved just for backward compatibility")]
    public class TextLayer : Layer, IMESSerializable
    {
        public const string TextHeightProperty = "TextHeight";

        protected TextLayer()
        {
        }

        public TextLayer(string name, bool visible, Color color, double height)
            : base(name, visible, color)
        {
            TextHeight = height;
        }

        public double TextHeight
        {
            get { return Get<double>(TextHeightProperty); }
            set { Set(value, TextHeightProperty); }
        }

        uint IMESSerializable.Version { get { return 1; } }

        /// <summary>
        /// Only the height goes into this payload; the name, visibility and color from the base are
        /// not written here.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(TextHeight);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            TextHeight = reader.ReadDouble();
        }

        public override void Update(Data.Layers.Layer current)
        {
            base.Update(current);
            // Base fields are copied first, then the height; current.TextProperties must be
            // non-null or this line throws.
            current.TextProperties.Height = TextHeight;
        }
    }
}
