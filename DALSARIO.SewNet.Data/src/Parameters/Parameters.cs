/*
 * Root parameter object of a project, holding project info, input, design, pipe types, detailing
 * output, reports, title block, compatibility, tracing, import and export settings. It also holds
 * a default list of recommended PE values per unit. The constructor gives Design the PipeTypes
 * instance that this object also exposes. Serialize writes members in a stream order that differs
 * from their declaration order, and Deserialize must read them in that same order. Each version
 * from 2 to 7 appends exactly one member, and the early returns in Deserialize stop at whatever
 * the stored version contained. IsUpdating is held in the observable store and is not serialized.
 */
using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.SewNet.Data.PE;
using DALSARIO.SewNet.Data.Parameters.Detailing;

namespace DALSARIO.SewNet.Data.Parameters
{
    public class Parameters : ObservableObject, IMasterParameter, IMESSerializable
    {
        #region Constructor, Serialization, Load and Save
        
        /// <summary>
        /// Property initializers run before the constructor body, so PipeTypes already exists when
        /// it is passed in.
        /// </summary>
        public Parameters()
        {
            // Design receives the same PipeTypes object that this class exposes and serializes.
            Design = new Design(PipeTypes);
        }
        
        #endregion

        #region General Bindable Properties

        /// <summary>
        /// Settable members can be replaced from outside; Deserialize reads into whichever instance
        /// is current at that moment.
        /// </summary>
        public ExportFormats ExportFormats { get; set; } = new ExportFormats();
        
        public ProjectInfo ProjectInfo { get; set; } = new ProjectInfo();
        
        public TracingSettings TracingSetting { get; set; } = new TracingSettings();

        public CompatibilityOptions Compatibility { get; set; } = new CompatibilityOptions();

        public TitleBlockInfo TitleBlock { get; set; } = new TitleBlockInfo();

        public BackupSettings Backup { get; set; } = new BackupSettings();

        public InputParams Input { get; } = new InputParams();

        public PipeTypes PipeTypes { get; } = new PipeTypes();

        public Design Design { get; }
        
        public DetailingParams Output { get; } = new DetailingParams();

        public Report Report { get; } = new Report();

        public ExcelReportOptions ExcelReportOptions { get; } = new ExcelReportOptions();

        public SewNetImportParameters ImportSettings { get; set; } = new SewNetImportParameters();

        /// <summary>
        /// Kept in the ObservableObject store under the key "IsUpdating" and not part of the
        /// serialized stream.
        /// </summary>
        public bool IsUpdating
        {
            get => Get<bool>("IsUpdating");
            set => Set(value, "IsUpdating");
        }

        /// <summary>
        /// List of recommended PE values
        /// </summary>
        public ObservableCollection<RecommendedPE> RecommendedPEs { get; } = new ObservableCollection<RecommendedPE>
        {
            new RecommendedPE { Type = "Residential", Description = "5 per house", PEPerUnit = 5.0 },
            new RecommendedPE { Type = "Commercial", Description = "3 per 100m² gross area", PEPerUnit = 0.03 },
            new RecommendedPE { Type = "School (Day)", Description = "0.2 per student", PEPerUnit = 0.2 },
            new RecommendedPE { Type = "School (Full)", Description = "1 per student", PEPerUnit = 1.0 },
            new RecommendedPE { Type = "Hospital", Description = "4 per bed", PEPerUnit = 4.0 },
            new RecommendedPE { Type = "Hotels", Description = "4 per room", PEPerUnit = 4.0 },
            new RecommendedPE { Type = "Factories", Description = "0.3 per staff", PEPerUnit = 0.3 },
            new RecommendedPE { Type = "Market (Wet)", Description = "3 per stall", PEPerUnit = 3.0 },
            new RecommendedPE { Type = "Market (Dry)", Description = "1 per stall", PEPerUnit = 1.0 },
            new RecommendedPE { Type = "Petrol Station", Description = "15 per toilet", PEPerUnit = 15.0 },
            new RecommendedPE { Type = "Bus Terminal", Description = "4 per bus bay", PEPerUnit = 4.0 },
            new RecommendedPE { Type = "Taxi Terminal", Description = "4 per taxi bay", PEPerUnit = 4.0 },
            new RecommendedPE { Type = "Mosque", Description = "0.2 per person", PEPerUnit = 0.2 },
            new RecommendedPE { Type = "Church/Temple", Description = "0.2 per person", PEPerUnit = 0.2 },
            new RecommendedPE { Type = "Stadium", Description = "0.2 per person", PEPerUnit = 0.2 },
            new RecommendedPE { Type = "Sport Complex", Description = "0.5 per person", PEPerUnit = 0.5 },
            new RecommendedPE { Type = "Public Toilet", Description = "15 per toilet", PEPerUnit = 15.0 },
            new RecommendedPE { Type = "Airport (Passenger)", Description = "0.2 per passenger bay", PEPerUnit = 0.2 },
            new RecommendedPE { Type = "Airport (Employee)", Description = "0.3 per employee", PEPerUnit = 0.3 },
            new RecommendedPE { Type = "Laundry", Description = "10 per machine", PEPerUnit = 10.0 },
            new RecommendedPE { Type = "Prison", Description = "1 per person", PEPerUnit = 1.0 },
            new RecommendedPE { Type = "Golf Course", Description = "20 per hole", PEPerUnit = 20.0 },
        };

        #endregion

        #region IMESSerializable Members

        /// <summary>
        /// Version 1 ends after Report. Versions 2 to 7 add, in turn, ExcelReportOptions,
        /// TitleBlock, Compatibility, TracingSetting, ImportSettings and ExportFormats.
        /// </summary>
        uint IMESSerializable.Version { get { return 7; } }

        /// <summary>
        /// The write order must mirror Deserialize exactly, because members are read back by
        /// position.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(ProjectInfo);
            writer.Write(Backup);
            writer.Write(Input);
            writer.Write(Design);
            writer.Write(PipeTypes);
            // Written as a list and read back with ReadListIntoCollection into the same get-only
            // collection.
            writer.Write(RecommendedPEs);
            writer.Write(Output);
            writer.Write(Report);
            writer.Write(ExcelReportOptions);
            writer.Write(TitleBlock);
            writer.Write(Compatibility);
            writer.Write(TracingSetting);
            writer.Write(ImportSettings);
            writer.Write(ExportFormats);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(ProjectInfo);
            reader.ReadObject(Backup);
            reader.ReadObject(Input);
            reader.ReadObject(Design);
            reader.ReadObject(PipeTypes);
            // The collection property is get-only, so the data is loaded into the existing
            // instance rather than replacing it.
            reader.ReadListIntoCollection(RecommendedPEs);
            reader.ReadObject(Output);
            reader.ReadObject(Report);
            
            // Each check compares for equality with one stored version. For example, version 4
            // reads through Compatibility and returns at the version 4 check.
            if (version == 1)
                return;
            reader.ReadObject(ExcelReportOptions);
            if (version == 2)
                return;
            reader.ReadObject(TitleBlock);
            if (version == 3)
                return;
            reader.ReadObject(Compatibility);
            if (version == 4)
                return;
            reader.ReadObject(TracingSetting);
            if (version == 5)
                return;
            reader.ReadObject(ImportSettings);
            if (version == 6)
                return;
            // Reached only when the stored version matched none of the early returns, as version 7
            // data does.
            reader.ReadObject(ExportFormats);
        }
        #endregion
    }
}
