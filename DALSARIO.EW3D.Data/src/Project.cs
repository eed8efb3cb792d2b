/*
 * Holds a project's data (survey points, platforms, boundaries, results, grid, surfaces, tracing
 * and image data, soils and display settings) and writes and reads it in a fixed order through
 * IMESSerializable. The constructor wires two events: any survey point collection change purges
 * the database, and a Slopes change on Results clears dependent results while the comparison
 * surface is "Platform". Deserialize dispatches on the stored version (16 is written) to one of
 * three readers, fills in default survey point colours, and runs DataCorrection even when reading
 * throws. After opening or moving a project, AfterOpenCorrection and EnsureExternalFilesPresent
 * bring external files in line with the project folder.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;

using System.Windows.Media;

using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Result.Volume;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

using DALSARIO.EW3D.Data.Plotter;
using DALSARIO.EW3D.Data.GMaps;

using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.EW3D.Data
{
    public partial class Project : ObservableObject, IEW3DProject, ISurveyPointsProject
    {
        public IntermediatePlatformCollection IntermediatePlatforms { get; } = new IntermediatePlatformCollection();

        public EffectivePlatformCollection EffectivePlatforms { get; } = new EffectivePlatformCollection();

        public Project(TracingData tracing, GEarthImageData gearthData) : this()
        {
            TracingData = tracing;
            GearthImage = gearthData;
        }

        /// <summary>
        /// SurveyPoints is created before Surfaces because the surface provider is built over it;
        /// TracingData and GearthImage receive this project.
        /// </summary>
        public Project()
        {
            Parameters = new EW3DParameters();
            SurveyPoints = new SurveyPointDatabase();
            // Every change to the survey point database calls Purge through this handler.
            SurveyPoints.CollectionChanged += SurveyPointDatabaseOnCollectionChanged;
            Platforms = new PlatformCollection();
            Boundaries = new BoundaryCollection();
            TracingData = new TracingData(this);

            GearthImage = new GEarthImageData(this);

            Surfaces = new AnalysisSurfaceProvider(SurveyPoints);
            RaisePropertyChanged(nameof(Surfaces));

            Results = new ProjectResult();
            // Lets a new Slopes result discard the results that OnResultsChanged clears.
            Results.PropertyChanged += OnResultsChanged;

            EndAreaData = new EndAreaData();

            PlotterSettings = new CutSectPlotterSettings();
            RaisePropertyChanged(nameof(PlotterSettings));

            CutLinesHolder = new CutLinesHolder();
            SoilInfo = new Soils();
            RaisePropertyChanged(nameof(SoilInfo));

            DisplaySettings = new DisplaySettings();
            RaisePropertyChanged(nameof(DisplaySettings));
        }


        /// <summary>
        /// Intended to run after a project is opened: rebases title block file paths onto the
        /// project folder, then lets the tracing data check that its file exists.
        /// </summary>
        public void AfterOpenCorrection()
        {
            Parameters.TitleBlock.FilePathCorrection(this.ProjectFolder());
            TracingData.EnsureFilePresent();
        }

        /// <summary>
        /// Only the title block files are copied into the backup directory here.
        /// </summary>
        public void BackupAction(string backupDir)
        {
            Parameters.TitleBlock.CopyToNewDir(backupDir);
        }

        /// <summary>
        /// string.Equals is ordinal and case-sensitive, so paths that differ only in letter case
        /// still count as a move and trigger the copies.
        /// </summary>
        public void EnsureExternalFilesPresent(string prevDir)
        {
            var projectDir = this.ProjectFolder();
            if (!string.Equals(projectDir, prevDir))
            {
                Parameters.TitleBlock.CopyToNewDir(projectDir);

                //bitmap file of base layer
                foreach (var surveyPoint in SurveyPoints)
                {
                    // File.Copy throws when the target already exists or the source is missing,
                    // and Path.Combine throws on a null ImageName; every such failure is swallowed
                    // so one bad image does not stop the remaining copies.
                    try
                    {
                        var prevPath = Path.Combine(prevDir, surveyPoint.Value.GpsRef.ImageName);
                        var newFile = Path.Combine(projectDir, surveyPoint.Value.GpsRef.ImageName);
                        System.IO.File.Copy(prevPath, newFile);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            // Runs whether or not the folder changed.
            TracingData.EnsureFilePresent();
        }

        public void SaveTracingFileInformation()
        {
            TracingData.SaveLayerInformation();
        }

        /// <summary>
        /// Takes the first extent available in priority order: the active survey point group, then
        /// non-empty platforms, then non-empty boundaries, else an empty rectangle.
        /// </summary>
        public DALSARIO.Geometry.RectangleD BoundingBox
        {
            get
            {
                if (SurveyPoints.ActiveGroup != null) return SurveyPoints.ActiveGroup.BoundaryBox;
                if (Platforms != null && Platforms.Count != 0) return Platforms.BoundingBox;
                if (Boundaries != null && Boundaries.Count != 0) return Boundaries.BoundingBox;
                return new DALSARIO.Geometry.RectangleD();
            }
        }


        #region Results
        /// <summary>
        /// Fires for every Results property change but acts only on Slopes. Resetting DtmCutFill,
        /// GridCutFill and CutSection can raise further notifications that re-enter this handler
        /// and fail the name check, so there is no recursion.
        /// </summary>
        private void OnResultsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Results.Slopes) &&
                Surfaces.ComparisonSurface == "Platform")
            {
                
                Results.DtmCutFill = default;
                Results.GridCutFill = default;
                Results.CutSection = default;

                foreach (var endAreaDefinition in EndAreaData.EndAreaDefinitions)
                {
                    var container = EndAreaData.GetContainerFor(endAreaDefinition);
                    // Each end area container's results are disposed before the reference is
                    // dropped; the null-conditional call skips containers with no results.
                    container.Results?.Dispose();
                    container.Results = null;
                }
            }
        }

        private void SurveyPointDatabaseOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            SurveyPoints.Purge();
        }
        #endregion Results

        public TracingSettings TracingSettings => Parameters.TracingSetting;

        public TracingData TracingData { get; }
        

        public GEarthImageData GearthImage { get; }

        public Soils SoilInfo { get; }

        public string File
        {
            get => Get<string>();
            set => Set(value);
        }

        public DisplaySettings DisplaySettings { get; }

        public ProjectResult Results { get; }

        public SurveyPointDatabase SurveyPoints { get; }

        public SurveyPointCollection ActiveSurveyPointGroup => SurveyPoints.ActiveGroup;

        public AnalysisSurfaceProvider Surfaces { get; }

        public PlatformCollection Platforms { get; }

        public BoundaryCollection Boundaries { get; }

        public CutLinesHolder CutLinesHolder { get; }

        public EW3DParameters Parameters { get; }

        public string ProjectVersion
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Explicit implementation: IProject callers get IMasterParameter while the public property
        /// keeps the concrete EW3DParameters type.
        /// </summary>
        IMasterParameter IProject.Parameters => Parameters;

        public CutSectPlotterSettings PlotterSettings { get; }

        public Volume.GridSystem Grid
        {
            get => Get<Volume.GridSystem>();
            set => Set(value);
        }

        /// <summary>
        /// The private setter keeps outside code from replacing it; deserialization passes the
        /// existing instance to ReadObject.
        /// </summary>
        public EndAreaData EndAreaData
        {
            get => Get<EndAreaData>();
            private set => Set(value);
        }


        #region Serialization

        /// <summary>
        /// Serialize writes the version-16 layout and DoDeserialize reads it in its version 15 and
        /// later branch, so any change to the write order needs a new number here and a matching
        /// branch there.
        /// </summary>
        uint IMESSerializable.Version { get => 16; }

        /// <summary>
        /// The order must match the version 15 and later branch of DoDeserialize member for member;
        /// IntermediatePlatforms is not written.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer
                .Write(Parameters)
                .Write(SurveyPoints)
                .Write(Platforms)
                .Write(Boundaries)
                .Write(Results)
                .Write(Grid)
                .Write(Surfaces)
                .Write(TracingData)
                .Write(EndAreaData)
                .Write(EffectivePlatforms)
                .Write(CutLinesHolder)
                .Write(GearthImage)
                .Write(SoilInfo)
                .Write(DisplaySettings);
        }

        /// <summary>
        /// DataCorrection sits in finally, so older-file fixes are applied even when reading fails,
        /// and the exception still propagates. Survey points still holding the default Color take
        /// the surveyor point layer colour from the parameters.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                DoDeserialize(reader, version);

                foreach (var surveyPoint in SurveyPoints.Values)
                {
                    var col = surveyPoint.Color;
                    if (col.Equals(default(Color)))
                    {
                        surveyPoint.Color = Parameters.Input.Layers.SurveyorPoint.Color;
                    }
                }
            }
            finally
            {
                DataCorrection(version);
            }
        }

        /// <summary>
        /// Upgrades data from older files. Up to version 12, each boundary takes the soil swell and
        /// shrink factors from the material parameters; up to version 15, each survey point entry
        /// takes the terrain meshing method. A version 12 file gets both fixes, a version 14 file
        /// only the meshing one, and version 16 gets neither.
        /// </summary>
        private void DataCorrection(uint version)
        {
            if (version <= 12)
            {
                foreach (Entities.Boundary boundary in Boundaries)
                {
                    boundary.SoilSwellFactor = Parameters.Material.SoilSwellFactor;
                    boundary.SoilShrinkFactor = Parameters.Material.SoilShrinkFactor;
                }
            }
            if (version <= 15)
            {
                foreach (var e in SurveyPoints)
                {
                    e.Value.MeshingMethod = Parameters.Terrain.MeshingMethod;
                }
            }
        }

        /// <summary>
        /// When the legacy flag is set, subtracts the legacy small slope from the berm length of
        /// every platform edge. It changes values in place, so it must run only once per load; only
        /// the version 10 and earlier reader calls it.
        /// </summary>
        private void CorrectionForBermLength()
        {
            if (Parameters.Slope._IncludeSlopeInBermLengthLegacy)
            {
                foreach (Entities.Platform platform in Platforms)
                {
                    foreach (PlatformEdge edge in platform.Edges)
                    {
                        edge.Slope.BermLength -= Parameters.Slope._SmallSlopeLegacy;
                    }
                }
            }
        }

        /// <summary>
        /// Reads files up to version 10 and returns the cut lines stored there. Versions 1 and 2
        /// use each member's own Deserialize in the old layout; from version 3, members are read
        /// with ReadObject, and each "version == n" return stops where that version's data ended,
        /// so a version 5 file stops after TracingData.
        /// </summary>
        private CutLineCollection DeserializeVerLessThan10(IMESDeserializer reader, uint version)
        {
            if (version <= 2)
            {
                Parameters.Deserialize(reader, version);
                this.SurveyPoints.Deserialize(reader, version);
                this.Platforms.Deserialize(reader, version);
                this.Boundaries.Deserialize(reader, version);

                var cutLines = new CutLineCollection();
                cutLines.Deserialize(reader, version);
                CorrectionForBermLength();
                return cutLines;
            }

            // Berm length correction runs as soon as Parameters and Platforms, the only data it
            // uses, have been read.
            reader.ReadObject(Parameters);
            reader.ReadObject(SurveyPoints);
            reader.ReadObject(Platforms);

            CorrectionForBermLength();

            reader.ReadObject(Boundaries);

            var cutLines2 = new CutLineCollection();
            reader.ReadObject(cutLines2);

            reader.ReadObject(Results);

            if (version == 3)
            {
                return cutLines2;
            }

            // A grid stored without area elements cannot back a grid cut/fill result, so an
            // available one is dropped; the same check repeats in the newer readers.
            Grid = reader.ReadObject<Volume.GridSystem>();
            if (Grid != null)
            {
                if (!Grid.AreaElements.Any() && Results.GridCutFill.IsAvailable)
                {
                    Results.GridCutFill = default;
                }
            }

            reader.ReadObject(Surfaces);
            if (version == 4)
            {
                return cutLines2;
            }

            reader.ReadObject(TracingData);
            if (version == 5)
            {
                return cutLines2;
            }

            reader.ReadObject(EndAreaData);
            if (version == 6)
            {
                return cutLines2;
            }

            // Only versions 7 and 8 get here, since version 6 has already returned; they hold a
            // second grid that is read and discarded to keep the stream aligned.
            if (version < 9)
            {
                reader.ReadObject<Volume.GridSystem>();
            }

            if (version == 7)
            {
                return cutLines2;
            }

            // These versions store only the contour and string line parts of the display settings,
            // not the whole object.
            reader.ReadObject(DisplaySettings.Contour);

            reader.ReadObject(DisplaySettings.StringLine);
            if (version == 9)
            {
                return cutLines2;
            }

            // Reached by versions 8 and 10; version 9 has already returned.
            reader.ReadObject(EffectivePlatforms);
            return cutLines2;
        }

        /// <summary>
        /// Handles versions 11 to 14 and passes 10 and below to the older reader. From 11, cut
        /// lines come as a whole CutLinesHolder; GearthImage is present from version 12 and
        /// SoilInfo from version 14, so versions 12 and 13 stop after the image data.
        /// </summary>
        private void DoDeserializeLessThan15(IMESDeserializer reader, uint version)
        {
            if (version <= 10)
            {
                var cutLines = DeserializeVerLessThan10(reader, version);
                // Older files hold a bare cut line collection, which is placed into the existing
                // holder.
                CutLinesHolder.CutLines = cutLines;
                return;
            }

            reader.ReadObject(Parameters);
            reader.ReadObject(SurveyPoints);
            reader.ReadObject(Platforms);
            reader.ReadObject(Boundaries);
            reader.ReadObject(Results);

            Grid = reader.ReadObject<Volume.GridSystem>();
            if (Grid != null)
            {
                if (!Grid.AreaElements.Any() && Results.GridCutFill.IsAvailable)
                {
                    Results.GridCutFill = default;
                }
            }

            reader.ReadObject(Surfaces);
            reader.ReadObject(TracingData);

            reader.ReadObject(EndAreaData);

            reader.ReadObject(DisplaySettings.Contour);
            reader.ReadObject(DisplaySettings.StringLine);

            reader.ReadObject(EffectivePlatforms);

            reader.ReadObject(CutLinesHolder);

            if (version <= 11)
            {
                return;
            }

            reader.ReadObject(GearthImage);

            if (version <= 13)
            {
                return;
            }


            reader.ReadObject(SoilInfo);
        }

        /// <summary>
        /// Versions 15 and later use the layout Serialize writes, with DisplaySettings read as a
        /// whole and last.
        /// </summary>
        private void DoDeserialize(IMESDeserializer reader, uint version)
        {
            if (version <= 14)
            {
                DoDeserializeLessThan15(reader, version);
                return;
            }

            reader.ReadObject(Parameters);
            reader.ReadObject(SurveyPoints);
            reader.ReadObject(Platforms);
            reader.ReadObject(Boundaries);
            reader.ReadObject(Results);

            Grid = reader.ReadObject<Volume.GridSystem>();
            if (Grid != null)
            {
                if (!Grid.AreaElements.Any() && Results.GridCutFill.IsAvailable)
                {
                    Results.GridCutFill = default;
                }
            }

            reader.ReadObject(Surfaces);
            reader.ReadObject(TracingData);

            reader.ReadObject(EndAreaData);

            reader.ReadObject(EffectivePlatforms);

            reader.ReadObject(CutLinesHolder);

                reader.ReadObject(GearthImage);


                reader.ReadObject(SoilInfo);

            reader.ReadObject(DisplaySettings);
        }

        #endregion Serialization
    }
}
