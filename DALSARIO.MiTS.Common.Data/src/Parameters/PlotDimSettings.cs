/*
 * Holds four unsigned per-side values, defaulting to 70 for left and right and 30 for top and
 * bottom. They are persisted as version 1 by writing and reading all four in one fixed sequence.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public class PlotDimSettings : ObservableObject, IMESSerializable
	{
		public PlotDimSettings()
		{
			Left = Right = 70;
			Top = Bottom = 30;
		}

		public uint Left { get => Get<uint>(); set => Set(value); }
		public uint Top { get => Get<uint>(); set => Set(value); }
		public uint Right { get => Get<uint>(); set => Set(value); }
		public uint Bottom { get => Get<uint>(); set => Set(value); }

		#region Implementation of IMESSerializable

		public uint Version => 1;
		/// <summary>
		/// The order is Left, Top, Right, Bottom, which differs from the constructor's grouping,
		/// and Deserialize must follow this sequence exactly.
		/// </summary>
		public void Serialize(IMESSerializer writer)
		{
			writer.Write(Left);
			writer.Write(Top);
			writer.Write(Right);
			writer.Write(Bottom);
		}

		public void Deserialize(IMESDeserializer reader, uint version)
		{
			Left   = reader.ReadUInt32();
			Top    = reader.ReadUInt32();
			Right  = reader.ReadUInt32();
			Bottom = reader.ReadUInt32();
		}
		#endregion
	}
}
