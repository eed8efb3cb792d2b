/*
 * Keeps the road project's saved files and working state in step with its parameters.
 * UpdateFromParams rebuilds the road standards and pushes design settings into every road string.
 * SaveProject writes the project file, a shared 3D platform file and a binary boundaries file,
 * then clears the dirty flag. The dirty flag is tracked through SetDirty/ResetDirty and the
 * IsDirtyChanged event. GenCutLines builds per-road-string cross-section cut lines into the shared
 * cutlineDict. GetZone snaps platforms and boundaries and splits self-crossing platforms into the
 * Zone that prepAnalysis wraps in a new ZoneCutFill.
 */
using DALSARIO.CGAPINet;
using DALSARIO.DataSharing;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWEngine.Controller;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.Framework.Interface;
using DALSARIO.Framework.Project;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Standards;
using DALSARIO.RenviTra.Engine.Standards.V2;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Parameters.Road;
using DALSARIO.Parameters.Road.Drain;
using DALSARIO.Parameters.Road.Kerb;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CutFillRatio = DALSARIO.EW3D.EWData.CutFillRatio;
using Direction = DALSARIO.EW3D.EWData.Direction;
using Platform = DALSARIO.EW3D.EWData.Platform;
using Point3D = DALSARIO.Geometry.Point3D;

namespace DALSARIO.BrivoVik {
    public partial class Project : ObservableObject, IProject, IMESCopy<Project>, IMESSerialize {
        /// <summary>
        /// Replaces RoadProject with a standards object chosen by DesignStandards: V1 uses the V1
        /// StandardsDefinition, and every other value uses the unqualified StandardsDefinition. It
        /// then copies road design parameters onto the project, each road string and their curves,
        /// and refreshes curve widening last.
        /// </summary>
        public void UpdateFromParams() {
            ParaRoad roadParam = Parameter.RoadDesign;
            if (roadParam.DesignStandards != ParaRoad.StandardType.V1) {
                IStandardsDefinition ss = new StandardsDefinition();
                RoadProject = new RoadStandards(ss);
            } else {
                IStandardsDefinition ss = new DALSARIO.RenviTra.Engine.Standards.V1.StandardsDefinition();
                RoadProject = new RoadStandards(ss);
            }

            // proj standards must be assigned before vertical curve assigned standards
            CurveApproximation = roadParam.CurveApproximation;
            VerticalCurveApproximation = roadParam.VerticalCurveApproximation;
            // VergeSlope is held as a percentage in the parameters and as a ratio on the road
            // string, so 4 becomes 0.04.
            RoadString.VergeSlope = roadParam.VergeSlope / 100;
            RoadString.IsSlopeIndependentVerge = roadParam.VergeSlopeIndependentShoulder;
            RoadString.MaxRelativeGradient = roadParam.MaxRelativeGradients;
            RoadString.AdjustmentFactors = roadParam.AdjustmentFactors;
            RoadString.RunoffLengthRatio = roadParam.RunoffLengthRatio;

            // Runs only after RoadProject has been replaced and the curve approximation values
            // assigned, so it works on the new standards object.
            AssignRoadProjectParams();

            Parameters.Road.Drain.DrainType draintype = Parameter.RoadCrossSectDetailLayers.DrainType;
            KerbType kerbType = Parameter.RoadCrossSectDetailLayers.KerbType;
            // Combined width of the drain plus the kerb when kerbs are on. It is divided by 1000
            // when applied below, so a 600 drain with a 150 kerb gives 750, stored as 0.75.
            double halfw = Parameter.RoadDrainTypes.GetDimension(draintype).GetWidth();

            if (Parameter.RoadCrossSectDetailLayers.KerbOn) {
                halfw += Parameter.RoadKerbTypes.GetDimension(kerbType).GetWidth();
            }

            foreach (RoadString rs in RoadStrings) {
                foreach (IHorzCurve hc in rs.HorzCurves) {
                    hc.SpiralIn.SpiralCalculationType = roadParam.SpiralCalculation;
                    hc.SpiralOut.SpiralCalculationType = roadParam.SpiralCalculation;
                }
                foreach (VertCurve vc in rs.VertCurves) {
                    // Every vertical curve of every string shares the single RoadProject instance
                    // built above, not the string's own RoadProject.
                    vc.StandardsProvider = RoadProject;
                }
                // Strings without their own RoadProject keep their grade and superelevation
                // defaults. The rural and urban superelevation rates are set only when that object
                // is a RoadStandards.
                if (rs.RoadProject != null) {
                    rs.RoadProject.DefaultMaxGrade = roadParam.MaximumGrade;
                    rs.RoadProject.DefaultMinGrade = roadParam.MinimumGrade;
                    rs.RoadProject.SuperETableStandards = roadParam.SuperETableStandards;
                    RoadStandards standards = rs.RoadProject as RoadStandards;
                    if (standards != null) {
                        standards.DefaultRuralMaxSuperelevationRate = Parameter.RoadDesign.MaximumSuperElevationRateRural_Ratio;
                        standards.DefaultUrbanMaxSuperelevationRate = Parameter.RoadDesign.MaximumSuperElevationRateUrban_Ratio;
                    }
                }
                SuperElevation se = rs.SuperElevations;
                se.HighShoulderCalculation = roadParam.HighSideShouldSuperE;
                se.LowShoulderCalculation = roadParam.LowSideShouldSuperE;
                se.MaxRollover = roadParam.MaximumRollover;
                // Called after the shoulder and rollover settings are assigned, so the preparation
                // uses the new values.
                rs.PrepareSuperElevation();
                if(rs.RoadOffsets2 != null) {
                    // The first entry of each drain reserve offset gets equal start and end
                    // offsets, giving a constant width along it. ToList makes a snapshot before
                    // filtering.
                    foreach (RoadOffsetBaseEx reserve in rs.RoadOffsets2.ToList().Where(o => o.Type == RoadOffsetBaseEx.DrainReserveID)) {
                        reserve[0].OffsetEnd = reserve[0].OffsetStart = halfw / 1000;
                    }
                }
                rs.CWThickness = roadParam.CWThickness;
                rs.ShoulderThickness = roadParam.ShoulderThickness;
            }

            UpdateCurveWideningData();
        }

