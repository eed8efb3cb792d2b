/*
 * Builds and owns six module projects (earthworks, road, drainage, loop, sewer, pond) and the
 * tracing, imagery, parameter and survey-point data they share. The constructor wires the modules
 * in dependency order and adds two cross-module trackers, Platforms and RoadDrains, that watch
 * road-derived items inside the earthworks and drainage data. Changing File pushes the path to
 * every module. A project folder that differs from a previous one triggers copying of external
 * files. Serialization writes the modules in a fixed order behind a version prefix, and reading
 * follows the same order, skipping sections that older files lack.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using DALSARIO.DraNet.Data;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.GMaps;
using DALSARIO.Geometry;
using DALSARIO.LoopWin.Data;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis;
using DALSARIO.MiTS.Data.Parameters;
using DALSARIO.PondCAD.Data;
using DALSARIO.Road.Data;
using DALSARIO.SewNet.Data;

namespace DALSARIO.MiTS.Data
{
    public class Project : ObservableObject , ISurveyPointsProject , IProject
    {
        #region Constructors

        public Project()
        {
            // TracingData and GearthData come first because the earthworks project is built from
            // both; each is given this project.
            TracingData = new TracingData(this);

            GearthData = new GEarthImageData(this);

            EarthWorks = new EW3D.Data.Project(TracingData, GearthData);

            // Road is built over the earthworks survey points and boundaries, so it must follow
            // EarthWorks.
            Road = new Road.Data.Project(TracingData, EarthWorks.SurveyPoints, EarthWorks.Boundaries, false);

            Drainage = new DraNet.Data.Project(TracingData);

            LoopWin = new LoopWin.Data.Project(TracingData);

            SewNet = new SewNet.Data.Project(TracingData);

            Pond = new PondCAD.Data.Project();

            // The project's survey points are the earthworks database itself; any change to it
            // triggers a purge through SurveyPointDatabaseOnCollectionChanged.
            SurveyPoints = EarthWorks.SurveyPoints;
            RaisePropertyChanged(nameof(SurveyPoints));

            SurveyPoints.CollectionChanged += SurveyPointDatabaseOnCollectionChanged;


            // The cross-module trackers take the earthworks, road and drainage collections, so
            // they are created after those modules.
            Platforms = new Platforms(EarthWorks.Platforms, Road.Outputs.Platforms);

            RoadDrains = new RoadDrains(Drainage.Drains, Drainage.Nodes);

            PondPlatforms = new ObservableCollectionEx<PondPlatform>();
            
            // The combined parameters wrap each module's parameter set and are then handed to
            // TracingData, which was built before they existed.
            Parameters = new Parameters.Parameters(Road.Parameters, EarthWorks.Parameters, Drainage.Parameters, LoopWin.Parameters, SewNet.Parameters, Pond.Parameters);
            
            TracingData.Parameters = Parameters;

            Road.RoadStrings.Clear();
            
            IsResultUpdating = false;

            // Every module starts visible; files from version 8 on can replace these entries.
            ModulesVisibility = new HashSet<ModuleVisibility>();
            UpdateModuleVisibility();

            ProjectVersion = string.Empty;
        }

        #endregion

        #region Properties

        public SurveyPointDatabase SurveyPoints { get; }

        public SurveyPointCollection ActiveSurveyPointGroup => SurveyPoints.ActiveGroup;
        
        #endregion

        #region Event Handler

        /// <summary>
        /// Pushes the project file path to all six modules; runs whenever File changes and after
        /// every deserialize.
        /// </summary>
        private void UpdateModuleFileName()
        {
            Road.File = File;
            EarthWorks.File = File;
            Drainage.File = File;
            SewNet.File = File;
            LoopWin.File = File;
            Pond.File = File;
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(File))
            {
                UpdateModuleFileName();
            }
        }

        public void SaveTracingFileInformation()
        {
            TracingData.SaveLayerInformation();
            Road.SaveVerticalTracingFileInformation();
        }

        public void BackupAction(string backupDir)
        {
            Parameters.TitleBlock.CopyToNewDir(backupDir);
        }

        /// <summary>
        /// When the project folder differs from prevDir, copies the title block and each survey
        /// group's GPS reference image from prevDir into the current folder. A failed copy, such as
        /// a missing source or an existing target, is ignored so the other groups still run.
        /// Tracing and vertical tracing files are checked whatever the folder.
        /// </summary>
        public void EnsureExternalFilesPresent(string prevDir)
        {
            var currDir = this.ProjectFolder();
            if (!Equals(currDir, prevDir))
            {
                Parameters.TitleBlock.CopyToNewDir(currDir);

                foreach (var pair in SurveyPoints)
                {
                    try
                    {
                        if (pair.Value.GpsRef != null)
                        {
                            var sourceImageName = Path.Combine(prevDir, pair.Value.GpsRef.ImageName);
                            var targetImageName = Path.Combine(currDir, pair.Value.GpsRef.ImageName);
                            System.IO.File.Copy(sourceImageName, targetImageName);
                        }
                    }
                    // ReSharper disable once EmptyGeneralCatchClause
                    catch { }
                }
            }

            TracingData.EnsureFilePresent();
            Road.EnsureVerticalTracingDataFilePresent();
        }

        /// <summary>
        /// After opening, title block paths are rebased onto the current project folder and the
        /// tracing file is checked; unlike EnsureExternalFilesPresent, nothing is copied.
        /// </summary>
        public void AfterOpenCorrection()
        {
            Parameters.TitleBlock.FilePathCorrection(this.ProjectFolder());

            TracingData.EnsureFilePresent();
        }
        #endregion

        #region Module Visible Functions

        /// <summary>
        /// Adds one visible entry per module; the set's equality decides which entry
        /// DeserializeModuleVisibility later replaces.
        /// </summary>
        private void UpdateModuleVisibility()
        {
            ModulesVisibility.Add(new ModuleVisibility(Module.DraNet, true ));
            ModulesVisibility.Add(new ModuleVisibility(Module.EW, true ));
            ModulesVisibility.Add(new ModuleVisibility(Module.LoopWin, true ));
            ModulesVisibility.Add(new ModuleVisibility(Module.PondCAD, true ));
            ModulesVisibility.Add(new ModuleVisibility(Module.Road, true ));
            ModulesVisibility.Add(new ModuleVisibility(Module.SewNet, true ));

        }


        public HashSet<ModuleVisibility> ModulesVisibility { get; }
        #endregion

        #region Module set

        public EW3D.Data.Project EarthWorks { get; }
        public Road.Data.Project Road { get; }
        public DraNet.Data.Project Drainage { get; }

        public LoopWin.Data.Project LoopWin { get; }

        public SewNet.Data.Project SewNet { get; }

        public PondCAD.Data.Project Pond { get; }



        private IEnumerable<IProject> ProjectModules
        {
            get
            {
                yield return EarthWorks;
                yield return Road;
                yield return Drainage;
                yield return LoopWin;
                yield return SewNet;
                yield return Pond;
            }
        }

        /// <summary>
        /// The modules' boxes in the order of ProjectModules; IProject itself has no box.
        /// </summary>
        private IEnumerable<RectangleD> ModuleBoundingBoxes => new[]
            { EarthWorks.BoundingBox, Road.BoundingBox, Drainage.BoundingBox, LoopWin.BoundingBox, SewNet.BoundingBox, Pond.BoundingBox };

        #endregion

        #region General MiTS

        
        public Platforms Platforms { get; private set; }

        public RoadDrains RoadDrains { get; private set; }


        /// <summary>
        /// Forwards to the combined parameters, so it follows whatever Parameters holds.
        /// </summary>
        public TracingSettings TracingSettings => Parameters.TracingSetting;
    
        public ObservableCollectionEx<PondPlatform> PondPlatforms { get; private set; }

        public ClashResult ClashResult
        {
            get { return Get<ClashResult>(); }
            set { Set(value); }
        }


        public bool IsResultUpdating
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        #endregion

        #region IProject

        IMasterParameter IProject.Parameters => Parameters;
        public Parameters.Parameters Parameters { get; }

        /// <summary>
        /// Any change to the survey point collection purges EarthWorks.SurveyPoints, which is this
        /// same database.
        /// </summary>
        private void SurveyPointDatabaseOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            EarthWorks.SurveyPoints.Purge();
        }
        public GEarthImageData GearthData { get; }
        public TracingData TracingData { get; }

        public string File
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Writes a count followed by each entry; DeserializeModuleVisibility reads this layout
        /// back.
        /// </summary>
        private void SerializeModuleVisibility(IMESSerializer writer)
        {
            writer.Write(ModulesVisibility.Count);
            foreach (ModuleVisibility module in ModulesVisibility)
                writer.Write(module);
        }

        /// <summary>
        /// HashSet.Add keeps an existing equal element, so the default entry is removed first to
        /// let the saved visibility replace it; entries with no default are simply added.
        /// </summary>
        private void DeserializeModuleVisibility(IMESDeserializer reader)
        {
            var modulesCount = reader.ReadInt32();

            for (var i = 0; i < modulesCount; i++)
            {
                var module = reader.ReadObject<ModuleVisibility>();
                if (ModulesVisibility.Contains(module))
                    ModulesVisibility.Remove(module);

                ModulesVisibility.Add(module);
            }

        }

        #endregion

        #region Serialization

        /// <summary>
        /// Version 9 adds a leading application version string to the version 8 layout.
        /// </summary>
        uint IMESSerializable.Version => 9;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            SerializeVer9(writer);
        }

        private void SerializeVer9(IMESSerializer writer)
        {
            // A fixed version string is written first; DeserializeVer9 reads it into
            // ProjectVersion.
            writer.Write("2.12.16.0");
            SerializeVer8(writer);
        }

        /// <summary>
        /// The order of these writes must match the reads in DeserializeVerLessthanEqual8.
        /// </summary>
        private void SerializeVer8(IMESSerializer writer)
        {
            writer.Write(EarthWorks);
            writer.Write(Road);
            writer.Write(Drainage);
            writer.Write(Platforms);
            writer.Write(Parameters);
            writer.Write(TracingData);
            writer.Write(RoadDrains);
            writer.Write(LoopWin);
            writer.Write(SewNet);
            writer.Write(Pond);
            SerializeModuleVisibility(writer);
        }

        /// <summary>
        /// Reads sections in write order and skips those older files lack: Drainage from version 2,
        /// RoadDrains from 3, LoopWin from 4, SewNet from 5, Pond from 7 and module visibility from
        /// 8. A version 4 file, for example, yields EarthWorks through LoopWin and leaves SewNet
        /// and Pond as constructed.
        /// </summary>
        private void DeserializeVerLessthanEqual8(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(EarthWorks);
            reader.ReadObject(Road);
            if (version > 1)
                reader.ReadObject(Drainage);

            // The old tracker is detached, and a new one is built over the earthworks and road
            // platform collections as they stand after reading; only then is its saved flag read.
            Platforms?.Dispose();
            Platforms = new Platforms(EarthWorks.Platforms, Road.Outputs.Platforms);
            reader.ReadObject(Platforms);

            reader.ReadObject(Parameters);
            reader.ReadObject(TracingData);

            // RoadDrains is rebuilt over the drainage collections even for version 1 and 2 files,
            // which have no saved RoadDrains to read.
            RoadDrains = new RoadDrains(Drainage.Drains, Drainage.Nodes);

            if (version > 2)
                reader.ReadObject(RoadDrains);

            if (version > 3)
                reader.ReadObject(LoopWin);

            if (version > 4)
                reader.ReadObject(SewNet);

            if (version > 6)
                reader.ReadObject(Pond);

            if (version > 7)
                DeserializeModuleVisibility(reader);

        }

        public string ProjectVersion
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Union of the module boxes, skipping those whose IsZero is set. The extremes start at
        /// MaxValue and MinValue so the first counted box sets all four edges; if every box is
        /// zero, the rectangle is built from those seeds. Boxes with left, bottom, right and top of
        /// 0, 0, 10, 5 and 5, -2, 15, 8 give xMin 0, yMin -2, xMax 15 and yMax 8, so the result is
        /// RectangleD(0, -2, 15, 10).
        /// </summary>
        public RectangleD BoundingBox
        {
            get
            {
                var xMin = double.MaxValue;
                var yMin = double.MaxValue;
                var xMax = double.MinValue;
                var yMax = double.MinValue;


                foreach (var box in ModuleBoundingBoxes)
                {
                    if (box.IsZero) continue;

                    xMin = Math.Min(xMin, box.Left);
                    yMin = Math.Min(yMin, box.Bottom);
                    xMax = Math.Max(xMax, box.Right);
                    yMax = Math.Max(yMax, box.Top);
                }


                return new RectangleD(xMin, yMin, xMax - xMin, yMax - yMin);
            }
        }

        /// <summary>
        /// Version 9 data is the version 8 layout behind the version string, so after reading the
        /// string every section is read as version 8.
        /// </summary>
        private void DeserializeVer9(IMESDeserializer reader)
        {
            ProjectVersion = reader.ReadString();

            DeserializeVerLessthanEqual8(reader, 8);
        }

        /// <summary>
        /// Versions above 9 are read as version 9. The finally block pushes File to the modules
        /// even when reading throws.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                if (version <= 8)
                    DeserializeVerLessthanEqual8(reader, version);
                else
                    DeserializeVer9(reader);
            }
            finally
            {
                UpdateModuleFileName();
            }
        }

        #endregion
    }
}
