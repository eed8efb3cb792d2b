namespace DALSARIO.Road.Data.Parameters
{
    using Library.Mvvm;
    using Library.Serialization;
    using DALSARIO.EW3D.Data.Parameters;
    using DALSARIO.MiTS.Common.Data.Parameters;
    using DALSARIO.MiTS.Common.Data.Serialization;
    using DALSARIO.Road.Data.Parameters.Design;
    using DALSARIO.Road.Data.Parameters.Layers;
    using DALSARIO.Road.Data.Parameters.Output;

    /// <summary>
    /// Describes parameters for import and export as well as those specific to Road Design.
    /// </summary>
    public class RoadParameters : ObservableObject, IMasterParameter, IMESSerializable
    {
        /// <summary>
        /// Without an earthworks object, a fresh default one is created.
        /// </summary>
        public RoadParameters()
            : this(new EW3D.Data.Parameters.EW3DParameters())
        {
        }

        /// <summary>
        /// Set by its initializer before any constructor body runs, so it is never null during
        /// construction.
        /// </summary>
        public ExportFormats ExportFormats { get; set; } = new ExportFormats();
        public RoadParameters(EW3D.Data.Parameters.EW3DParameters ew)
        {
            this.ProjectInfo = new DALSARIO.MiTS.Common.Data.Parameters.ProjectInfo();
            this.TitleBlock = new TitleBlockInfo();
            this.Backup = new BackupSettings() ;
            Design = new Design.DesignParams();
            General = new RoadGeneralParams();
            Platform = new PlatformSettings();
            InputLayers = new InputLayers();
            // EarthWorks must be assigned before Output, because Output is built from it. The
            // setter also rebuilds Output.
            this.EarthWorks = ew;
            Output = new OutputParams(this.EarthWorks);
            Compatibility = new CompatibilityOptions();
            TracingSetting = new TracingSettings();
            Kernel = new Kernel();

            // Kernel is a plain get-only property outside the Get/Set store, so its change is
            // raised by hand.
            RaisePropertyChanged(() => Kernel);
        }

        public EWImportSettings ImportSettings => EarthWorks.ImportSettings;

        /// <summary>
        /// Gets or sets the importing details
        /// </summary>
        public EW3DParameters EarthWorks
        {
            get { return Get<EW3DParameters>(); }
            // Replacing EarthWorks rebinds Output to the new object and carries the previous
            // output settings over.
            set
            {
                Set(value);
                var old_output_params = Output;
                Output = new OutputParams(value);
                Output.CopyFrom(old_output_params);
            }
        }

        /// <summary>
        /// Gets or sets user settings related to the various analyses performed within the kernel (eg Surfacing, P70)
        /// </summary>
        public Kernel Kernel {get; }


        public bool IsUpdating { get { return Get<bool>(); } set { Set(value); } }
        
        /// <summary>
        /// Gets the JOB file info for the road.
        /// </summary>
        public ProjectInfo ProjectInfo
        {
            get { return Get<ProjectInfo>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets the user Compatibility
        /// </summary>
        public CompatibilityOptions Compatibility { get { return Get<CompatibilityOptions>(); } set { Set(value); } }
            
        /// <summary>
        /// Gets the title block options
        /// </summary>
        public TitleBlockInfo TitleBlock { get { return Get<TitleBlockInfo>(); } set { Set(value); } }
        
        /// <summary>
        /// Gets the backup options
        /// </summary>
        public BackupSettings Backup { get { return Get<BackupSettings>(); } set { Set(value); } }


        public TracingSettings TracingSetting { get { return Get<TracingSettings>(); } set { Set(value); } }
        public DesignParams Design { get { return Get<DesignParams>(); } set { Set(value); } }

        /// <summary>
        /// Gets pr sets the general Road Design parameters
        /// </summary>
        public RoadGeneralParams General { get { return Get<RoadGeneralParams>(); } set { Set(value); } }
        
        /// <summary>
        /// Gets or sets the platform settings (only used on import)
        /// </summary>
        public PlatformSettings Platform { get { return Get<PlatformSettings>(); } set { Set(value); } }
        
        /// <summary>
        /// Gets or sets the layers that are to be imported for road design
        /// </summary>
        public InputLayers InputLayers { get { return Get<InputLayers>(); } set { Set(value); } }
        
        /// <summary>
        /// Gets or sets the outputs that are to be generated
        /// </summary>
        public OutputParams Output { get { return Get<OutputParams>(); } private set { Set(value); } }

        #region IMESSerializable Members

        /// <summary>
        /// Each version from 2 to 6 appended one section, in the order read in Deserialize.
        /// </summary>
        uint IMESSerializable.Version => 6;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // The write order must match the read order in Deserialize. New sections are appended
            // at the end.
            writer.Write(this.ProjectInfo);
            writer.Write(this.Backup);
            writer.Write(Design);
            writer.Write(General);
            writer.Write(Platform);
            writer.Write(InputLayers);
            writer.Write(Output);
            writer.Write(this.EarthWorks);
            writer.Write(this.TitleBlock);
            writer.Write(this.Compatibility);
            writer.Write(this.TracingSetting);
            writer.Write(this.ExportFormats);
            writer.Write(this.Kernel);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // These five are replaced by newly read objects. Everything after them is read into
            // the instances the constructor created.
            this.ProjectInfo = reader.ReadObject<ProjectInfo>();
            this.Backup = reader.ReadObject<BackupSettings>();
            Design = reader.ReadObject<DesignParams>();
            General = reader.ReadObject<RoadGeneralParams>();
            Platform = reader.ReadObject<PlatformSettings>();
            InputLayers = reader.ReadObject<InputLayers>();
            // Read in place so Output stays bound to the current EarthWorks. Assigning EarthWorks
            // here would rebuild Output through the setter.
            reader.ReadObject(Output);
            reader.ReadObject(this.EarthWorks);
            // Older files stop early, and unread sections keep constructor defaults. For example,
            // a version 3 file leaves TracingSetting, ExportFormats and Kernel at defaults.
            if (version < 2)
            {
                return;
            }
            reader.ReadObject(this.TitleBlock);
            if(version < 3)
            {
                return;
            }
            reader.ReadObject<CompatibilityOptions>(Compatibility);
            if(version < 4)
            {
                return;
            }
            reader.ReadObject<TracingSettings>(TracingSetting);
            if(version < 5)
            {
                return;
            }
           reader.ReadObject(ExportFormats);
            if(version < 6)
            {
                return;
            }
            // Kernel is get-only, so it can only be filled in place.
            reader.ReadObject(Kernel);
        }
        #endregion
    }

   
}
