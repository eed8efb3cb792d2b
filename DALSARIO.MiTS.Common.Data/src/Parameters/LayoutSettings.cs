/*
 * Holds the layout color and the object snap mode, which default to black and to end, nearest and
 * intersection snaps. Both are persisted as version 3.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.DataStructures;

using System.Windows.Media;

using VectorDraw.Geometry;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public class LayoutSettings : ObservableObject, IMESSerializable
	{
		public LayoutSettings()
		{
			Color = Colors.Black;
			SnapMode = OnSnapMode.END | OnSnapMode.NEA | OnSnapMode.INTERS;
		}

		public Color Color { get => Get<Color>(); set => Set(value); }
		public OnSnapMode SnapMode { get => Get<OnSnapMode>(); set => Set(value); }

		#region Implementation of IMESSerializable
		public uint Version => 3;
		public void Deserialize(IMESDeserializer reader, uint version)
		{
			// Only red, green and blue are stored, and Color.FromRgb sets alpha to fully opaque,
			// so a reloaded color is always opaque.
			Color = Color.FromRgb(reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
			if (version == 1) return;
			if (version == 2)
			{
				// Version 2 data stored the VectorDraw OsnapMode enum, which is cast numerically
				// to OnSnapMode. Version 1 data has no snap mode, so SnapMode keeps its prior
				// value.
				SnapMode = (OnSnapMode)reader.ReadEnum<OsnapMode>();
				return;
			}

			SnapMode = reader.ReadEnum<OnSnapMode>();
		}

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(Color.R);
			writer.Write(Color.G);
			writer.Write(Color.B);
			writer.Write(SnapMode);
		}
		#endregion
	}
}
