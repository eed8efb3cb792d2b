/*
 * Stores datum options: an AutoDatum flag that defaults to true and a DatumLevel that defaults to
 * 0. Both are persisted as version 1.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public class DatumParams : ObservableObject, IMESSerializable
	{
		public DatumParams()
		{
			AutoDatum = true;
			DatumLevel = 0;
		}

		public bool AutoDatum { get => Get<bool>(); set => Set(value); }

		public double DatumLevel { get => Get<double>(); set => Set(value); }



		#region Implementation of IMESSerializable
		public uint Version => 1;

		/// <summary>
		/// The data is a boolean followed by a double, and Deserialize reads them back in that
		/// order.
		/// </summary>
		public void Serialize(IMESSerializer writer)
		{
			writer.Write(AutoDatum);
			writer.Write(DatumLevel);
		}

		public void Deserialize(IMESDeserializer reader, uint version)
		{
			AutoDatum = reader.ReadBoolean();
			DatumLevel = reader.ReadDouble();
		}
		#endregion
	}
}
