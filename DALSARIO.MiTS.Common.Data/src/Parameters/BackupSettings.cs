/*
 * Holds two unsigned backup settings, Interval and MaxFiles, with defaults of 5 and 20. It
 * persists them as version 1 by writing and reading the two values in one fixed order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public class BackupSettings : ObservableObject, IMESSerializable
	{
		public BackupSettings()
		{
			Interval = 5;
			MaxFiles = 20;
		}

		public uint Interval { get => Get<uint>(); set => Set(value); }

		public uint MaxFiles { get => Get<uint>(); set => Set(value); }

		#region Implementation of IMESSerializable
		uint IMESSerializable.Version => 1;
		/// <summary>
		/// Deserialize must read in this same order: Interval first, then MaxFiles.
		/// </summary>
		void IMESSerializable.Serialize(IMESSerializer writer)
		{
            writer.Write(Interval);
            writer.Write(MaxFiles);
		}
		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			Interval = reader.ReadUInt32();
			MaxFiles = reader.ReadUInt32();
		}
		#endregion
	}
}
