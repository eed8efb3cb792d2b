/*
 * Holds the program's whole parameter set as a tree of observable settings objects and saves or
 * loads it with IMESSerializer and IMESDeserializer. Each class writes its members in a fixed
 * order and reports a Version. On load, Deserialize receives the stored version and reads only the
 * sections that version had, returning early for older data. The root constructor creates every
 * child object up front. Loading then hands those same instances to ReadObject instead of
 * replacing them, so get-only children such as ImportSettings, Output and Kernel must already
 * exist before any read.
 */
using System;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.EW3D.Data.Parameters.Output;
using DALSARIO.EW3D.Data.Parameters.RetainingWalls;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.EW3D.Data.Parameters
{
    public partial class EW3DParameters  :  DALSARIO.Library.Mvvm.ObservableObject, DALSARIO.MiTS.Common.Data.Parameters.IMasterParameter

    {
        /// <summary>
        /// Every section gets a default instance before any load, because Deserialize fills these
        /// existing objects. A version-1 file reads nothing, so all of these defaults stay in
        /// place.
        /// </summary>
        public EW3DParameters()
        {
            ProjectInfo = new DALSARIO.MiTS.Common.Data.Parameters.ProjectInfo();
            Compatibility = new CompatibilityOptions();
            Backup = new BackupSettings();
            Model = new Model();
            Slope = new DALSARIO.EW3D.Data.Parameters.Design.SlopeGeneration();
            Terrain = new TerrainGeneration();
            Input = new Input();
            Material = new Material();
            CutFillVolume =  new CutFillVolume();
            PlatformModelling = new PlatformModelling();
            Output = new OutputParams();
            RetainingStructures = new RetainingWalls.RetainingStructures();
            GradientCategories = new GradientCategories();
            AutoBalance = new AutoBalance();
            DEM = new DEM();
            TitleBlock = new DALSARIO.MiTS.Common.Data.Parameters.TitleBlockInfo();
            TracingSetting = new DALSARIO.MiTS.Common.Data.Parameters.TracingSettings();
            SlopeClassification = new SlopeClassificationParams();
            ImportSettings = new EWImportSettings();
            // ImportSettings, ExportFormats and Kernel are auto-properties outside the Get/Set
            // store, so assigning them here announces nothing by itself; the explicit
            // RaisePropertyChanged calls do that.
            RaisePropertyChanged(nameof(ImportSettings));
            ExportFormats = new ExportFormats();
            RaisePropertyChanged(nameof(ExportFormats));
            Kernel = new Kernel();
            RaisePropertyChanged(nameof(Kernel));
        }

      /// <summary>
      /// Plain auto-property with a public setter. Unlike the store-backed sections, replacing it
      /// goes through no Set call, and saving or loading uses whichever instance is current at that
      /// moment.
      /// </summary>
      public ExportFormats ExportFormats { get; set; }

      /// <summary>
      /// Each store-backed section keeps its value in the ObservableObject base under the name
      /// passed to Get and Set, so both names must stay identical to the property name.
      /// </summary>
      public ProjectInfo ProjectInfo
        {
            get { return Get<ProjectInfo>(  nameof(ProjectInfo  )); }
            set { Set(value, nameof(ProjectInfo)); }
        }

        public TracingSettings TracingSetting
        {
            get { return Get<TracingSettings>(nameof(TracingSetting)); }
            set { Set(value, nameof(TracingSetting)); }
        }
        public CompatibilityOptions Compatibility
        {
            get { return Get<CompatibilityOptions>(nameof(Compatibility)); }
            set { Set(value, nameof(Compatibility)); }
        }
        public TitleBlockInfo TitleBlock
        {
            get { return Get<TitleBlockInfo>(nameof(TitleBlock)); }
            set { Set(value, nameof(TitleBlock)); }
        }

        public BackupSettings Backup
        {
            get {  return Get<BackupSettings>(nameof(Backup));  }
            set { Set(value, nameof(Backup)); }
        }

        /// <summary>
        /// Get-only, so the constructor's instance lives as long as this object. Versions 7 to 12
        /// load only its GoogleEarth part (and, for 12, its SurveyPointGroup), while version 13 and
        /// later load the whole object.
        /// </summary>
        public EWImportSettings ImportSettings { get; }

        public Input Input
        {
            get { return Get<Input>(nameof(Input)); }
            set { Set(value, nameof(Input)); }
        }

        public Model Model
        {
            get { return Get<Model>(nameof(Model)); }
            set { Set(value, nameof(Model)); }
        }

        public DALSARIO.EW3D.Data.Parameters.Design.SlopeGeneration Slope
        {
            get { return Get<DALSARIO.EW3D.Data.Parameters.Design.SlopeGeneration>(nameof(Slope)); }
            set { Set(value, nameof(Slope)); }
        }

        public SlopeClassificationParams SlopeClassification
        {
            get { return Get<SlopeClassificationParams>(nameof(SlopeClassification)); }
            set { Set(value, nameof(SlopeClassification)); }
        }

        public TerrainGeneration Terrain
        {
            get { return Get<TerrainGeneration>(nameof(Terrain)); }
            set { Set(value, nameof(Terrain)); }
        }

        public Material Material
        {
            get { return Get<Material>(nameof(Material)); }
            set { Set(value ,nameof(Material)); }
        }

        public DEM DEM
        {
            get { return Get<DEM>(nameof(DEM)); }
            set { Set(value, nameof(DEM)); }
        }



        /// <summary>
        /// Get-only. Its data is read only from version 15 or later files; otherwise the
        /// constructor's instance keeps its defaults.
        /// </summary>
        public  Kernel Kernel  { get; }

        /// <summary>
        /// Kept in the property store but neither written by Serialize nor read by Deserialize, so
        /// its value is never persisted.
        /// </summary>
        public  bool IsUpdating
        {
            get { return Get  <bool>(nameof(IsUpdating)); }
            set { Set(value, nameof(IsUpdating )); }
        }

        public CutFillVolume CutFillVolume
        {
            get { return Get<CutFillVolume>(nameof(CutFillVolume )); }
            set { Set(value, nameof(CutFillVolume)); }
        }

        public PlatformModelling PlatformModelling
        {
            get { return Get<PlatformModelling>(nameof(PlatformModelling)); }
            set { Set(value, nameof(PlatformModelling)); }
        }

        public DALSARIO.EW3D.Data.Parameters.RetainingWalls.RetainingStructures RetainingStructures
        {
            get { return Get<DALSARIO.EW3D.Data.Parameters.RetainingWalls.RetainingStructures>(nameof(RetainingStructures)); }
            set { Set(value, nameof(RetainingStructures)); }
        }

        public GradientCategories GradientCategories
        {
            get { return Get<GradientCategories>(nameof(GradientCategories)); }
            set { Set(value, nameof(GradientCategories)); }
        }

        /// <summary>
        /// Output and AutoBalance are get-only, so loading can only fill the constructor's
        /// instances, never swap them.
        /// </summary>
        public DALSARIO.EW3D.Data.Parameters.Output.OutputParams Output { get; }

        public  AutoBalance AutoBalance  { get; }




        /// <summary>
        /// Must equal the newest layout Deserialize understands. Adding a section to Serialize
        /// needs this raised and a matching version check added in Deserialize.
        /// </summary>
        public uint Version
        {
            get
            {
                return 15;
            }
        }

        /// <summary>
        /// Writes 21 sections in a fixed order that Deserialize replays for version 15 and later.
        /// Reordering or removing one breaks reading of files written with this layout.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.ProjectInfo);
            writer.Write(Input);
            writer.Write(Model);
            writer.Write(Slope);
            writer.Write(Terrain);
            writer.Write(this.Material);
            writer.Write(CutFillVolume);
            writer.Write(PlatformModelling);
            writer.Write(Output);
            writer.Write(this.Backup);
            writer.Write(RetainingStructures);
            writer.Write(GradientCategories);
            writer.Write(AutoBalance);
            writer.Write(DEM);
            writer.Write(TitleBlock);
            writer.Write(Compatibility);
            writer.Write(TracingSetting);
            writer.Write(SlopeClassification);
            writer.Write(ImportSettings);
            writer.Write(ExportFormats);
            writer.Write(Kernel);
        }

        /// <summary>
        /// Layout for versions up to 12, where one or two sections were appended per version. Each
        /// check returns once the sections that version had are read. Example: version 4 reads the
        /// nine core sections, then Backup, RetainingStructures and GradientCategories, then stops.
        /// </summary>
        private void DeserializeLessThanVer12(IMESDeserializer reader,  uint version)
        {
            // Version 1 data holds no section content here, so every section keeps its constructor
            // default.
            if(version == 1)
            {
                return;
            }

            reader.ReadObject<ProjectInfo>(this.ProjectInfo);
            reader.ReadObject<Input>(Input);
            reader.ReadObject<Model>(Model);
            reader.ReadObject<DALSARIO.EW3D.Data.Parameters.Design.SlopeGeneration>(Slope);
            reader.ReadObject<TerrainGeneration>(Terrain);
            reader.ReadObject<Material>(Material);
            reader.ReadObject<CutFillVolume>(CutFillVolume);
            reader.ReadObject<PlatformModelling>(PlatformModelling);
            reader.ReadObject<OutputParams>(Output);
            if(version == 2)
            {
                return;
            }

            reader.ReadObject<BackupSettings>(Backup);

            if (version == 3)
            {
                return;
            }
            reader.ReadObject<DALSARIO.EW3D.Data.Parameters.RetainingWalls.RetainingStructures>(RetainingStructures);
            reader.ReadObject<DALSARIO.EW3D.Data.Parameters.Output.GradientCategories>(GradientCategories);

            if (version == 4)
            {
                return;
            }
            reader.ReadObject<AutoBalance>(AutoBalance);

            if (version == 5)
            {
                return;
            }
            // Before version 13 the import settings were stored piece by piece. The Google Earth
            // part, from version 7, and the survey point group, in version 12, are read straight
            // into the existing EWImportSettings members.
            reader.ReadObject<GoogleEarthImport>(ImportSettings.GoogleEarth);

            if (version == 6)
            {
                return;
            }
            reader.ReadObject<DEM>(DEM);

            if (version == 7)
            {
                return;
            }
            reader.ReadObject<TitleBlockInfo>(TitleBlock);

            if (version == 8)
            {
                return;
            }
            reader.ReadObject<CompatibilityOptions>(Compatibility);

            if (version == 9)
            {
                return;
            }
            reader.ReadObject<TracingSettings>(TracingSetting);


            if (version == 10)
            {
                return;
            }
            reader.ReadObject<SlopeClassificationParams>(SlopeClassification);

            if (version == 11)
            {
                return;
            }

            // Version 12 is the last layout with the piecewise import data; it also lacks
            // ExportFormats and Kernel, which keep their defaults.
            reader.ReadObject<SurveyPointGroup>(ImportSettings.SurveyPointGroup);
        }

        /// <summary>
        /// Versions up to 12 go to the older reader. From 13 on, a single ordering matching
        /// Serialize is used, and the import settings are read as one object.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            if (version <= 12)
            {
                DeserializeLessThanVer12(reader, version);
                return;
            }

            reader.ReadObject<ProjectInfo>(this.ProjectInfo);
            reader.ReadObject<Input>(Input);
            reader.ReadObject<Model>(Model);
            reader.ReadObject<DALSARIO.EW3D.Data.Parameters.Design.SlopeGeneration>(Slope);
            reader.ReadObject<TerrainGeneration>(Terrain);
            reader.ReadObject<Material>(Material);
            reader.ReadObject<CutFillVolume>(CutFillVolume);
            reader.ReadObject<PlatformModelling>(PlatformModelling);
            reader.ReadObject<OutputParams>(Output);
            reader.ReadObject<BackupSettings>(Backup);
            reader.ReadObject<DALSARIO.EW3D.Data.Parameters.RetainingWalls.RetainingStructures>(RetainingStructures);
            reader.ReadObject<DALSARIO.EW3D.Data.Parameters.Output.GradientCategories>(GradientCategories);
            reader.ReadObject<AutoBalance>(AutoBalance);
            reader.ReadObject<DEM>(DEM);
            reader.ReadObject<TitleBlockInfo>(TitleBlock);
            reader.ReadObject<CompatibilityOptions>(Compatibility);
            reader.ReadObject<TracingSettings>(TracingSetting);
            reader.ReadObject<SlopeClassificationParams>(SlopeClassification);
            reader.ReadObject<EWImportSettings>(ImportSettings);

            // Version 13 ends after the import settings, 14 adds ExportFormats and 15 adds Kernel.
            // Any value above 15 is read with the version-15 layout.
            if(version <= 13)
            {
                return;
            }

            reader.ReadObject<ExportFormats>(ExportFormats);

            if(version <=14)
            {
                return;
            }
            reader.ReadObject<Kernel>(Kernel);
        }
    }



    /// <summary>
    /// Groups the import settings. The root object creates one instance and fills it in place on
    /// load, so its members are get-only.
    /// </summary>
    public class EWImportSettings : ObservableObject, IImportSettings, IMESSerializable
    {
        /// <summary>
        /// The default constructor supplies fresh Google Earth and survey point objects. The other
        /// overload stores the instances it is given by reference.
        /// </summary>
        public EWImportSettings() : this(new GoogleEarthImport(), new SurveyPointGroup()) { }
        public EWImportSettings(GoogleEarthImport gEarth, SurveyPointGroup spGroup)
        {
            EWUnits = new EWImportUnitSettings();
            RaisePropertyChanged(nameof(EWUnits));

            PolyImports = new Polygon2DImport();
            RaisePropertyChanged(nameof(PolyImports)); 
            GoogleEarth = gEarth;
            RaisePropertyChanged(nameof(GoogleEarth));
            this.SurveyPointGroup = spGroup;
            RaisePropertyChanged(nameof(SurveyPointGroup));


            
        }
        public Polygon2DImport PolyImports { get; }

        public GoogleEarthImport GoogleEarth { get; }

        public SurveyPointGroup SurveyPointGroup { get; }
        public EWImportUnitSettings EWUnits { get; }


        /// <summary>
        /// Exposes EWUnits typed as its base class ImportUnitSettings.
        /// </summary>
        public ImportUnitSettings Units
        {
            get { return EWUnits; }
        }

        /// <summary>
        /// Version 2 appended PolyImports. The first three members keep the same order in both
        /// versions.
        /// </summary>
        public uint Version => 2;


        public void Deserialize(IMESDeserializer reader, uint version)
        {
           
            reader.ReadObject(EWUnits);
            reader.ReadObject(GoogleEarth);
            reader.ReadObject(SurveyPointGroup);
            // Version 1 data ends before the polygon import section, leaving PolyImports as the
            // constructor made it.
            if (version == 1)
            {
                return;
            }
            reader.ReadObject(PolyImports);
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(EWUnits);
            writer.Write(GoogleEarth);
            writer.Write(SurveyPointGroup);
            writer.Write(PolyImports);
        }
    }

    public class EWImportUnitSettings : ImportUnitSettings, IMESSerializable
    {
        /// <summary>
        /// TextElevation starts as millimetres until a load or caller changes it.
        /// </summary>
        public EWImportUnitSettings()
        {
            TextElevation = Utilities.Measurements.Unit.Millimeter;
        }

        public Utilities.Measurements.Unit TextElevation
        {
            get { return Get<Utilities.Measurements.Unit>(nameof(TextElevation)); }
            set { Set(value, nameof(TextElevation)); }
        }

        /// <summary>
        /// Explicit interface members are reachable only through an IMESSerializable reference.
        /// These three persist only TextElevation, not any values held by the ImportUnitSettings
        /// base.
        /// </summary>
        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.TextElevation);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // The version argument is not consulted: version 1 is the only layout, holding this
            // single enum value.
            TextElevation = reader.ReadEnum<Utilities.Measurements.Unit>();
        }
    }

    public class GoogleEarthImport : ObservableObject, IMESSerializable, IDesignParameter
    {
       



        /// <summary>
        /// Values come from LoadDefaults, so a fresh instance and a reset one match.
        /// </summary>
        public GoogleEarthImport()
        {
            LoadDefaults();
        }

        public int MaxLocationPerRequest
        {
            get { return Get<int>(nameof(MaxLocationPerRequest)); }
            set { Set(value, nameof(MaxLocationPerRequest)); }
        }

        public int RequestPerSecond
        {
            get { return Get<int>(nameof(RequestPerSecond)); }
            set { Set(value, nameof(RequestPerSecond)); }
        }

        public double  ExtraDelaySecPerBatchRequest
        {
            get { return Get<double>(nameof(ExtraDelaySecPerBatchRequest)); }
            set { Set(value, nameof(ExtraDelaySecPerBatchRequest)); }
        }

        public int MaxRequestPerday
        {
            get { return Get<int>(nameof(MaxRequestPerday)); }
            set { Set(value, nameof(MaxRequestPerday)); }
        }

        public uint Version
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Writes int, int, double, int; Deserialize reads the same types in the same order for
        /// version 2.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.MaxLocationPerRequest);
            writer.Write(this.RequestPerSecond);
            writer.Write(this.ExtraDelaySecPerBatchRequest);
            writer.Write(this.MaxRequestPerday);
        }

        /// <summary>
        /// Version 1 data began with a string. It is read and discarded so the four values after it
        /// line up with the current fields.
        /// </summary>
        private void DeserializeVer1(IMESDeserializer reader)
        {
            reader.ReadString();
            MaxLocationPerRequest  = reader.ReadInt32();
            RequestPerSecond = reader.ReadInt32();
            ExtraDelaySecPerBatchRequest = reader.ReadDouble();
            MaxRequestPerday = reader.ReadInt32();
        }

        /// <summary>
        /// Only version 1 takes the older path; every other value, including ones above 2, is read
        /// with the version-2 layout.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
          if(version == 1)
            {
                DeserializeVer1(reader);
             return;
            }

          MaxLocationPerRequest = reader.ReadInt32();
          RequestPerSecond = reader.ReadInt32();
          ExtraDelaySecPerBatchRequest = reader.ReadDouble();
          MaxRequestPerday = reader.ReadInt32();
        }

        /// <summary>
        /// Sets 300, 5, 2 and 50 in field order, each through Set. It can be called again later to
        /// restore these values.
        /// </summary>
        public void LoadDefaults()
        {
            MaxLocationPerRequest = 300;
            RequestPerSecond = 5;
            ExtraDelaySecPerBatchRequest = 2;
            MaxRequestPerday = 50;
          
        }
    }


    public partial class Input : ObservableObject, IMESSerializable
    {

        /// <summary>
        /// Defaults pass through the validating setters; 10 and 50 both satisfy the checks below.
        /// </summary>
        public Input()
        {
            CurveSegmentCount = 10;
            Tolerance = 50;
            Layers = new Parameters.Layers.InputLayers();
            InfillHeightPreference = true;
        }


        /// <summary>
        /// Only exactly 0 is rejected; negative values are accepted. Deserialize assigns through
        /// this setter, so a stored 0 throws during load.
        /// </summary>
        public double Tolerance
        {
            get { return Get<double>(nameof(Tolerance)); }

            set
            {
                if(value == 0)
                    throw new  ArgumentOutOfRangeException( nameof(value), "0 value is not allowed");
                Set(value, nameof(Tolerance));
            }
        }

        public bool InfillHeightPreference
        {
            get { return Get<bool>(nameof(InfillHeightPreference)); }
            set { Set(value, nameof(InfillHeightPreference)); }
        }

        /// <summary>
        /// Must be at least 1. Zero or a negative value throws, including when read from a file.
        /// </summary>
        public int CurveSegmentCount
        {
            get { return Get<int>(nameof(CurveSegmentCount)); }
            set
            {
                if(value <= 0)
                    throw new ArgumentOutOfRangeException( nameof(value), "Value must be positive");
                Set(value, nameof(CurveSegmentCount));
            }
        }

        /// <summary>
        /// Get-only; loading fills the constructor's InputLayers instance through ReadObject.
        /// </summary>
        public DALSARIO.EW3D.Data.Parameters.Layers.InputLayers Layers { get; }

        public uint Version
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Field order follows version growth: version 1 had Tolerance, 2 added Layers, 3 added
        /// CurveSegmentCount and 4 added InfillHeightPreference.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.Tolerance);
            writer.Write(Layers);
            writer.Write(this.CurveSegmentCount);
            writer.Write(this.InfillHeightPreference);
        }

        /// <summary>
        /// Reads fields in order and stops at the version that ended there. Example: version 3
        /// reads Tolerance, Layers and the segment count, leaving InfillHeightPreference at its
        /// default of true.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Tolerance = reader.ReadDouble();
            if (version == 1)
            {
               return ;
            }
            reader.ReadObject(Layers);

            if (version == 2)
            {
                return;
            }
            CurveSegmentCount = reader.ReadInt32();

            if (version == 3)
            { 
                return ;
            }

            InfillHeightPreference  = reader.ReadBoolean();
        }
    }
}
