/*
 * Keeps the chosen export formats, the drawing export unit and a 3D-to-2D flag, and persists them
 * as version 4. Deserialize reads the same sequence that Serialize writes. It returns early for
 * lower version numbers, so any field that version lacks keeps its current value.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;
using DALSARIO.Utilities.Measurements;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public class ExportFormats : ObservableObject, IMESSerializable
	{
		public ExportFormats()
		{
			DrawingFormat = DrawingFormats.DWG2013;
			EyeshotFormats = EyeshotImageFormats.Png;
			DocumentFormat = DocumentFormats.Word2013;
			ExcelFormat = ExcelFormats.Xlsx;
			DrawingExportUnit = Unit.Millimeter;
			Convert3DExportto2D = false;
		}

		public bool Convert3DExportto2D { get => Get<bool>(); set => Set(value); }

		public Unit DrawingExportUnit { get => Get<Unit>(); set => Set(value); }

		public DrawingFormats DrawingFormat { get => Get<DrawingFormats>(); set => Set(value); }

		/// <summary>
		/// ChartFormat gets no constructor default, so a new instance holds the enum's zero value
		/// until it is set or loaded.
		/// </summary>
		public ChartFormats ChartFormat { get => Get<ChartFormats>(); set => Set(value); }

		public EyeshotImageFormats EyeshotFormats { get => Get<EyeshotImageFormats>(); set => Set(value); }

		public DocumentFormats DocumentFormat { get => Get<DocumentFormats>(); set => Set(value); }

		public ExcelFormats ExcelFormat { get => Get<ExcelFormats>(); set => Set(value); }

		#region Implementation of IMESSerializable
		uint IMESSerializable.Version => 4;

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			// Older data is read as a prefix of this order. Any new field therefore has to go at
			// the end, behind a matching version check in Deserialize.
			writer.Write(DrawingFormat);
			writer.Write(EyeshotFormats);
			writer.Write(DocumentFormat);
			writer.Write(ExcelFormat);
			writer.Write(DrawingExportUnit);
			writer.Write(ChartFormat);
			writer.Write(Convert3DExportto2D);
		}

		/// <summary>
		/// Example: data saved as version 3 yields the four formats, the unit and the chart format,
		/// then returns. Convert3DExportto2D keeps its prior value, which is false on a freshly
		/// constructed object.
		/// </summary>
		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			DrawingFormat = reader.ReadEnum<DrawingFormats>();
			EyeshotFormats = reader.ReadEnum<EyeshotImageFormats>();
			DocumentFormat = reader.ReadEnum<DocumentFormats>();
			ExcelFormat = reader.ReadEnum<ExcelFormats>();
			if (version == 1) return;
			DrawingExportUnit = reader.ReadEnum<Unit>();
			if (version == 2) return;
			ChartFormat = reader.ReadEnum<ChartFormats>();
			if (version == 3) return;
			Convert3DExportto2D = reader.ReadBoolean();
		}
		#endregion
	}
}
