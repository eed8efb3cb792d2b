/*
 * Holds a road design project, made up of survey points, boundaries, tracing data, design
 * parameters, road strings and output settings, and writes or restores them in a fixed field order
 * chosen by version. Road strings are tracked through collection and property change events. Each
 * added road gets hooked up, linked to the shared design parameters unless a project is being
 * opened, named for tracing from the project File and its Mark, and made the current road.
 * Junctions mirrors the start and end junctions of all roads. Loading rebuilds the roads with
 * IsOpeningProject set, relinks junction roads by Mark and then corrects older files.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Plotter;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.RenviTra.Engine;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Parameters.Road;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Junctions;
using DALSARIO.Road.Data.Parameters;
using DALSARIOMath = System.Math;
using Path = System.IO.Path;
using RoadString = DALSARIO.Road.Data.Entities.RoadString;

namespace DALSARIO.Road.Data
{
    public class Project : ObservableObject, ISurveyPointsProject, IProject, IFile, IMESSerializable
    {
        /// <summary>
        /// Mutable store behind the read-only Junctions view; only OnMyPropertyChanged adds or
        /// removes entries, so the two stay one list.
        /// </summary>
        private readonly ObservableCollection<JunctionT> _junctions;

        public Project() : this(true)
        { }

        /// <summary>
        /// Passes a null tracing object to the main constructor and only then creates TracingData,
        /// because TracingData needs the finished project passed to it.
        /// </summary>
        public Project(bool isModule) : this(null, new SurveyPointDatabase(), new BoundaryCollection(), isModule)
        {
            TracingData = new TracingData(this);
        }

        public bool IsModule { get; }

        /// <summary>
        /// Parameters must be assigned before RoadStrings is filled, since EnsureDefaultRoad and
        /// OnRoadsChanged both read Parameters.Design.
        /// </summary>
        public Project(TracingData tracing, SurveyPointDatabase spDatabase, BoundaryCollection bbCollection, bool isModule)
        {
            IsModule = isModule;

            TracingData = tracing;
            Parameters = new RoadParameters();
            RaisePropertyChanged(nameof(Parameters));

            _junctions = new ObservableCollection<JunctionT>();
            Junctions = new ReadOnlyObservableCollection<JunctionT>(_junctions);
            RaisePropertyChanged(nameof(Junctions));


            // The handler is attached before EnsureDefaultRoad so the default road goes through
            // OnRoadsChanged and becomes CurrentRoad.
            RoadStrings = new ObservableCollection<RoadString>();
            RoadStrings.CollectionChanged += OnRoadsChanged;

            EnsureDefaultRoad();

            RaisePropertyChanged(nameof(RoadStrings));

            SurveyPoints = spDatabase;
            RaisePropertyChanged(nameof(SurveyPoints));

            Boundaries = bbCollection;
            RaisePropertyChanged(nameof(Boundaries));

            Outputs = new Outputs();
            RaisePropertyChanged(nameof(Outputs));

            EndAreaData = new EndAreaData();
            RaisePropertyChanged(nameof(EndAreaData));

            DisplaySettings = new DisplaySettings();
            RaisePropertyChanged(nameof(DisplaySettings));

            PlotterSettings = new CutSectPlotterSettings();
            RaisePropertyChanged(nameof(PlotterSettings));
        }

        /// <summary>
        /// Saves layer information for the project-wide tracing data first, then for every road's
        /// vertical tracing data.
        /// </summary>
        public void SaveTracingFileInformation()
        {
            TracingData.SaveLayerInformation();
            SaveVerticalTracingFileInformation();
        }

        public void SaveVerticalTracingFileInformation()
        {
            foreach (var rs in RoadStrings)
                rs.VerticalTracingData.SaveLayerInformation();
        }

        public void EnsureVerticalTracingDataFilePresent()
        {
            foreach (var rs in RoadStrings)
                rs.VerticalTracingData.EnsureFilePresent();
        }

        /// <summary>
        /// Rebases the title block's file paths onto the folder the project was opened from, then
        /// makes sure the tracing file exists there.
        /// </summary>
        public void AfterOpenCorrection()
        {
            Parameters.TitleBlock.FilePathCorrection(this.ProjectFolder());
            TracingData.EnsureFilePresent();
        }

        public void BackupAction(string backupDir)
        {
            Parameters.TitleBlock.CopyToNewDir(backupDir);
        }

        /// <summary>
        /// When the project folder differs from prevDir, moves the title block files and the survey
        /// image to the new folder; the tracing files are checked in either case.
        /// </summary>
        public void EnsureExternalFilesPresent(string prevDir)
        {
            var dir = this.ProjectFolder();
            if (dir != prevDir)
            {
                //Reset parameter file save directory
                Parameters.TitleBlock.CopyToNewDir(dir);

                //Copy image file
                try
                {
                    var prevImPath = Path.Combine(prevDir, ActiveSurveyPointGroup.GpsRef.ImageName);
                    var imPath = Path.Combine(dir, ActiveSurveyPointGroup.GpsRef.ImageName);
                    // File.Copy does not overwrite, so an image already present at the destination
                    // makes it throw. That, a missing source image or a null active group all end
                    // in the empty catch, and the move continues.
                    System.IO.File.Copy(prevImPath, imPath);
                }
                catch
                {
                }
            }

            TracingData.EnsureFilePresent();
            EnsureVerticalTracingDataFilePresent();
        }

        /// <summary>
        /// Does nothing if any road exists, so a project always holds at least one road after
        /// construction and before loading.
        /// </summary>
        public void EnsureDefaultRoad()
        {
            if (RoadStrings.Any())
                return;

            var road = new RoadString
            {
                GeneralizedWidth = Parameters.Design.RoadWidth.DefaultRoadWidth,
            };

            // The default shoulder slope is divided by 100 before use; a default of 4 becomes a
            // crossfall of 0.04.
            road.SuperelevationProperties.ShoulderCrossfall = Parameters.Design.RoadWidth.DefaultShoulderSlope / 100;
            road.CrossSectPlotterSettings.ShowAreaLegend = Parameters.Output.CutSectionViewports.ShowAreaLegend;
            road.CrossSectPlotterSettings.ScaleSize = Parameters.Output.CutSectionViewports.Scale.ScaleSize;

            road.Mark = "road1";
            RoadStrings.Add(road);
        }

        /// <summary>
        /// Reacts to two notifications: a change to the set of road junctions, and a new project
        /// File path.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(AllJunctions))
            {
                // Takes a snapshot so the lazy query is not rerun against RoadStrings for every
                // Contains check below.
                var relevant = AllJunctions.ToList();

                // The Contains check keeps a junction shared by two roads, for example as one
                // road's end and another's start, from being added twice.
                foreach (var j in relevant.Where(j => !this.Junctions.Contains(j)))
                {
                    _junctions.Add(j);
                }

                // ToList copies the stale entries first, because removing from _junctions while
                // enumerating the Junctions view over it would throw.
                foreach (var j in this.Junctions.Where(j => !relevant.Contains(j)).ToList())
                {
                    _junctions.Remove(j);
                }
            }

            // Every road's tracing file name is built from the project File, so all of them are
            // recomputed when it changes.
            if(args.PropertyName == nameof(File))
            {
                foreach (var roadString in RoadStrings)
                {
                    UpdateTracingFileName(roadString);
                }
            }
        }

        /// <summary>
        /// Keeps road event handlers, design wiring and CurrentRoad consistent with the
        /// collection's content.
        /// </summary>
        void OnRoadsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Clear raises Reset with no OldItems, so CurrentRoad is dropped directly and no
            // handlers are detached here.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                CurrentRoad = null;
                return;
            }

            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                // While opening, DeserializeRoadStrings sets the design links itself between Halt
                // and Resume, so they are skipped here.
                if (!IsOpeningProject)
                {
                    foreach (var r in e.NewItems.Cast<RoadString>())
                    {
                        r.HorizontalAlignment.Design = Parameters.Design;
                        r.HorizontalAlignment.DefaultCrossfallProvider = Parameters.Design.RoadWidth;
                        r.VerticalAlignment.Design = Parameters.Design;
                    }
                }

                // Add handler.
                foreach (var newRoad in e.NewItems.Cast<RoadString>())
                {
                    newRoad.PropertyChanged += OnRoadPropertyChanged;
                    UpdateTracingFileName(newRoad);
                }

                // With several items in one event, the first becomes current.
                // DeserializeRoadStrings adds roads one by one, so after a load the last road is
                // current.
                CurrentRoad = e.NewItems.Cast<RoadString>().First();
            }
            else if (e.OldItems != null)
            {
                // Remove handler.
                foreach (RoadString oldRoad in e.OldItems.Cast<RoadString>())
                {
                    oldRoad.PropertyChanged -= OnRoadPropertyChanged;
                }

                // If the current road was removed, falls back to the first remaining road, or null
                // if none are left.
                if (e.OldItems.Contains(CurrentRoad))
                    CurrentRoad = RoadStrings.FirstOrDefault();
            }
        }

        /// <summary>
        /// Places a road's tracing file next to the project file, named after the project file and
        /// the road Mark. Path errors are swallowed and leave the earlier values in place.
        /// </summary>
        private void UpdateTracingFileName(RoadString rs)
        {
            try
            {
                var parentDir = Path.GetDirectoryName(File);
                rs.TracingFile.Directory = parentDir;
                rs.TracingFile.OriginalFileName = Path.GetFileNameWithoutExtension(File);
                rs.TracingFile.RoadName = rs.Mark;
            }
            catch
            { }
            
        }

        void OnRoadPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Handle individual property changes.
            switch (e.PropertyName)
            {
                case nameof(RoadString.Mark):
                    UpdateTracingFileName((RoadString)sender);
                    break;
            }
        }

        /// <summary>
        /// Merges the road extent with the active survey point group extent. With no active group
        /// or an empty one, the road extent is returned alone.
        /// </summary>
        public RectangleD BoundingBox
        {
            get
            {
                RectangleD r = RoadStringBoundingBox;

                if (ActiveSurveyPointGroup is null || ActiveSurveyPointGroup.Count == 0)
                    return r;

                RectangleD r2 = ActiveSurveyPointGroup.BoundaryBox;

                // An empty road box is replaced by MaxValue or MinValue so only the survey box
                // decides. For example, an empty road box and a survey box from 10 to 50 give minx
                // 10 and maxx 50.
                double minx = DALSARIOMath.Min(r.IsZero ? double.MaxValue : r.Left, r2.Left);
                double maxx = DALSARIOMath.Max(r.IsZero ? double.MinValue : r.Right, r2.Right);
                double miny = DALSARIOMath.Min(r.IsZero ? double.MaxValue : r.Bottom, r2.Bottom);
                double maxy = DALSARIOMath.Max(r.IsZero ? double.MinValue : r.Top, r2.Top);

                r = new RectangleD(minx, miny, maxx - minx, maxy - miny);

                return r;
            }
        }

        /// <summary>
        /// Scans every horizontal point of every road for the extreme X and Y values.
        /// </summary>
        RectangleD RoadStringBoundingBox
        {
            get
            {
                double minX = double.MaxValue;
                double minY = double.MaxValue;
                double maxX = double.MinValue;
                double maxY = double.MinValue;

                foreach (RoadString rs in RoadStrings)
                {
                    foreach (HorizontalPoint pt in rs.HorizontalAlignment.Points)
                    {
                        minX = DALSARIOMath.Min(minX, pt.X);
                        minY = DALSARIOMath.Min(minY, pt.Y);
                        maxX = DALSARIOMath.Max(maxX, pt.X);
                        maxY = DALSARIOMath.Max(maxY, pt.Y);
                    }
                }

                // The box is scaled by 1000 from the alignment point units. With no points at all,
                // an empty box is returned, which BoundingBox checks through IsZero.
                if (minX > maxX || minY > maxY)
                    return new RectangleD(0, 0, 0, 0);

                // Points (1,2) and (3,5) give a rectangle at (1000,2000) with width 2000 and
                // height 3000.
                return new RectangleD(minX * 1000, minY * 1000, (maxX - minX) * 1000, (maxY - minY) * 1000);
            }
        }

        public SurveyPointDatabase SurveyPoints { get; }

        public SurveyPointCollection ActiveSurveyPointGroup => SurveyPoints.ActiveGroup;

        public BoundaryCollection Boundaries { get; }

        public TracingSettings TracingSettings
        {
            get { return Parameters.TracingSetting; }
        }

        public ObservableCollection<RoadString> RoadStrings { get; }
        public ReadOnlyObservableCollection<JunctionT> Junctions { get; }

        /// <summary>
        /// The attributes describe AllJunctions as depending on each road's JunctionStart and
        /// JunctionEnd, which is the change that OnMyPropertyChanged resyncs Junctions from.
        /// </summary>
        [Delegator("RoadStrings", "**items**", "JunctionStart")]
        [Delegator("RoadStrings", "**items**", "JunctionEnd")]
        IEnumerable<JunctionT> AllJunctions
        {
            get
            {
                // Roads without a start or end junction contribute nothing; a junction referenced
                // by two roads appears twice here.
                return RoadStrings.SelectMany(rs => new[] { rs.JunctionStart, rs.JunctionEnd }).Where(j => j != null);
            }
        }

        IMasterParameter IProject.Parameters => this.Parameters;

        public string ProjectVersion { get => Get<string>(); set => Set(value); }

        public RoadParameters Parameters { get; private set; }

        public EndAreaData EndAreaData { get; }
        public DisplaySettings DisplaySettings { get; }
        public CutSectPlotterSettings PlotterSettings { get; }

        public Outputs Outputs { get; }

        public string File
        {
            get => Get<string>();
            set => Set(value);
        }

        public TracingData TracingData { get; }

        public RoadString CurrentRoad
        {
            get => Get<RoadString>();
            set => Set(value);
        }

        /// <summary>
        /// Current format version. It selects the field order Serialize writes and the newest
        /// branch in Deserialize.
        /// </summary>
        uint IMESSerializable.Version
        {
            get { return 7; }
        }

        /// <summary>
        /// Writes in the exact order the version 7 branch of Deserialize reads. Survey points and
        /// boundaries are written only for a module project.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            if (IsModule)
            {
                writer.Write(SurveyPoints);
                writer.Write(Boundaries);
            }

            writer.Write(TracingData);

            writer.Write(Parameters);
            writer.Write(RoadStrings);
            writer.Write(Outputs);

            writer.Write(EndAreaData);

            writer.Write(PlotterSettings);

            writer.Write(DisplaySettings);
        }

        /// <summary>
        /// True only while DeserializeRoadStrings runs; OnRoadsChanged checks it to leave design
        /// wiring to the loader.
        /// </summary>
        public bool IsOpeningProject { get; set; } = false;

        /// <summary>
        /// Replaces a junction's major and minor road references with the instances in RoadStrings
        /// that carry the same Mark. If no road matches, the reference is left unchanged.
        /// </summary>
        void JunctionRoadAttachment(JunctionT junction)
        {
            if (junction != null)
            {
                if (junction.MajorRoad != null)
                {
                    // SingleOrDefault throws if two roads share the Mark, so marks have to be
                    // unique for loading to succeed.
                    var roadString = RoadStrings.SingleOrDefault(rss => rss.Mark == junction.MajorRoad.Mark);
                    if (roadString != null)
                    {
                        junction.MajorRoad = roadString;
                    }
                }

                if (junction.MinorRoad != null)
                {
                    var roadString = RoadStrings.SingleOrDefault(rss => rss.Mark == junction.MinorRoad.Mark);
                    if (roadString != null)
                    {
                        junction.MinorRoad = roadString;
                    }
                }
            }
        }

        /// <summary>
        /// Reads formats 1 to 4, where survey data is always present in the stream and later
        /// sections were added one version at a time.
        /// </summary>
        void DeserializeVerLessThan4(IMESDeserializer reader, uint version)
        {
            // Survey points are always read to keep the stream position, but they are stored only
            // for a module project.
            var sp = new SurveyPointCollection();
            reader.ReadObject(sp);

            if (IsModule)
            {
                // The loaded points become a named group, and the first group in the database is
                // made active.
                SurveyPoints.Add("Survey Points", sp);
                SurveyPoints.ActivateGroup(SurveyPoints.First().Key);
                reader.ReadObject(Boundaries);
            }
            else
            {
                // A non-module project reads the boundaries into a throwaway collection, only to
                // move past them.
                var boundaries = new BoundaryCollection();
                reader.ReadObject(boundaries);
            }

            reader.ReadObject(TracingData);

            reader.ReadObject(Parameters);
            DeserializeRoadStrings(reader);

            reader.ReadObject(Outputs);

            // Each early return marks where that version's data ends: version 1 stops after
            // Outputs, version 2 after EndAreaData and version 3 after the contour and string line
            // settings.
            if (version == 1)
                return;

            reader.ReadObject(EndAreaData);

            if (version == 2)
                return;

            reader.ReadObject(DisplaySettings.Contour);
            reader.ReadObject(DisplaySettings.StringLine);

            if (version == 3)
                return;

            reader.ReadObject(PlotterSettings);
        }

        /// <summary>
        /// Version 5 differs from version 7 in reading the contour and string line settings
        /// separately and before PlotterSettings, rather than DisplaySettings whole after it.
        /// </summary>
        void DeserializeVerLessThan5(IMESDeserializer reader, uint version)
        {
            if (version <= 4)
            {
                DeserializeVerLessThan4(reader, version);
                return;
            }

            if (IsModule)
            {
                reader.ReadObject(SurveyPoints);
                reader.ReadObject(Boundaries);
            }

            reader.ReadObject(TracingData);

            reader.ReadObject(Parameters);
            DeserializeRoadStrings(reader);

            reader.ReadObject(Outputs);
            
            reader.ReadObject(EndAreaData);                 

            reader.ReadObject(DisplaySettings.Contour);
            reader.ReadObject(DisplaySettings.StringLine);

            reader.ReadObject(PlotterSettings);
        }

        /// <summary>
        /// Dispatches on version, with 5 or lower going to the older readers and anything higher
        /// read in the current order.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                if (version <= 5)
                {
                    DeserializeVerLessThan5(reader, version);
                    return;
                }

                if (IsModule)
                {
                    reader.ReadObject(SurveyPoints);
                    reader.ReadObject(Boundaries);
                }

                reader.ReadObject(TracingData);

                reader.ReadObject(Parameters);
                DeserializeRoadStrings(reader);

                reader.ReadObject(Outputs);
                reader.ReadObject(EndAreaData);
                reader.ReadObject(PlotterSettings);
                reader.ReadObject(DisplaySettings);

            }
            finally
            {
                // Runs in finally, so the correction is applied even if reading throws partway
                // through.
                DataCorrection(version);
            }
        }

        /// <summary>
        /// For files from version 6 or lower, picks the superelevation table from the location type
        /// of the first road's first curve: Rural gives TenPercent and anything else gives
        /// SixPercent. Without a curve, nothing changes.
        /// </summary>
        private void DataCorrection(uint version)
        {
            if (version <= 6)
            {
                //v2022 standards introduced Rural and Urban radii
                var curve = RoadStrings.FirstOrDefault()?.HorizontalAlignment.Curves.FirstOrDefault();
                if (curve is not null)
                {
                    Parameters.Design.Superelevation.SuperETable = curve.CurveStandardValues.LocationType
                        == TypeOfLocation.Rural
                            ? SuperETableStandards.TenPercent
                            : SuperETableStandards.SixPercent;
                }
            }
        }

        /// <summary>
        /// Replaces all roads with fresh copies of the stored ones, linked to this project's design
        /// parameters.
        /// </summary>
        void DeserializeRoadStrings(IMESDeserializer reader)
        {
            IsOpeningProject = true;
            // Raises Reset, which clears CurrentRoad before the loaded roads are added.
            RoadStrings.Clear();
            var strings = new List<RoadString>();
            reader.ReadListIntoCollection(strings, null);
            foreach (var s in strings)
            {
                var road = new RoadString();
                road.CopyFrom(s);
                // Both alignments are halted while their design links are set and resumed
                // afterwards, so the links are in place before the alignments resume.
                road.HorizontalAlignment.Halt();
                road.HorizontalAlignment.Design = Parameters.Design;
                road.HorizontalAlignment.DefaultCrossfallProvider = Parameters.Design.RoadWidth;
                
                road.VerticalAlignment.Halt();
                road.VerticalAlignment.Design = Parameters.Design;
                road.VerticalAlignment.Resume();
                road.HorizontalAlignment.Resume();
                // Adding goes through OnRoadsChanged, which hooks the Mark handler, sets the
                // tracing file name and makes this road current.
                RoadStrings.Add(road);
            }

            // Relinking happens only after all roads are added, so a junction can point to a road
            // stored later in the list.
            foreach (var rs in RoadStrings)
            {
                JunctionRoadAttachment(rs.JunctionStart);
                JunctionRoadAttachment(rs.JunctionEnd);
            }

            IsOpeningProject = false;
        }
    }
}
