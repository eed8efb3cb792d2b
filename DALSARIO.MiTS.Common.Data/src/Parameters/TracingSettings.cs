/*
 * Holds two tracing flags, SaveTracingFile and UseNativeFont, with the latter defaulting to true.
 * Both are persisted as version 2.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public class TracingSettings : ObservableObject, IMESSerializable
	{
		public TracingSettings()
		{
			UseNativeFont = true;
		}

		public bool SaveTracingFile { get => Get<bool>(); set => Set(value); }

		public bool UseNativeFont { get => Get<bool>(); set => Set(value); }



		#region Implementation of IMESSerializable
		public uint Version => 2;

		public void Deserialize(IMESDeserializer reader, uint version)
		{
			SaveTracingFile = reader.ReadBoolean();
			// Version 1 data holds only the first flag, so UseNativeFont keeps its prior value,
			// which is true on a new instance.
			if (version == 1) return;
			UseNativeFont = reader.ReadBoolean();
		}

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(SaveTracingFile);
			writer.Write(UseNativeFont);
		}
		#endregion
	}
}
