/*
 * Holds title block settings: paper type, per-side padding and margin values, the path of a
 * referenced file and a viewport color flag, persisted as version 2. CopyToNewDir copies that file
 * into a new directory. FilePathCorrection repoints a missing path to a file of the same name in
 * the current directory.
 */
using System.IO;

using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;
using DALSARIO.MiTS.Common.Data.Plotter;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public class TitleBlockInfo : ObservableObject, IMESSerializable
	{

		public TitleBlockInfo()
		{
			PaperType = PaperType.A1;
			Padding = new PlotDimSettings { Left = 0, Top = 0, Right = 0, Bottom = 50 };
			Margin = new PlotDimSettings { Left = 5, Top = 2, Right = 5, Bottom = 2 };
			FilePath =string.Empty;
		}

		public string FilePath { get => Get<string>(); set => Set(value); }

		public PaperType PaperType { get => Get<PaperType>(); set => Set(value); }
		public PlotDimSettings Padding { get => Get<PlotDimSettings>(); set => Set(value); }
		public PlotDimSettings Margin { get => Get<PlotDimSettings>(); set => Set(value); }

		public bool ViewportBlkColorFollowModel { get => Get<bool>(); set => Set(value); }

		/// <summary>
		/// An empty path does nothing. Any exception from the copy, such as the target file already
		/// existing, is caught, and FilePath is never changed here.
		/// </summary>
		public void CopyToNewDir(string newDir)
		{
			try
			{
				if (string.IsNullOrEmpty(this.FilePath))
				{
					return;
				}
				var newFileName = Path.Combine(newDir, Path.GetFileName(this.FilePath));
				File.Copy(this.FilePath, newFileName);
			}
			catch {}
		}

		public void FilePathCorrection(string currDir)
		{
			if (string.IsNullOrEmpty(FilePath) || File.Exists(FilePath))
			{
				return;
			}
			// Example: a missing path ending in title.dwg becomes currDir combined with title.dwg,
			// but only if that file exists.
			var newFileName = Path.Combine(currDir, Path.GetFileName(this.FilePath));
			if (File.Exists(newFileName))
			{
				this.FilePath = newFileName;
			}
		}
		#region Implementation of IMESSerializable

		public uint Version => 2;

		public void Deserialize(IMESDeserializer reader, uint version)
		{
			PaperType = reader.ReadEnum<PaperType>();
			Padding = reader.ReadObject<PlotDimSettings>();
			Margin = reader.ReadObject<PlotDimSettings>();
			FilePath = reader.ReadString();

			if (version == 1) return;
			ViewportBlkColorFollowModel = reader.ReadBoolean();
		}

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(PaperType);
			writer.Write(Padding);
			writer.Write(Margin);
			writer.Write(FilePath);
			writer.Write(ViewportBlkColorFollowModel);
		}
		#endregion
	}
}