        /// <summary>
        /// Resets to defaults, drops the undo/redo history and marks the project unloaded.
        /// ResetDirty then clears the flag and raises IsDirtyChanged.
        /// </summary>
        public void CloseProject() {
            resetDefault();
            unredo = null;
            IsLoaded = false;
            ResetDirty();
        }

        /// <summary>
        /// Ensures the project folder exists and saves the project file. It then writes a platform
        /// sharing file beside it, named by swapping FilePath's extension for
        /// RoadPlatformSharingExt. The sharing and boundaries files are written only when there are
        /// exported platforms or at least one surveyor point; otherwise only the project file is
        /// saved.
        /// </summary>
        public void SaveProject() {
            // create directories
            if (!Directory.Exists(ProjectPath)) Directory.CreateDirectory(ProjectPath);

            // save project
            Save(FilePath, true);

            // save related platform for offline use
            IList<DataSharing.RenviTra.RoadPlatform> platforms = Export3DPlatform(true);
            string fp = Path.ChangeExtension(FilePath, RoadPlatformSharingExt);
            SharedDataFactory sd = new SharedDataFactory();
            if (platforms != null && platforms.Count > 0) {
                // With platforms present, surveyor points are included whenever the collection
                // exists, even if it holds no points.
                if (SurveyorPoints != null) {
                    var pts = SurveyorPoints.List.Select(pt => pt.Point3D).ToList();
                    sd.Save3DPlatform(platforms, pts, fp);
                } else {
                    sd.Save3DPlatform(platforms, fp);
                }
                SaveBoundaries();
            } else if (SurveyorPoints != null && SurveyorPoints.Count > 0) {
                var pts = SurveyorPoints.List.Select(pt => pt.Point3D).ToList();
                // With no platforms but some surveyor points, an empty platform list is saved so
                // the points still reach the sharing file.
                sd.Save3DPlatform(new List<DataSharing.RenviTra.RoadPlatform>(), pts, fp);
                SaveBoundaries();
            }
            ResetDirty();
        }

