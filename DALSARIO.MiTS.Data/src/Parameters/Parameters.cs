/*
 * Gathers the parameter sets of the road, earthworks, drainage, LoopWin, SewNet and PondCAD
 * modules into one object, and builds the cross-module layer groups from the modules' output
 * settings. The constructor creates one instance of each shared setting, such as project info,
 * backup and export formats, and hands that same instance to the modules, so an edit made through
 * one module is seen by the rest. Serialization writes every part in a fixed order under version
 * 17. Deserialization reads them back in that order, stopping early for older files and leaving
 * the unread parts at their constructor defaults.
 */
using System;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Road.Data.Parameters;
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.SewNet.Data.Parameters;
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.EW3D.Data.Parameters.Layers;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.PondCAD.Data.Parameters;
using DALSARIO.Library.Serialization;
using ColorDefinition = DALSARIO.MiTS.Common.Data.Layers.ColorDefinition;
using SingleColor = DALSARIO.MiTS.Common.Data.Layers.SingleColor;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Data.Parameters
{
    public class Parameters : ObservableObject, IMasterParameter
    {
        /// <summary>
        /// Builds fresh module sets. The earthworks set is created inside RoadParameters and
        /// recovered through road.EarthWorks by the next constructor.
        /// </summary>
        public Parameters() : this(new RoadParameters(new EW3DParameters()), new DraNet.Data.Parameters.Parameters(), new LoopWin.Data.Parameters.Parameters(), new SewNet.Data.Parameters.Parameters(), new PondCAD.Data.Parameters.Parameters())
        {
        }

        public Parameters(RoadParameters road, DraNet.Data.Parameters.Parameters drainage, LoopWin.Data.Parameters.Parameters loopWin,
                          SewNet.Data.Parameters.Parameters sewNet, PondCAD.Data.Parameters.Parameters pondCAD)
            : this(road, road.EarthWorks, drainage, loopWin, sewNet, pondCAD)
        {
        }

        /// <summary>
        /// Modules are stored first because the layer groups below read Drainage, SewNet and
        /// LoopWin through these properties.
        /// </summary>
        public Parameters(RoadParameters road, EW3DParameters ew, DraNet.Data.Parameters.Parameters drainage, LoopWin.Data.Parameters.Parameters loopWin,
                          SewNet.Data.Parameters.Parameters sewNet, PondCAD.Data.Parameters.Parameters pondCAD)
        {
            Road = road;
            Earthworks = ew;
            Drainage = drainage;
            LoopWin = loopWin;
            SewNet = sewNet;
            PondCAD = pondCAD;

            CommonLayers = new CommonLayers();

            CutSectionLayers = new CutSectionLayers(ew.Output.CutSectionLayers);
            ThreeDLayers = new ThreeDLayers(ew.Output.ThreeDLayers);

            ClashAnalysis = new ClashAnalysisParams();
            DraNetLongSectionLayers = new DraNetLongSectionLayers(Drainage.Output.LongSection.LongSectLayers);
            SewNetLongSectionLayers = new SewNetLongSectionLayers(SewNet.Output.LongSection.LonSectLayers);
            LoopWinLongSectionLayers = new LoopWinLongSectionLayers(LoopWin.Detailing.LongSection.LongSectLayers);

            // Combines the earthworks import settings with a new set of pipe entity import
            // parameters.
            ImportSettings = new MiTSImportSettings(Earthworks.ImportSettings, new Networks.Parameters.PipeEntityImportParameters());

            // register the project info in all subsystems (earthworks, road) and
            // resolve road<->earthworks links
            Road.EarthWorks = Earthworks;

            // A chained assignment passes along the value of its right side, so one new
            // ProjectInfo is stored in this object and in all six modules. The next three lines do
            // the same, while Compatibility and TitleBlock below reach every module except
            // PondCAD.
            PondCAD.ProjectInfo = ProjectInfo = SewNet.ProjectInfo = LoopWin.ProjectInfo = Drainage.ProjectInfo = Earthworks.ProjectInfo = Road.ProjectInfo = new ProjectInfo();

            PondCAD.ExportFormats = ExportFormats = SewNet.ExportFormats = LoopWin.ExportFormats = Drainage.ExportFormats = Earthworks.ExportFormats = Road.ExportFormats = new ExportFormats();

            PondCAD.TracingSetting = TracingSetting = SewNet.TracingSetting = LoopWin.TracingSetting = Drainage.TracingSetting = Earthworks.TracingSetting = Road.TracingSetting = new TracingSettings();

            PondCAD.Backup = Backup = SewNet.Backup = LoopWin.Backup = Drainage.Backup = Earthworks.Backup = Road.Backup = new BackupSettings();

            SewNet.Compatibility = Compatibility = LoopWin.Compatibility = Drainage.Compatibility = Earthworks.Compatibility = Road.Compatibility = new CompatibilityOptions();

            SewNet.TitleBlock = TitleBlock = LoopWin.TitleBlock = Drainage.TitleBlock = Earthworks.TitleBlock = Road.TitleBlock = new TitleBlockInfo();
        }

        /// <summary>
        /// Kept through the base class's Get and Set rather than a field, and not part of
        /// serialization.
        /// </summary>
        public bool IsUpdating
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Replacing one of these shared settings through its setter changes only this reference;
        /// the modules keep the instance they were given.
        /// </summary>
        public ExportFormats ExportFormats { get; set; }

        public MiTSImportSettings ImportSettings { get; set; }
        public ProjectInfo ProjectInfo { get; set; }
        public TracingSettings TracingSetting { get; set; }
        public CompatibilityOptions Compatibility { get; set; }
        public TitleBlockInfo TitleBlock { get; set; }
        public BackupSettings Backup { get; set; }
        public RoadParameters Road { get; }
        public EW3DParameters Earthworks { get; }
        public DraNet.Data.Parameters.Parameters Drainage { get; }
        public LoopWin.Data.Parameters.Parameters LoopWin { get; }
        public SewNet.Data.Parameters.Parameters SewNet { get; }

        public PondCAD.Data.Parameters.Parameters PondCAD { get; }

        public CommonLayers CommonLayers { get; }

        public CutSectionLayers CutSectionLayers { get; }
        public ThreeDLayers ThreeDLayers { get; }
        public ClashAnalysisParams ClashAnalysis { get; }

        public DraNetLongSectionLayers DraNetLongSectionLayers { get; }
        public SewNetLongSectionLayers SewNetLongSectionLayers { get; }
        public LoopWinLongSectionLayers LoopWinLongSectionLayers { get; }

        /// <summary>
        /// The Deserialize gates test this number to know which parts an older file holds.
        /// </summary>
        uint IMESSerializable.Version => 17;

        /// <summary>
        /// Deserialize reads the parts back in exactly this sequence, so adding a part means
        /// changing both methods in step.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(ProjectInfo);
            writer.Write(Backup);

            writer.Write(Road);
            writer.Write(Earthworks);
            writer.Write(Drainage);

            writer.Write(CutSectionLayers);

            writer.Write(LoopWin);
            writer.Write(SewNet);

            writer.Write(ThreeDLayers);

            writer.Write(ClashAnalysis);

            writer.Write(DraNetLongSectionLayers);
            writer.Write(SewNetLongSectionLayers);
            writer.Write(LoopWinLongSectionLayers);

            writer.Write(PondCAD);

            writer.Write(TitleBlock);
            writer.Write(Compatibility);
            writer.Write(TracingSetting);
            writer.Write(ImportSettings);
            writer.Write(CommonLayers);
            writer.Write(ExportFormats);
        }

        /// <summary>
        /// Reads parts in write order. For example, a version 9 file is read through ClashAnalysis
        /// and then the version &lt; 10 check returns, leaving the long section layers, PondCAD,
        /// title block and later parts at their constructor values.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Files up to version 2 hold no project info or backup, so the constructor's shared
            // instances stay in place.
            if (version > 2)
            {
                this.ProjectInfo = reader.ReadObject<ProjectInfo>();
                this.Backup = reader.ReadObject<BackupSettings>();
            }
            // The existing Road and Earthworks objects are passed in. Their properties are
            // get-only, so the instances held elsewhere stay the same.
            reader.ReadObject(Road);
            reader.ReadObject(Earthworks);

            // Drainage is read from version 4. In older files it keeps its defaults but still
            // receives the shared project info and backup below.
            if (version > 3)
            {
                reader.ReadObject(Drainage);
            }
            // resolve road<->earthworks links
            Road.EarthWorks = Earthworks;
            // ProjectInfo and Backup may have been replaced by fresh objects above, so they are
            // shared out again to the modules. The other shared settings keep the instances given
            // to them by the constructor.
            PondCAD.ProjectInfo = LoopWin.ProjectInfo = SewNet.ProjectInfo= Drainage.ProjectInfo = Earthworks.ProjectInfo = Road.ProjectInfo = this.ProjectInfo;
            PondCAD.Backup = LoopWin.Backup = SewNet.Backup = Drainage.Backup = Earthworks.Backup = Road.Backup = this.Backup;

            // From here each check returns as soon as the file predates the next part, so later
            // parts keep their defaults.
            if (version < 5)
            {
                return;
            }
            reader.ReadObject(this.CutSectionLayers);

            if (version < 6)
            {
                return;
            }
            reader.ReadObject(LoopWin);

            if (version < 7)
            {
                return;
            }
            reader.ReadObject(SewNet);

            if (version < 8)
            {
                return;
            }
            reader.ReadObject(this.ThreeDLayers);

            if (version < 9)
            {
                return;
            }
            reader.ReadObject(ClashAnalysis);

            if (version < 10)
            {
                return;
            }
            reader.ReadObject(this.DraNetLongSectionLayers);
            reader.ReadObject(this.SewNetLongSectionLayers);
            reader.ReadObject(this.LoopWinLongSectionLayers);

            if (version < 11)
            {
                return;
            }
            reader.ReadObject(PondCAD);
            // PondCAD reads its own Backup into a fresh object, so the shared one is given back.
            PondCAD.Backup = this.Backup;

            if (version<12)
            {
                return;
            }
            reader.ReadObject(this.TitleBlock);
            
            if (version < 13)
            {
                return;
            }
            reader.ReadObject(this.Compatibility);

            if (version < 14)
            {
                return;
            }
            reader.ReadObject(this.TracingSetting);

            if (version < 15)
            {
                return;
            }

            reader.ReadObject(this.ImportSettings);

            if (version < 16)
            {
                return;
            }
            reader.ReadObject(this.CommonLayers);

            if (version < 17)
            {
                return;
            }

            // The object passed is the ExportFormats instance the modules share, so what is read
            // into it is seen by all of them.
            reader.ReadObject(this.ExportFormats);

        }
    }
}
