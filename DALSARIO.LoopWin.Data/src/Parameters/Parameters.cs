/*
 * Acts as the root settings object for a project: it owns every settings section, seeds the
 * default pipe types and serializes them all as one versioned block. The constructor first hooks
 * PipeTypes so that any pipe type added with no diameters receives DefaultDiameters, and then adds
 * five default types. HDPE gets its own diameter sets before it is added, so the hook leaves it
 * alone. Deserialize reads sections in the order Serialize writes them, branches on the stream
 * version for older layouts and returns early when a version lacks later sections. It always
 * finishes with DataCorrection.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.LoopWin.Data.WaterDemand;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Parameters.LoopWin;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Utils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using DALSARIO.LoopWin.Data.Parameters.Detailing;
using PipeType = DALSARIO.LoopWin.Data.Entities.PipeType;

namespace DALSARIO.LoopWin.Data.Parameters
{
    public class Parameters : ObservableObject, IMasterParameter, IMESSerializable
    {
        #region Import settings
        /// <summary>
        /// The import, export, tracing and other miscellaneous sections have public setters, but
        /// Deserialize fills whatever instances are current in place.
        /// </summary>
        public LoopWinImportParameters ImportSettings { get; set; } = new LoopWinImportParameters();
        #endregion Import settings

        #region Export formats

        public ExportFormats ExportFormats { get; set; } = new DALSARIO.MiTS.Common.Data.Parameters.ExportFormats();

        #endregion Export formats

        #region Misc

        public TracingSettings TracingSetting { get; set; } = new DALSARIO.MiTS.Common.Data.Parameters.TracingSettings();
        public ProjectInfo ProjectInfo { get; set; } = new DALSARIO.MiTS.Common.Data.Parameters.ProjectInfo();
        public CompatibilityOptions Compatibility { get; set; } = new DALSARIO.MiTS.Common.Data.Parameters.CompatibilityOptions();
        public TitleBlockInfo TitleBlock { get; set; } = new DALSARIO.MiTS.Common.Data.Parameters.TitleBlockInfo();
        public BackupSettings Backup { get; set; } = new DALSARIO.MiTS.Common.Data.Parameters.BackupSettings();

        #endregion

        #region Pipe types etc

        public WaterDemandParams WaterDemand { get; } = new WaterDemandParams();
        public ObservableCollection<PipeType> PipeTypes { get; } = new ObservableCollection<PipeType>();

        #endregion

        #region Sub sections

        public Analysis Analysis { get; } = new Analysis();
        public InputParams Input { get; } = new InputParams();
        public DetailingParams Detailing { get; } = new DetailingParams();
        public Report Report { get; } = new Report();
        public ExcelReportOptions ExcelReportOptions { get; } = new ExcelReportOptions();
        /// <summary>
        /// This starts with every DrawOffLabel value in enum order and is saved from version 3 on.
        /// </summary>
        public ObservableCollection<DrawOffLabel> DrawOffLabelOrder { get; } = new ObservableCollection<DrawOffLabel>(EnumUtils.GetValues<DrawOffLabel>());

        #endregion

        public Parameters()
        {
            // Default Diameters
            this.PipeTypes.CollectionChanged += (o, e) =>
            {
                // NewItems is null for removals and resets, so only additions are inspected.
                if (e.NewItems != null)
                {
                    foreach (var item in e.NewItems.Cast<PipeType>())
                    {
                        // Only a type whose Diameters list is empty at the moment it is added gets
                        // filled; a type added with its own sets keeps them.
                        if (!item.Diameters.Any())
                            item.Diameters.AddRange(DefaultDiameters);
                    }
                }
            };

            // Default PipeTypes
            PipeTypes.Add(new PipeType()
            {
                Type = "MS",
                HWC = 100,
                DWC = 0.15,
                ColorByLayer = true,
                CustomColor = Colors.Firebrick
            });

            PipeTypes.Add(new PipeType()
            {
                Type = "UPVC",
                HWC = 120,
                DWC = 0.005,
                ColorByLayer = true,
                CustomColor = Colors.DarkCyan
            });

            PipeTypes.Add(new PipeType()
            {
                Type = "CI",
                HWC = 130,
                DWC = 0.85,
                ColorByLayer = true,
                CustomColor = Colors.Coral
            });

            PipeTypes.Add(new PipeType()
            {
                Type = "DI",
                HWC = 100,
                DWC = 0.5,
                ColorByLayer = true,
                CustomColor = Colors.SeaGreen
            });

            // HDPE diameters are filled before the Add, so the CollectionChanged hook sees a
            // non-empty list and skips the defaults.
            var hdpe = new PipeType()
            {
                Type = "HDPE",
                HWC = 120,
                DWC = 1,
                ColorByLayer = true,
                CustomColor = Colors.Magenta
            };

            hdpe.Diameters.AddRange(new[]
            {
                new DiameterSet(18, 20),
                new DiameterSet(22.7, 25),
                new DiameterSet(29, 32),
                new DiameterSet(36.3, 40),
                new DiameterSet(45.4, 50),
                new DiameterSet(57.2, 63),
                new DiameterSet(68.2, 75),
                new DiameterSet(81.8, 90),
                new DiameterSet(100, 110),
                new DiameterSet(113.6, 125),
                new DiameterSet(127.3, 140),
                new DiameterSet(145.4, 160),
                new DiameterSet(163.6, 180),
                new DiameterSet(181.8, 200),
                new DiameterSet(204.5, 225),
                new DiameterSet(227.3, 250),
                new DiameterSet(254.6, 280),
                new DiameterSet(286.4, 315),
                new DiameterSet(322.8, 355),
                new DiameterSet(363.7, 400),
                new DiameterSet(409.1, 450),
                new DiameterSet(454.6, 500),
                new DiameterSet(509.2, 560),
                new DiameterSet(572.8, 630),
            });

            PipeTypes.Add(hdpe);
        }

        /// <summary>
        /// The list is built anew on each access, so every pipe type that receives defaults gets
        /// its own DiameterSet objects rather than shared ones.
        /// </summary>
        private static IEnumerable<DiameterSet> DefaultDiameters => new[]
        {
            new DiameterSet(100, 100),
            new DiameterSet(150, 150),
            new DiameterSet(200, 200),
            new DiameterSet(250, 250),
            new DiameterSet(300, 300),
            new DiameterSet(350, 350),
            new DiameterSet(400, 400),
            new DiameterSet(450, 450),
            new DiameterSet(500, 500),
            new DiameterSet(600, 600),
        };

        #region Serialization

        /// <summary>
        /// This runs after every load. A file from version 10 or earlier may lack SelectOffset in
        /// its saved label order, so SelectOffset is appended at the end if it is missing.
        /// </summary>
        private void DataCorrection(uint version)
        {
            if (version <= 10 && !DrawOffLabelOrder.Contains(DrawOffLabel.SelectOffset))
                DrawOffLabelOrder.Add(DrawOffLabel.SelectOffset);
        }

        /// <summary>
        /// Raise this when a section is appended to Serialize, and add a matching early return in
        /// Deserialize.
        /// </summary>
        uint IMESSerializable.Version => 11;

        #region Transient properties
        //-----------------------
        //Not serialized properties
        //-----------------------

        public bool IsUpdating
        {
            get => Get<bool>(nameof(IsUpdating));
            set => Set(value, nameof(IsUpdating));
        }

        #endregion

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // The write order is the file format and must match the read order in Deserialize,
            // with new sections appended at the end.
            writer.Write(ProjectInfo);
            writer.Write(Backup);
            writer.Write(WaterDemand);
            writer.Write(PipeTypes);
            writer.Write(Analysis);
            writer.Write(Input);
            writer.Write(Detailing);
            writer.Write(Report);
            writer.Write(DrawOffLabelOrder);
            writer.Write(ExcelReportOptions);
            writer.Write(TitleBlock);
            writer.Write(Compatibility);
            writer.Write(TracingSetting);
            writer.Write(ImportSettings);
            writer.Write(ExportFormats);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // The finally block runs DataCorrection after a thrown read or an early return too, so
            // a partly loaded object still gets its fix-ups.
            try
            {
                // After ProjectInfo and Backup, a version 1 file stores only the building-type
                // list for water demand, and later versions store the whole WaterDemandParams
                // object.
                reader.ReadObject(ProjectInfo);
                reader.ReadObject(Backup);

                // WaterDemand
                if (version == 1)
                    reader.ReadListIntoCollection(this.WaterDemand.BuildingTypes);
                else
                    reader.ReadObject(WaterDemand);

                reader.ReadListIntoCollection(PipeTypes);

                if (version < 4)
                {
                    // Before version 4, one shared list of plain diameters follows the pipe types.
                    // Each value d becomes a set with inner and outer both equal to d, so 150
                    // gives 150/150, and these sets replace the diameters of every pipe type then
                    // in the collection.
                    var diameters = reader.ReadList<double>();

                    foreach (var pipeType in PipeTypes)
                    {
                        pipeType.Diameters.Clear();
                        pipeType.Diameters.AddRange(diameters.Select(d => new DiameterSet()
                        {
                            InnerDiameter = d,
                            OuterDiameter = d,
                        }));
                    }
                }

                reader.ReadObject(Analysis);
                reader.ReadObject(Input);
                reader.ReadObject(Detailing);
                reader.ReadObject(Report);

                // Versions 1 and 2 have no saved label order, so DrawOffLabelOrder keeps its
                // constructor list of all values.
                if (version > 2)
                    reader.ReadListIntoCollection(DrawOffLabelOrder);
                // Each section from here on was added in a later version, and a file stops at the
                // first section newer than itself. For example, a version 7 file reads
                // Compatibility and returns before TracingSetting, which leaves the remaining
                // sections at their defaults.
                if (version < 5)
                    return;

                reader.ReadObject(ExcelReportOptions);
                if (version < 6)
                    return;

                reader.ReadObject(TitleBlock);
                if (version < 7)
                    return;

                reader.ReadObject(Compatibility);
                if (version < 8)
                    return;

                reader.ReadObject(TracingSetting);
                if (version < 9)
                    return;

                reader.ReadObject(ImportSettings);

                if (version < 10)
                    return;

                reader.ReadObject(ExportFormats);
            }
            finally
            {
                DataCorrection(version);
            }
        }
        #endregion Serialization
    }
}