        /// <summary>
        /// Writes the boundaries file next to the project with the "bds" extension. Layout: an
        /// Int32 count, then each boundary serialized in list order. Any exception is logged and
        /// not rethrown, so a failure part way can leave a partial file. The finally block closes
        /// the writer and stream in all cases.
        /// </summary>
        public void SaveBoundaries() {
            FileStream fs = null;
            BinaryWriter bWriter = null;
            try {
                fs = File.Create(Path.ChangeExtension(FilePath, "bds"));
                bWriter = new BinaryWriter(fs);

                int count = Boundaries.Count;
                bWriter.Write(count);

                for (int i = 0; i < count; i++) {
                    Boundaries[i].Serialize(bWriter);
                }
            } catch (Exception theException) {
                new Utilities.Logs.ErrorLogger("Error creating the boundaries file" + theException.ToString(), true);
            } finally {
                bWriter?.Close();
                fs?.Close();
            }
        }


        #region params
        public DALSARIO.Parameters.Parameter Parameter { get; private set; }
        #endregion
        #region temp file
        public string FilePath { get; set; }

        /// <summary>
        /// Folder, name and derived paths all come from FilePath. For example, "p/road" plus an
        /// extension gives ProjectPath "p", ProjectName "road", and ResultFilePath "p/road" plus
        /// ResultExt.
        /// </summary>
        public string ProjectPath {
            get { return Path.GetDirectoryName(FilePath); }
        }

        public string ProjectName {
            get { return Path.GetFileNameWithoutExtension(FilePath); }
        }

        public string ParamFilePath {
            get { return Path.ChangeExtension(FilePath, ParamExt); }
        }

        public string ResultFilePath {
            get { return Path.Combine(ProjectPath, ProjectName) + ResultExt; }
        }

