/*
 * Groups the contour, string-line and soil-profile display settings into one serializable
 * observable object, whose three parts are created once in the constructor and never replaced.
 */
namespace DALSARIO.EW3D.Data.Entities
{
	using Library.Mvvm;
	using Library.Serialization;

	public class DisplaySettings : ObservableObject, IMESSerializable
	{
		public DisplaySettings()
		{
			Contour = new ContourSettings();
			RaisePropertyChanged("Contour");
			StringLine = new StringLineSettings();
			RaisePropertyChanged("StringLine");
			SoilProfile = new SoilProfileSettings();
			RaisePropertyChanged("SoilProfile");
		}

		public uint Version => 1;

		public SoilProfileSettings SoilProfile { get; }

		public ContourSettings Contour { get; }

		public StringLineSettings StringLine { get; }

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(Contour);
			writer.Write(StringLine);
			writer.Write(SoilProfile);
		}

		public void Deserialize(IMESDeserializer reader, uint version)
		{
			// Reads into the existing instances, because the properties have no setters, and in
			// the same order Serialize writes them; the version argument is ignored.
			reader.ReadObject(Contour);
			reader.ReadObject(StringLine);
			reader.ReadObject(SoilProfile);
		}
	}
}
