/*
 * Holds font, size, style and justification settings for text as observable properties. They are
 * serialized as one fixed-order record with a single format version.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;

namespace DALSARIO.MiTS.Common.Data.Layers;

public class TextProperties : ObservableObject, IMESSerializable
{
        /// <summary>
        /// Defaults are Arial, a height of 300 and a width factor of 1. Bold, Italic, both
        /// justifications and both flag sets start at their zero values.
        /// </summary>
        public TextProperties()
        {
                WidthFactor = 1;
                Height = 300;
                Font = "Arial";
        }

        public string Font
        {
                get => Get<string>();
                set => Set(value);
        }

        public double Height
        {
                get => Get<double>();
                set => Set(value);
        }

        public double WidthFactor
        {
                get => Get<double>();
                set => Set(value);
        }

        public bool Italic
        {
                get => Get<bool>();
                set => Set(value);
        }

        public bool Bold
        {
                get => Get<bool>();
                set => Set(value);
        }

        public TextEnum.ConstVerJust VerticalJustification
        {
                get => Get<TextEnum.ConstVerJust>();
                set => Set(value);
        }

        public TextEnum.ConstHorJust HorizontalJustification
        {
                get => Get<TextEnum.ConstHorJust>();
                set => Set(value);
        }

        public TextEnum.ConstTextstyleFlag Style
        {
                get => Get<TextEnum.ConstTextstyleFlag>();
                set => Set(value);
        }

        public TextEnum.TextLineFlags LineFlags
        {
                get => Get<TextEnum.TextLineFlags>();
                set => Set(value);
        }

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Bold is written before Italic, the reverse of their declaration order. The reader
        /// consumes values one after another with no field names, so Deserialize must keep exactly
        /// this sequence.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
                writer.Write(Font);
                writer.Write(Height);
                writer.Write(WidthFactor);
                writer.Write(Bold);
                writer.Write(Italic);
                writer.Write(VerticalJustification);
                writer.Write(HorizontalJustification);
                writer.Write(Style);
                writer.Write(LineFlags);
        }

        /// <summary>
        /// Only version 1 exists, so the version argument is not consulted.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
                Font = reader.ReadString();
                Height = reader.ReadDouble();
                WidthFactor = reader.ReadDouble();
                Bold = reader.ReadBoolean();
                Italic = reader.ReadBoolean();
                VerticalJustification = reader.ReadEnum<TextEnum.ConstVerJust>();
                HorizontalJustification = reader.ReadEnum<TextEnum.ConstHorJust>();
                Style = reader.ReadEnum<TextEnum.ConstTextstyleFlag>();
                LineFlags = reader.ReadEnum<TextEnum.TextLineFlags>();
        }
}