        /// <summary>
        /// Treats path as a folder and names the project file after the folder's last segment. For
        /// example, "Projects/Road1" becomes "Projects/Road1/Road1" plus ProjExt, and the extension
        /// is added only when the name does not already end with ProjExt. After saving, any
        /// existing trace file is copied into the new folder, overwriting a file of the same name.
        /// </summary>
        public void SaveProject(string path) {
            string traceFile = null;
            // The trace file location is read before FilePath is reassigned and saved, so the copy
            // source is the trace file in use before this save.
            if (TraceInfo.Exist) {
                traceFile = TraceInfo.FilePath;
            }
            // adding project extension to file name if not exist
            string newPath = Path.Combine(path, Path.GetFileName(path));
            if (!Path.HasExtension(newPath) || Path.GetExtension(newPath) != ProjExt) {
                newPath += ProjExt;
            }
            FilePath = newPath;

            SaveProject();

            if (!string.IsNullOrWhiteSpace(traceFile) && File.Exists(traceFile)) {
                string fileName = Path.GetFileName(traceFile);
                string newTrace = Path.Combine(Path.GetDirectoryName(newPath), fileName);
                File.Copy(traceFile, newTrace, true);
            }
        }
        #endregion
        #region load info
        public bool IsLoaded { get; set; }
        #endregion
        public Framework.Project.TracingInfo TraceInfo { get; set; }
        public bool IsDirty { get; set; }
        /// <summary>
        /// Every overload recomputes curve widening before setting the flag. This one raises
        /// IsDirtyChanged; the parameterless overload neither resets analysis results nor raises
        /// the event.
        /// </summary>
        public void SetDirty(bool resetResult) {
            SetDirty(resetResult, true);
        }
        public void SetDirty(bool resetResult, bool raiseEvent) {
            UpdateCurveWideningData();
            IsDirty = true;
            if (resetResult) this.
                    ResetAnalysisResult();
            if (raiseEvent) OnIsDirtyChanged();
        }
        public void SetDirty() {
            SetDirty(false, false);
        }
        public void ResetDirty() {
            IsDirty = false;
            OnIsDirtyChanged();
        }
        public event EventHandler IsDirtyChanged;
        /// <summary>
        /// The handler is read under a lock and invoked outside it, so subscribing or unsubscribing
        /// during the call does not change which handlers this call runs.
        /// </summary>
        protected virtual void OnIsDirtyChanged() {
            EventHandler handler;
            lock (this) handler = this.IsDirtyChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clears the analysis result and the IP table definition, then each road string's
        /// intermediate results.
        /// </summary>
        public void ResetProject() {
            ResetAnalysisResult();
            ResetIPTableDefinition();
            foreach (RoadString rs in RoadStrings) {
                rs.ResetIntermediateResults();
            }
        }

        public void UpdateCurveWideningData() {
            foreach (RoadString rs in RoadStrings) {
                rs.UpdateCurveWidening(Parameter.RoadDesign.CurveWideningData);
            }
        }

        /// <summary>
        /// Replaces any previous ZoneCutFill with one built from the zone and the EW3D analysis
        /// parameters. Arrangement-based cut/fill is enabled only when CutFillMethod is New.
        /// InitTerrainMesh must run after the assignment because it writes into the new object.
        /// </summary>
        private void prepAnalysis(Zone zone, ZoneCutFill.CalculationMethod calcMethod) {
            ZoneCutFill = new ZoneCutFill(zone) {
                CutFillMethod = calcMethod,
                InterpolateTech = new InterpolationParams(Parameter.EW3DAnalysis.EngineType, Parameter.EW3DAnalysis.GetInterpolationTechnique()),
                EnableAutoSlope = Parameter.EW3DAnalysis.EnableAutoSlope,
                MaxSurveyorPoint = Parameter.EW3DAnalysis.MaxSurveyorPoints,
            };

            // In ConstantStepPerPlatform mode the platform grid size is used with ConstantMeshMethod;
            // in any other mode MeshSize is passed to SizeMeshMethod.
            if (Parameter.EW3DAnalysis.MeshMethod == MeshingMethod.ConstantStepPerPlatform) {
                ZoneCutFill.MeshMethod = new ConstantMeshMethod(Parameter.EW3DAnalysis.PlatformGridSize);
            } else {
                ZoneCutFill.MeshMethod = new SizeMeshMethod(Parameter.EW3DAnalysis.MeshSize);
            }

            ZoneCutFill.MeshMethod.Engine = Parameter.EW3DAnalysis.EngineType;
            ZoneCutFill.UseArrangementBasedCutFill = Parameter.EW3DAnalysis.CutFillMethod == CutFillMethod.New;
            InitTerrainMesh();
        }

        public void InitTerrainMesh() {
            // Dereferences ZoneCutFill, so calling this while it is null throws
            // NullReferenceException.
            ZoneCutFill.TerrainMesh = TerrainMesh;
        }

        public bool IsTotallyEmptyProject {
            // True only with no surveyor points and exactly one road string that is itself empty;
            // two empty strings count as not empty.
            get { return (SurveyorPoints == null || SurveyorPoints.Count == 0) && RoadStrings.Count == 1 && RoadStrings[0].IsEmpty; }
        }

        public bool IsAnalyzed {
            // Needs both the Analyzed state and a live ZoneCutFill, so ClearCutFill makes this
            // false even while State stays Analyzed.
            get { return State == ProjectStateEnum.Analyzed && ZoneCutFill != null; }
        }

        public bool IsAllHorizontalInputReady {
            get {
                // Logical AND across strings, so this is true when there are no road strings at
                // all.
                bool ready = true;
                foreach (RoadString rs in RoadStrings) {
                    ready &= rs.IsHorizontalInputReady;
                }
                return ready;
            }
        }

        public bool CanDoHorizontalDetailing {
            get {
                // Logical OR across strings: true if any one string can be detailed, and false
                // when there are none.
                bool ready = false;
                foreach (RoadString rs in RoadStrings) {
                    ready |= rs.CanDoHorizontalDetailing;
                }
                return ready;
            }
        }

        public bool VerticalDetailingEnabled {
            get {
                if (CurrentRoadString == null) return false;
                return CurrentRoadString.CanDoVerticalDetailing;
            }
        }

        public bool IsReadyForRoadWidth {
            get {
                return CurrentRoadString != null && CurrentRoadString.IsRoadWidthInputReady;
            }
        }

        public IDictionary<string, List<CutLineItem>> CutLineItems {
            get { return cutlineDict; }
        }

        /// <summary>
        /// Under lckGenXSections, rebuilds cutlineDict and returns all cut lines flattened. Only
        /// strings with both horizontal and vertical detailing get sections. The first and last
        /// sections are pulled 0.1 plus PixelSize/1000 inside the ends. For example, with length
        /// 100, PixelSize 50 and interval 25: offset is 0.05 and end is 99.85, giving sections at
        /// 0.15, 25, 50, 75 and 99.85.
        /// </summary>
        public List<LineD> GenCutLines() {
            lock (lckGenXSections) {
                cutlineDict = new Dictionary<string, List<CutLineItem>>();
                double leftOffset = Parameter.RoadCrossSectDetailLayers.XSLHSOffset;
                double rightOffset = Parameter.RoadCrossSectDetailLayers.XSRHSOffset;

                double interval = Parameter.RoadCrossSectDetailLayers.ChainageInterval; // m
                // A zero chainage interval falls back to 25 m.
                if (interval == 0) interval = 25;
                // add offset to the beginning and ending chainage to avoid matching cross section chainage to actual start / end
                double offset = Parameter.EW3DAnalysis.PixelSize / 1000;

                ChainageFormatter formatter = new ChainageFormatter(Parameter);

                foreach (RoadString rs in RoadStrings) {
                    if (rs.CanDoHorizontalDetailing && rs.CanDoVerticalDetailing) {
                        // map cross section chainage to road chainage
                        double end = Math.Round(rs.GetLength() - offset - 0.1, 3);

                        List<ICrossSection> xSects = new List<ICrossSection>();
                        xSects.Add(new CrossSectionAppGen(offset + 0.1) {
                            Mark = formatter.Format(rs.GetOffsetChainage(0), 3, true),
                            LeftLength = leftOffset,
                            RightLength = rightOffset,
                        });
                        double i = interval;
                        // Rounding to 3 decimals stops a step that lands within rounding of end
                        // from adding a section on top of the end section.
                        while (Math.Round(i, 3) < end) {
                            xSects.Add(new CrossSectionAppGen(i) { LeftLength = leftOffset, RightLength = rightOffset });
                            i += interval;
                        }
                        xSects.Add(new CrossSectionAppGen(end) {
                            Mark = formatter.Format(rs.GetOffsetChainage(rs.Length), 3, true),
                            LeftLength = leftOffset,
                            RightLength = rightOffset,
                        });
                        // User sections are appended after the end section, so it keeps this index.
                        int endIndex = xSects.Count - 1;

                        foreach (CrossSectionUser userXSect in rs.GetCustomCrossSection()) {
                            // A user section matches an existing one only by exact chainage
                            // equality. Chainage 0 is forced onto the start section, and anything
                            // at or past end onto the end section, so those only override lengths.
                            int found = xSects.FindIndex(y => y.Chainage == userXSect.Chainage);

                            // correctifying the user defined chainage in case it's the first or last cross section.

                            if (userXSect.Chainage == 0) {
                                found = 0;
                            } else if (Math.Round(userXSect.Chainage, 3) >= end) {
                                found = endIndex;
                            }

                            // modifying existing or add new one
                            if (found > -1) {
                                // A matched section keeps its own chainage and mark and takes only
                                // the user's left and right lengths.
                                xSects[found].LeftLength = userXSect.LeftLength;
                                xSects[found].RightLength = userXSect.RightLength;
                            } else {
                                xSects.Add(userXSect);
                            }
                        }

                        // clean dupes, add auto generated cross section
                        xSects.Sort(new ICrossSectionComparer());

                        IEnumerable<ICrossSection> uniques = xSects.Distinct(new ICrossSectionComparer());

                        List<CutLineItem> list = new List<CutLineItem>();
                        // Road string Marks must be unique, since Dictionary.Add throws on a
                        // duplicate key.
                        cutlineDict.Add(rs.Mark, list);
                        foreach (ICrossSection xSect in uniques) {
                            PointD centerPt = rs.GetPointOnAdjustedLine(xSect.Chainage);
                            LineD line = xSect.GetLine(rs);
                            string mark = xSect.GetMark(rs, formatter);

                            // The centre point is stored scaled by 1000, unlike the line and
                            // chainage.
                            list.Add(new CutLineItem() { id = mark, theLine = line, theCenterPt = centerPt * 1000, Chainage = xSect.Chainage });
                        }
                    }
                }
                return cutlineDict.SelectMany(x => x.Value.Select(y => y.theLine)).ToList();
            }
        }

        public ZoneCutFill ZoneCutFill { get; private set; }

        public void ClearCutFill() {
            ZoneCutFill = null;
        }

        /// <summary>
        /// Builds the analysis zone. Each non-empty road platform becomes a Platform whose vertices
        /// all get the same typical cut/fill ratio, slope limits and default wall height. Platforms
        /// and boundaries are then snap-rounded together at PixelSize, and the snapped results are
        /// read back by the same index as platformList.
        /// </summary>
        public Zone GetZone() {
            double cut = Parameter.EW3DTypicalSlope.CutSlopeRatio;
            double fill = Parameter.EW3DTypicalSlope.FillSlopeRatio;
            double internalSlope = Parameter.EW3DTypicalSlope.SlopeInRatio;
            double cutSlopeMaxHeight = Parameter.EW3DTypicalSlope.CutSlopeMaximumHeight;
            double fillSlopeMaxHeight = Parameter.EW3DTypicalSlope.FillSlopeMaximumHeight;
            double internalSlopeMaxHeight = Parameter.EW3DTypicalSlope.SlopeInMaximumHeight;
            double bermLength = Parameter.EW3DTypicalSlope.BermLength;
            ISlopeDrain drainAddition = SlopeDrainConverter.CreateSlopeDrain(Parameter.EW3DTypicalSlope);

            List<Platform> platformList = new List<Platform>();
            if (_platforms != null) {
                foreach (KeyValuePair<string, List<RoadPlatform>> kvp in _platforms) {
                    string key = kvp.Key;
                    foreach (RoadPlatform platform in kvp.Value) {
                        // Platforms with no polygon points are skipped, so they are absent from
                        // snapping and from the zone.
                        if (platform.Polygon.PtList.Count == 0) continue;
                        Platform p = new Platform() { Name = key, PavementThickness = platform.Thickness };

                        // only for validation
                        p.PtList = platform.Polygon.PtList;
                        p.CutFillRatios = new List<CutFillRatio>();
                        for (int i = 0; i < platform.Polygon.PtList.Count; i++) {
                            p.CutFillRatios.Add(new CutFillRatio(cut, fill, internalSlope, AutoSlope.No, Direction.Out));
                            p.SlopeDesigns.Add(new AutoSlopeLimitingInfo(cutSlopeMaxHeight, fillSlopeMaxHeight, internalSlopeMaxHeight, bermLength, drainAddition));
                            p.WallHeight.Add(new StartEndWallHeight());
                        }
                        platformList.Add(p);
                    }
                }
            }

            // perform snapping
            PlatformGenHelper.SnapRoundingResult snapResult = PlatformGenHelper.PerformSnapRounding(Parameter.EW3DAnalysis.PixelSize
                , platformList.Select(plt => new PolygonD(plt.PtList.Select(pt => (PointD)pt).ToList())).ToList()
                , Boundaries.List.Select(bound => bound.Poly).ToList());

            // prepare zone
            List<Platform> pltResult = new List<Platform>();

            int inputIdx = 0;
            for (int i = 0; i < platformList.Count; i++) {
                Platform platform = genPlatform(platformList[i], snapResult.SnappedPlatforms[i], snapResult.SnapEdgeIndex[i]);
                // check if the platform is self crossing by checking if there's two points with same identity
                IEnumerable<Point3D> pts = platform.PtList.Where(pt => platform.PtList.Count(p => p.Equals(pt)) > 1).Distinct();
                if (pts.Count() == 1) {
                    Point3D pt = pts.Single();
                    int startIdx = platform.PtList.IndexOf(pt);

                    // create sub platform 1
                    List<Point3D> ptList = new();
                    List<CutFillRatio> ctfList = new();
                    List<StartEndWallHeight> wtList = new();
                    List<AutoSlopeLimitingInfo> sdList = new();
                    // The first sub-platform runs from the first occurrence of the repeated point
                    // up to its second occurrence. No wrap is needed because IndexOf returns the
                    // earlier index. For A,B,X,C,D,X,E it takes X,C,D.
                    do {
                        ptList.Add(platform.PtList[startIdx]);
                        ctfList.Add(platform.CutFillRatios[startIdx]);
                        wtList.Add(platform.WallHeight[startIdx]);
                        sdList.Add(platform.SlopeDesigns[startIdx]);
                        startIdx++;
                    } while (!platform.PtList[startIdx].Equals(pt));
                    Platform p1 = new Platform() { Name = platform.Name, PavementThickness = platform.PavementThickness, PlatformType = platform.PlatformType, PtList = ptList, CutFillRatios = ctfList, WallHeight = wtList, FixHeight = platform.FixHeight, SlopeDesigns = sdList, InputIndexReference = inputIdx++ };
                    // InputIndexReference numbers the kept platforms consecutively. An incomplete
                    // sub-platform gives its number back, so discarded ones leave no gaps.
                    if (!isIncompletePlatform(p1)) {
                        pltResult.Add(p1);
                    } else {
                        inputIdx--;
                    }

                    // create sub platform 2
                    List<Point3D> ptList2 = new();
                    List<CutFillRatio> ctfList2 = new();
                    List<StartEndWallHeight> wtList2 = new();
                    List<AutoSlopeLimitingInfo> sdList2 = new();
                    // The second sub-platform starts at the second occurrence and wraps with
                    // modulo back to the first. In the A,B,X,C,D,X,E example it takes X,E,A,B.
                    do {
                        ptList2.Add(platform.PtList[startIdx]);
                        ctfList2.Add(platform.CutFillRatios[startIdx]);
                        sdList2.Add(platform.SlopeDesigns[startIdx]);
                        wtList2.Add(platform.WallHeight[startIdx]);
                        startIdx = (startIdx + 1) % platform.PtList.Count;
                    } while (!platform.PtList[startIdx].Equals(pt));
                    Platform p2 = new Platform() { Name = platform.Name, PavementThickness = platform.PavementThickness, PlatformType = platform.PlatformType, PtList = ptList2, CutFillRatios = ctfList2, WallHeight = wtList2, SlopeDesigns = sdList2, FixHeight = platform.FixHeight, InputIndexReference = inputIdx++ };
                    if (!isIncompletePlatform(p2)) {
                        pltResult.Add(p2);
                    } else {
                        inputIdx--;
                    }
                } else if (!isIncompletePlatform(platform)) {
                    platform.InputIndexReference = inputIdx++;
                    pltResult.Add(platform);
                }
            }

            // Topsoil depths and marks are taken from Boundaries.List in its own order alongside
            // the snapped boundaries, which are turned counter-clockwise.
            return new Zone(
                SurveyorPoints.List.Select(x => x.Point3D).ToList(),
                pltResult,
                snapResult.SnappedBoundaries.Select(b => b.ReturnCounterClockWise()).ToList(), // please note, an inverted polygon is still a valid polygon in this engine
                Boundaries.List.Select(bound => bound.TopsoilDepth).ToList(),
                Boundaries.List.Select(bound => bound.Mark).ToList()
            );
        }
    }
}
