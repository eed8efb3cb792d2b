/*
 * Carries no settings: the defaults are empty and serialization writes nothing.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.DraNet.Data.Parameters
{
	public class OpenDrainDesign : ObservableObject, IMESSerializable
	{
		public OpenDrainDesign()
		{
			LoadDefaults();
		}

		public void LoadDefaults()
		{
			
		}
		#region IMESSerializable Implementation
		uint IMESSerializable.Version => 2;

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			
		}

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			// Version 1 data held one double; reading and discarding it moves the reader past that
			// value.
			if (version == 1)
				reader.ReadDouble();

		}
		#endregion
	}
}
