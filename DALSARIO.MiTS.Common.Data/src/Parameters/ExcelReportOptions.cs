/*
 * Holds one report option, the horizontal cell alignment, which defaults to Stretch. It persists
 * as version 1 by writing and reading that single enum value.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;

using System.Windows;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public class ExcelReportOptions : ObservableObject, IMESSerializable
	{
		public ExcelReportOptions()
		{
			CellAlignmentOption = HorizontalAlignment.Stretch;
		}

		public HorizontalAlignment CellAlignmentOption { get => Get<HorizontalAlignment>(); set => Set(value); }


		#region Implementation of IMESSerializable
		public uint Version => 1;

		/// <summary>
		/// The version argument is not consulted, and the data holds exactly one alignment value.
		/// </summary>
		public void Deserialize(IMESDeserializer reader, uint version)
		{
			CellAlignmentOption = reader.ReadEnum<HorizontalAlignment>();
		}

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(CellAlignmentOption);
		}
		#endregion
	}
}
