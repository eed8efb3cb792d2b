/*
 * Describes a named text style: font, size, color, bold, italic, underline, caps and
 * justification. The constructor sets size 12, black and Times New Roman and leaves the flags
 * unset. It persists as version 1, writing every property in a fixed order, including Name, which
 * otherwise can only be set through the named constructor.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Parameters;

using System.Windows.Media;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public class TextStyle : ObservableObject, IMESSerializable
	{
		/// <summary>
		/// This chains to the parameterless constructor first, so a named style also gets the
		/// default font, size and color.
		/// </summary>
		public TextStyle(string name) : this() { Name = name; }
		public TextStyle() 
		{
			FontSize = 12f;
			Color = Colors.Black;
			FontName = "Times New Roman";
		}

		public string Name { get => Get<string>(); private set => Set(value); }

		public string FontName { get => Get<string>(); set => Set(value); }

		public float FontSize { get => Get<float>(); set => Set(value); }

		public Color Color { get => Get<Color>(); set => Set(value); }

		public bool Bold { get => Get<bool>(); set => Set(value); }

		public bool Italic { get => Get<bool>(); set => Set(value); }

		public bool Underline { get => Get<bool>(); set => Set(value); }

		public bool AllCaps { get => Get<bool>(); set => Set(value); }

		public TextJustifyEnum HorizontalAlignment { get => Get<TextJustifyEnum>(); set => Set(value); }

		#region Implementation of IMESSerializable
		uint IMESSerializable.Version => 1;
		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(Name);
			writer.Write(FontName);
			writer.Write(FontSize);
			// The color is written through the SerializedColor wrapper, and Deserialize recovers
			// it through that wrapper's Color property.
			writer.Write(new SerializedColor(Color));
			writer.Write(Bold);
			writer.Write(Italic);
			writer.Write(Underline);
			writer.Write(AllCaps);
			writer.Write(HorizontalAlignment);
		}

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			Name = reader.ReadString();
			FontName = reader.ReadString();
			FontSize = reader.ReadSingle();
			Color = reader.ReadObject<SerializedColor>().Color;
			Bold = reader.ReadBoolean();
			Italic = reader.ReadBoolean();
			Underline = reader.ReadBoolean();
			AllCaps = reader.ReadBoolean();
			HorizontalAlignment = reader.ReadEnum<TextJustifyEnum>();
		}
		#endregion
	}
}
