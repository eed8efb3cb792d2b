/*
 * Top-level project parameter set that owns the input, drain type, project, design, location,
 * manual, output, report, title block and export settings, and persists them as one versioned
 * record. Serialization writes sixteen members in a fixed order. Deserialization reads the same
 * order into the existing objects, skipping or stopping at members that older versions did not
 * store. A PropertyChanged handler on the manual keeps Location.Current in step with the selected
 * edition.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.DraNet.Data.Parameters.Detailing;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;
using static DALSARIO.DraNet.Data.Parameters.DrainCategoryTypes;

namespace DALSARIO.DraNet.Data.Parameters
{
	public class Parameters : ObservableObject, IMasterParameter, IMESSerializable, INotifyPropertyChanged
	{

		public Parameters()
		{
			Input = new InputParams();
			Categories = new DrainCategoryTypes();
			// Categories is created first because the drain type collection is built from it.
			this.DrainTypes = new DrainTypes.DrainTypes(Categories);
			ProjectInfo = new ProjectInfo();
			this.Compatibility = new CompatibilityOptions();
			this.Design = new Design();
			Backup = new BackupSettings();
			Manual = new DesignManual();
			Location = new Locations();
			// Subscribed only after Location exists, since the handler writes Location.Current.
			Manual.PropertyChanged += OnManualChanged;

			Output = new OutputParams();
			this.Report = new Report();

			ExcelReportOptions = new ExcelReportOptions();
			TitleBlock = new TitleBlockInfo();
			TracingSetting = new TracingSettings();
			ImportSettings = new DraNetImportParameters();
			RaisePropertyChanged(nameof(ImportSettings));
			ExportFormats = new ExportFormats();
			
			RaisePropertyChanged(nameof(ExportFormats));
		}

		#region Document Export

		public ExportFormats ExportFormats { get; set; }

		#endregion

		/// <summary>
		/// Only a change of Manual.Version matters here: the 1st edition selects MSMA1 as Current,
		/// and any other value selects MSMA2.
		/// </summary>
		private void OnManualChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Manual.Version))
			{
				if (Manual.Version == DALSARIO.Parameters.PondCAD.MSMA._1st_Edition)
					Location.Current = Location.MSMA1;
				else
					Location.Current = Location.MSMA2;
			}
		}

		public DraNetImportParameters ImportSettings { get; }

		/// <summary>
		/// IsUpdating is not part of the serialized data.
		/// </summary>
		public bool IsUpdating
		{
			get { return Get<bool>(); }
			set { Set(value); }
		}

		#region Input
		public InputParams Input
		{
			get { return Get<InputParams>(); }
			set { Set(value); }
		}

		public DrainTypes.DrainTypes DrainTypes
		{
			get { return Get<DrainTypes.DrainTypes>(); }
			set { Set(value); }
		}


		#endregion

		#region Project Info
		public ProjectInfo ProjectInfo
		{
			get { return Get<ProjectInfo>(); }
			set { Set(value); }
		}

		public TracingSettings TracingSetting
		{
			get { return Get<TracingSettings>(); }
			set { Set(value); }
		}




		public CompatibilityOptions Compatibility
		{
			get{ return Get<CompatibilityOptions>(); }
			set { Set(value); }
		}



		#endregion

		public BackupSettings Backup
		{
			get { return Get<BackupSettings>(); }
			set { Set(value); }
		}



		#region Design
		public DesignManual Manual { get; }
		public Locations Location { get; }
		public Design Design
		{
			get { return Get<Design>(); }
			set { Set(value); }
		}


		#endregion

		#region Output
		public OutputParams Output
		{
			get
			{
				return Get<OutputParams>();
			}
			set
			{
				Set(value);
			}
		}
		#endregion

		#region Title Block
		public TitleBlockInfo TitleBlock
		{
			get { return Get<TitleBlockInfo>(); }
			set { Set(value); }
		}



		#endregion



		public Report Report { get; }

		public ExcelReportOptions ExcelReportOptions
		{
			get { return Get<ExcelReportOptions>(); }
			set { Set(value); }
		}




		public DrainCategoryTypes Categories
		{
			get{ return Get<DrainCategoryTypes>(); }
			set { Set(value); }
		}



		#region IMESSerializable Implementation

		uint IMESSerializable.Version => 13;


		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(DrainTypes);
			writer.Write(ProjectInfo);
			writer.Write(Backup);
			writer.Write(Design);
			writer.Write(Location);
			writer.Write(Manual);
			writer.Write(Input);
			writer.Write(Output);
			writer.Write(Report);
			writer.Write(ExcelReportOptions);

			writer.Write(TitleBlock);

			writer.Write(Compatibility);
			writer.Write(Categories);
			writer.Write(TracingSetting);
			writer.Write(ImportSettings);
			writer.Write(ExportFormats);
		}

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			try
			{
				// Version 1 files begin with the input limits and place the input layers after the
				// drain types, instead of storing the whole Input block further on.
				if (version == 1)
				{
					reader.ReadObject(Input.InputLimit);
				}

				reader.ReadObject(DrainTypes);
				if (version == 1)
				{
					reader.ReadObject(Input.Layers);
				}
				reader.ReadObject(ProjectInfo);
				reader.ReadObject(Backup);
				reader.ReadObject(Design);
				// Before version 4 the two locations were stored directly, without the Locations
				// wrapper, so Current is not read and keeps its existing value.
				if (version < 4)
				{
					reader.ReadObject(Location.MSMA1);
					reader.ReadObject(Location.MSMA2);

				}
				else
					reader.ReadObject(Location);
				reader.ReadObject(Manual);

				if (version > 1)
					reader.ReadObject(Input);

				if (version > 2)
					reader.ReadObject(Output);
				if (version > 4)
					reader.ReadObject(Report);

				// Each member from here on was added in a newer version. An older file returns
				// early and the remaining members keep their constructor defaults, but the finally
				// block still runs. For example, a version 9 file reads Categories and returns
				// before TracingSetting.
				if (version < 6)
					return;

				reader.ReadObject(ExcelReportOptions);

				if (version < 7)
					return;

				reader.ReadObject(TitleBlock);

				if (version < 8)
					return;

				reader.ReadObject(Compatibility);

				if (version < 9)
					return;

				reader.ReadObject(Categories);

				if (version < 10)
					return;

				reader.ReadObject(TracingSetting);

				if (version < 11)
					return;

				reader.ReadObject(ImportSettings);

				if (version < 12)
					return;

				reader.ReadObject(ExportFormats);

			}
			finally
			{
				// Files before version 13 have their MSMA2 coefficients replaced with the selected
				// location's table values for the design ARI. Design is read before the locations,
				// so its ARI is the loaded one unless an earlier read failed.
				if (version < 13)
				{
					Location.MSMA2.λ = Location.MSMA2.Location.coef[Design.ARI].λ;
					Location.MSMA2.K = Location.MSMA2.Location.coef[Design.ARI].K;
					Location.MSMA2.θ = Location.MSMA2.Location.coef[Design.ARI].θ;
					Location.MSMA2.ƞ = Location.MSMA2.Location.coef[Design.ARI].ƞ;
					Location.MSMA2.CCF = Location.MSMA2.Location.coef[Design.ARI].CCF;
				}
			}
		}

		#endregion


	}
}
