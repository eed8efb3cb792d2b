/*
 * Holds the user's default running network and persists it as the only member; here the interface
 * members are public rather than explicit.
 */
using DALSARIO.DraNet.Data;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Networks.Data;


namespace DALSARIO.DraNet.Data.Parameters
{
	public class UserDefaultSetting : ObservableObject, IMESSerializable
	{
		public UserDefaultSetting()
		{
			LoadDefaults();
		}

		public void LoadDefaults()
		{
			RunningNetwork = new RunningNetwork();
		}

		public uint Version => 1;

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(RunningNetwork);
		}

		public void Deserialize(IMESDeserializer reader, uint version)
		{
			// The value returned by ReadObject is stored back into the property, so RunningNetwork
			// becomes whatever object the reader returns.
			RunningNetwork = reader.ReadObject(RunningNetwork);
		}

		

		public RunningNetwork RunningNetwork
		{
			get { return Get<RunningNetwork>(); }
			set { Set(value); }
		}
	}
}
