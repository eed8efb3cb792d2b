/*
 * Holds the analysis side of an earthworks project: design inputs, dirty and undo/redo tracking,
 * running a cut/fill or as-built analysis, reloading saved results and binary serialization. The
 * cut/fill Analyze snaps design platforms and boundaries into a Zone through GetZone2 and
 * GenPlatform, verifies it, and stores the engine result in ZoneCutFill; the as-built Analyze
 * instead compares two surfaces into AsBuilt, and AnalysisOperation reports which result is
 * current. SetUndoPoint marks the project dirty, by default discarding results and the result
 * file, then stores a copy of the project; Undo and Redo copy a stored snapshot back while keeping
 * the live tracing info. InitiateUndoRedo must run before any undo point, undo, redo, CanUndo or
 * CanRedo call.
 */
using DALSARIO.Utilities.Interface;
using DALSARIO.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using DALSARIO.CGAPINet;
using DALSARIO.Utilities.Helper;
using DALSARIO.Utilities.Utils;
using System.IO;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.EW3D.EWEngine.Controller;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.EW3D.EWData;

namespace DALSARIO.EW3D.Data
{
    using Parameter = DALSARIO.Parameters.Parameter;
    public partial class Project : IMESSerialize, IMESCopy, IMESCopy<IMESSerialize>
    {
        /// <summary>
        /// BaseSurface supplies the terrain mesh for analysis, and its Name selects the
        /// survey-point set in GetZone2; whether ComparisonSurface has a name decides in
        /// EnsureResultExist which result kind is expected. Only the two names are serialized.
        /// </summary>
        public PointGroup BaseSurface, ComparisonSurface;

        /// <summary>
        /// Cached analysis kind behind AnalysisOperation; Invalid means not yet known, and the
        /// getter then derives it from whichever result object is loaded.
        /// </summary>
        AnalysisOperation analysisOperation;

        /// <summary>
        /// Survives Undo and Redo: both restore this object after copying a snapshot, taking only
        /// the snapshot's origin point.
        /// </summary>
        public TracingInfo TraceInfo { get; set; }
        [Obsolete("Survey points is no longer stored here, please use SurveyorPointsDatabase")]
        public SurveyorPoints SurveyorPoints { get; private set; }
        public Boundaries DesignBoundaries { get; private set; }
        public Platforms DesignPlatforms { get; private set; }
        public CutSections CutSections { get; private set; }
        public GridSystem GridSystem { get; private set; }
        public ZoneCutFill ZoneCutFill { get; set; }
        public AsBuilt AsBuilt { get; set; }

        /// <summary>
        /// Set back to ParameterSet whenever results are reset or the result file turns out to be
        /// missing; IsAnalyzed requires Analyzed here.
        /// </summary>
        public ProjectStateEnum State { get; set; }
        public SurveyorPointsDatabase SurveyorPointsDatabase { get; set; }
        public CutFillGridSystem CutFillGridSystem { get; private set; }

        public Parameter Parameter { get; private set; }

        /// <summary>
        /// Set by SetDirty and cleared only by ResetDirty, independently of whether results were
        /// discarded.
        /// </summary>
        public bool IsDirty { get; private set; }

        /// <summary>
        /// Marks the project changed and, when resetResult is true, throws away the analysis: the
        /// in-memory ZoneCutFill, the result file on disk (skipped when ResultFilePath is empty)
        /// and the Analyzed state, then raises ProjectChanged.
        /// </summary>
        public void SetDirty(bool resetResult)
        {
            IsDirty = true;
            // Captured before ZoneCutFill is cleared below, so KepPlanRegenNeeded fires only if a
            // cut/fill result existed when the reset began; resetting a project with no result
            // raises ProjectChanged alone.
            var needFireKepPlanRegen = resetResult && ZoneCutFill != null;
            if (resetResult)
            {
                ZoneCutFill = null;
                var resultFilePath = this.ResultFilePath;
                if (!string.IsNullOrEmpty(resultFilePath))
                    System.IO.File.Delete(resultFilePath);
                State = ProjectStateEnum.ParameterSet;
                this.ProjectChanged?.Invoke(this, new EventArgs());
            }
            if (needFireKepPlanRegen)
            {
                this.KepPlanRegenNeeded?.Invoke(this, new EventArgs());
            }

            if (IsMiTS)
            {
                SendFeedbackMessage("Dirty:" +
                "Earthworks=" + IsDirty.ToString());
            }
        }

        /// <summary>
        /// Raised from SetDirty only when results are reset, after the result file is deleted and
        /// State is back to ParameterSet.
        /// </summary>
        public event EventHandler ProjectChanged;

        /// <summary>
        /// Raised after ProjectChanged, and only when the reset discarded a non-null ZoneCutFill.
        /// </summary>
        public event EventHandler KepPlanRegenNeeded;

        /// <summary>
        /// The parameterless form always discards analysis results.
        /// </summary>
        public void SetDirty()
        {
            SetDirty(true);
        }

        /// <summary>
        /// Clears only the dirty flag; results, State and undo history stay as they are.
        /// </summary>
        public void ResetDirty()
        {
            IsDirty = false;

            if (IsMiTS)
            {
                SendFeedbackMessage("Dirty:" +
                "Earthworks=" + IsDirty.ToString());
            }
        }

        public event EventHandler CutSectionChanged;

        /// <summary>
        /// Internal so other types in this assembly can raise CutSectionChanged with this project
        /// as sender.
        /// </summary>
        internal void FireCutSectionChanged()
        {
            CutSectionChanged?.Invoke(this, new EventArgs());
        }

        private void SendFeedbackMessage(string msg)
        {
        }

        public string FilePath { get; set; }
        /// <summary>
        /// Directory part of FilePath; null or empty when FilePath is null or has no directory,
        /// which makes ResultFilePath empty.
        /// </summary>
        public string ProjectPath
        {
            get
            {
                return Path.GetDirectoryName(this.FilePath);
            }
        }
        public string ProjectName
        {
            get
            {
                return Path.GetFileNameWithoutExtension(this.FilePath);
            }
        }
        /// <summary>
        /// Built from the project's directory and base name plus ProjResExt: for FilePath
        /// jobs\site.ew3d it gives jobs\site.ew3dRes. It is empty when there is no directory, and
        /// SetDirty then skips the delete.
        /// </summary>
        public string ResultFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(this.ProjectPath))
                    return string.Empty;
                else
                    return Path.Combine(this.ProjectPath, ProjectName) + "." + ProjResExt;
            }
        }

        /// <summary>
        /// FilePath with its extension swapped for ParamExt, so jobs\site.ew3d maps to
        /// jobs\site.param.
        /// </summary>
        public string ParamFile => Path.ChangeExtension(this.FilePath, ParamExt);
        /// <summary>
        /// True only when State is Analyzed and some result is reachable: a result file on disk, a
        /// loaded ZoneCutFill or an AsBuilt. A file alone is enough, so the in-memory result may
        /// still be null until EnsureResultExist loads it.
        /// </summary>
        public bool IsAnalyzed
        {
            get
            {
                if (State != ProjectStateEnum.Analyzed)
                    return false;

                return System.IO.File.Exists(ResultFilePath) || ZoneCutFill != null || AsBuilt != null;
            }
        }

        /// <summary>
        /// Returns Invalid whenever IsAnalyzed is false, without clearing the cache. When analyzed
        /// and the cache is Invalid, the value is derived and stored: ZoneCutFill gives Default,
        /// AsBuilt gives AsBuilt, and AsBuilt wins when both are set because it is checked last.
        /// With only the result file present it stays Invalid.
        /// </summary>
        public AnalysisOperation AnalysisOperation
        {
            get
            {
                if (IsAnalyzed)
                {
                    if (analysisOperation == AnalysisOperation.Invalid)
                    {
                        if (ZoneCutFill != null)
                        {
                            analysisOperation = AnalysisOperation.Default;
                        }
                        if (AsBuilt != null)
                        {
                            analysisOperation = AnalysisOperation.AsBuilt;
                        }
                    }
                    return analysisOperation;
                }
                return AnalysisOperation.Invalid;
            }
            private set
            {
                analysisOperation = value;
            }
        }

        /// <summary>
        /// Static and writable; the three-argument constructor overwrites these, which changes
        /// ResultFilePath for every Project in the process.
        /// </summary>
        public static string ProjExt = "ew3d";
        public static string ProjResExt = "ew3dRes";
        public static readonly string ParamExt = "param";

        /// <summary>
        /// While true, SetUndoPoint returns at once, so edits made in between record no snapshots
        /// and don't mark the project dirty. Assigning the current value again does nothing, and
        /// switching to true records nothing.
        /// </summary>
        public bool BatchUpdate
        {
            get => batchUpadte;
            set
            {
                if (batchUpadte != value)
                {
                    // Changing from batch update to normal. Always set undo point by default to add
                    // the step before user making changes ... so that when user UNDO uses have a point
                    // to reset to
                    batchUpadte = value;
                    if (!batchUpadte && this != null)
                    {
                        SetUndoPoint("Batch update", BatchUpadteResetResult);
                    }
                }
            }
        }

        /// <summary>
        /// Passed as resetResult for the undo point taken when BatchUpdate turns off; true by
        /// default, so ending a batch normally discards analysis results.
        /// </summary>
        public bool BatchUpadteResetResult { get; set; } = true;

        /// <summary>
        /// Backing field; Undo and Redo write it directly so the BatchUpdate setter's undo point is
        /// not taken.
        /// </summary>
        bool batchUpadte;

        /// <summary>
        /// Created only in InitiateUndoRedo; every undo/redo member dereferences it, so
        /// InitiateUndoRedo must run first.
        /// </summary>
        UndoRedo<Project> unredo;
        // Keep an initial state for init undo/redo. 
        // The initial state will be used as undo point too. If not when the first change is made the instance need to keep the default state as undo point and the result could likely be corrupted!

        public void InitiateUndoRedo()
        {
            unredo = new UndoRedo<Project>(UndoRedoCount);
            // ZoneCutFill is detached while the copy is made and put back afterwards, so the
            // Original snapshot is taken from a project with no cut/fill result set.
            var z =   this.ZoneCutFill;
            this.ZoneCutFill = null;
            Project originalItem = new Project(this.Parameter);
            originalItem.CopyFrom(this);
            this.ZoneCutFill = z;
            unredo.SetUndoPoint(originalItem, "Original");
        }

        public static readonly int UndoRedoCount = 21;

        /// <summary>
        /// Shorthand that also discards analysis results.
        /// </summary>
        public void SetUndoPoint(string desc)
        {
            SetUndoPoint(desc, true);
        }

        /// <summary>
        /// Skipped entirely during BatchUpdate. SetDirty runs before the copy, so when resetResult
        /// is true the stored snapshot already has no ZoneCutFill and State ParameterSet. The
        /// snapshot is a new Project sharing this project's Parameter, filled through CopyFrom.
        /// </summary>
        public void SetUndoPoint(string desc, bool resetResult)
        {
            if (BatchUpdate)
                return;
            SetDirty(resetResult);
            Project itemToUndo = new Project(this.Parameter);
            itemToUndo.CopyFrom(this);
            this.unredo.SetUndoPoint(itemToUndo, desc);
        }

        public bool CanUndo
        {
            get
            {
                return unredo.CanUndo;
            }
        }
        public bool CanRedo
        {
            get
            {
                return unredo.CanRedo;
            }
        }

        public bool Undo()
        {
            return Undo(out string _desc);
        }

        /// <summary>
        /// Replaces the project's content with the previous snapshot and returns its description;
        /// with nothing to undo it returns false and an empty description, leaving the project
        /// untouched.
        /// </summary>
        public bool Undo(out string desc)
        {
            if (unredo.CanUndo)
            {
                var undoObj = unredo.Undo(out desc);
                // The live tracing info is copied aside before CopyFrom overwrites it, so it can
                // be put back after the snapshot is applied.
                var oldTracingInfo = new TracingInfo(this);
                oldTracingInfo.CopyFrom(this.TraceInfo);
                CopyFrom(undoObj);

                // Don't hanlde the hit from this undo
                // Recopy the tracing info. The tracing info should keep fresh.
                var nowOrigin = this.TraceInfo.OriginPoint;
                // The rest of the tracing info goes back to what it was before the undo; only the
                // snapshot's origin point is kept.
                this.TraceInfo.CopyFrom(oldTracingInfo);
                // Keep the new origin
                batchUpadte = true;
                // The flag is set around this assignment so that any SetUndoPoint it triggers
                // returns early and the undo itself isn't recorded; writing the field rather than
                // BatchUpdate also avoids the setter's own undo point.
                this.TraceInfo.OriginPoint = nowOrigin;
                batchUpadte = false;
                return true;
            }
            desc = string.Empty;
            return false;
        }

        /// <summary>
        /// Redo the last undone action
        /// </summary>
        public bool Redo()
        {
            return Redo(out string _desc);
        }

        /// <summary>
        /// Mirror of Undo: applies the next snapshot, keeps the current tracing info apart from the
        /// snapshot's origin point, and suppresses undo points while restoring it.
        /// </summary>
        public bool Redo(out string desc)
        {
            if (unredo.CanRedo)
            {
                var redoObj = unredo.Redo(out desc);
                // ************do not handle the hit from this undo
                var oldTracingInfo = new TracingInfo(this);
                oldTracingInfo.CopyFrom(this.TraceInfo);
                CopyFrom(redoObj);

                // Recopy the tracing info. The tracing info should keep fresh.
                var nowOrigin = this.TraceInfo.OriginPoint;
                this.TraceInfo.CopyFrom(oldTracingInfo);
                // Keep the new origin
                batchUpadte = true;
                this.TraceInfo.OriginPoint = nowOrigin;
                batchUpadte = false;
                return true;
            }

            desc = string.Empty;
            return false;
        }

        /// <summary>
        /// Starts with empty design collections, each bound to this project, no result, State
        /// ParameterSet and empty surfaces. The CutFillOptions set here are the same pair Analyze
        /// falls back to when the options are zero.
        /// </summary>
        public Project(Parameter para)
        {
            this.IsDirty = false;
            this.Parameter = para;
            this.TraceInfo = new TracingInfo(this);
            this.SurveyorPoints = new SurveyorPoints(this);
            this.DesignBoundaries = new Boundaries(this);
            this.DesignPlatforms = new Platforms(this);
            this.CutSections = new CutSections(this);
            this.GridSystem = new GridSystem(this);
            this.ZoneCutFill = null;
            this.State = ProjectStateEnum.ParameterSet;
            this.SurveyorPointsDatabase = new SurveyorPointsDatabase(this);
            this.BaseSurface = new PointGroup();
            this.ComparisonSurface = new PointGroup();
            CutFillOptions = EWEngine.Calc.CutFill.Options.MeshPlatformPolygon | EWEngine.Calc.CutFill.Options.HandleOverlappingPolygon;
            this.CutFillGridSystem = new CutFillGridSystem(this);
        }
        /// <summary>
        /// Runs the one-argument constructor first, then replaces the shared static extensions.
        /// </summary>
        public Project(Parameter parameters, string projectExtension, string projectResultExtension)
            : this(parameters)
        {
            ProjExt = projectExtension;
            ProjResExt = projectResultExtension;
        }

        public static bool IsMiTS => false;

        public EWEngine.Calc.CutFill.Options CutFillOptions { get; set; }

        private void RemoveHangingPlatform()
        {
            // Runs at the start of the cut/fill Analyze, so the DesignPlatforms indexes after
            // removal are the ones GetZone2 and UpdateToProject use.
            DesignPlatforms.List.RemoveAll(plt => plt.Points3D.Count <= 2); // remove if plt point count is only 1 or 2
        }
        private void ResetPlatform()
        {
            for (int i = 0; i < DesignPlatforms.Count; i++)
            {
                DesignPlatforms[i].Reset();
            }
        }

        /// <summary>
        /// Compares comparisonSurface against baseSurface instead of building design platforms.
        /// With the DTM flag, volume is computed once boundaries pass verification, or straight
        /// away when there are no boundaries; with Grid it is computed over the grid's area
        /// elements if any exist.
        /// </summary>
        public VerificationEnum Analyze(AnalysisOptions option, ElementCoordinate3D comparisonSurface, ElementCoordinate3D baseSurface)
        {
            // Previous grid cut/fill cells are cleared at the start of both Analyze overloads.
            this.CutFillGridSystem.Clear();

            AnalysisOperation = AnalysisOperation.AsBuilt;
            // Each boundary contributes its polygon and topsoil depth, in DesignBoundaries order.
            AsBuilt = new AsBuilt(comparisonSurface, baseSurface,
                DesignBoundaries.List.Select(bb => new EWEngine.PolyHedronCompute.AsBuiltConstructionComputation.BoundaryTopSoil(bb.Poly, bb.TopsoilDepth)).ToList());
            if (option.HasFlag(AnalysisOptions.DTM))
            {
                if (DesignBoundaries.Count != 0)
                {
                    var ctAlgo = new CutFillAlgo();
                    // Boundaries are passed as counter-clockwise polygons in their original order;
                    // the indexed projection keeps that order and yields only the polygons.
                    var verifier = new Verification(
                        DesignBoundaries.List
                            .Select((b, i) => new { bound = b.Poly.ReturnCounterClockWise(), i }).ToList()
                            .Select(p => p.bound).ToList(), baseSurface, comparisonSurface);
                    verifier.Verify();
                    // On failure the message is shown and the code returned before ComputeVolume
                    // runs and before ZoneCutFill is cleared.
                    if (verifier.VerifyResult != VerificationEnum.OK)
                    {
                        System.Windows.Forms.MessageBox.Show(verifier.VerifyStatus, "Verification Failed", MessageBoxButtons.OK);
                        return verifier.VerifyResult;
                    }
                    else
                    {
                        AsBuilt.ComputeVolume();
                    }
                }
                else
                {
                    AsBuilt.ComputeVolume();
                }
            }
            if (option.HasFlag(AnalysisOptions.Grid))
            {
                if(this.GridSystem.AreaElements.Count != 0 )
                    AsBuilt.ComputeGrid(GridSystem.AreaElements);
                
            }
            // Only one result kind is kept: this run drops any cut/fill result, as the other
            // overload sets AsBuilt to null.
            ZoneCutFill = null;
            return VerificationEnum.OK;
        }

        /// <summary>
        /// Runs the design cut/fill analysis in stages: remove platforms with fewer than three
        /// points, check platform and boundary data, snap and build the Zone, verify it against the
        /// terrain mesh, build and configure a ZoneCutFill, then generate DTM and/or grid results.
        /// Each failed check shows its message and returns its code; AsBuilt is already cleared by
        /// then.
        /// </summary>
        public VerificationEnum Analyze(AnalysisOptions option, bool autoBalancing)
        {
            this.CutFillGridSystem.Clear();

            // Reset first so only a run that reaches the end gets Default.
            AnalysisOperation = AnalysisOperation.Invalid;
            AsBuilt = null;
            this.RemoveHangingPlatform();

            // First verify the input
            VerificationData verifer = new VerificationData(this.DesignPlatforms, this.DesignBoundaries);
            verifer.Verify();
            if (verifer.VerifyResult != VerificationEnum.OK)
            {
                System.Windows.Forms.MessageBox.Show(verifer.VerifyStatus);
                return verifer.VerifyResult;
            }
            var zoned = this.GetZone();
            // MeshMethod ControlledBySize selects the normal mesh calculation and every other
            // setting uses TIN. The builders check the same setting again, where only
            // ConstantStepPerPlatform picks a constant mesh step.
            var calculationMethod = this.Parameter.EW3DAnalysis.MeshMethod == DALSARIO.Parameters.EW3D.MeshingMethod.ControlledBySize ? EWEngine.Calc.ZoneCutFill.CalculationMethod.NormalMeshMethod : EWEngine.Calc.ZoneCutFill.CalculationMethod.TIN;
            var verifier = new Verification(zoned, BaseSurface.Mesh, Parameter.EW3DAnalysis.MaxGradientAllowed, Parameter.EW3DAnalysis.GetInterpolationTechnique(), calculationMethod, autoBalancing, Parameter.EW3DAnalysis.EnableAutoSlope);
            verifier.Verify();
            if (verifier.VerifyResult != VerificationEnum.OK)
            {
                System.Windows.Forms.MessageBox.Show(verifier.VerifyStatus);
                return verifier.VerifyResult;
            }

            // Auto-balancing builds the ZoneCutFill through AutoBalancing from per-boundary
            // targets; otherwise one is configured directly. Either way the settings below are
            // applied to the new object.
            if (autoBalancing)
            {
                AnalysisWithAutoBalance(zoned, calculationMethod);
            }
            else
            {
                AnalysisWithoutAutoBalance(zoned, calculationMethod);
            }

            // An unset (zero) option falls back to meshing the platforms on a grid.
            ZoneCutFill.CutFillOptions = this.CutFillOptions == 0 ? EWEngine.Calc.CutFill.Options.MeshPlatformPolygon | EWEngine.Calc.CutFill.Options.HandleOverlappingPolygon : CutFillOptions;
            // Arrangement-based cut/fill is used only for CutFillMethod.New.
            ZoneCutFill.UseArrangementBasedCutFill = Parameter.EW3DAnalysis.CutFillMethod == DALSARIO.Parameters.EW3D.CutFillMethod.New;
            ZoneCutFill.RayInterval = Parameter.EW3DTypicalSlope.ProjectionLineInterval;
            ZoneCutFill.MaxRayNumber = Parameter.EW3DTypicalSlope.ProjectionLineMaxIntervalPerEdge;
            ZoneCutFill.MaxSlopeLength = Parameter.EW3DTypicalSlope.MaxSlopeLength;
            // SlopeSnapAngle is in degrees and converted to radians, so 45 becomes about 0.785.
            ZoneCutFill.SnapToPlatformAngleR = Geometry.XMath.Deg2Rad(Parameter.EW3DTypicalSlope.SlopeSnapAngle);
            ZoneCutFill.CentralizeJointInSlopes = Parameter.EW3DAnalysis.CentralizeJointInSlopes;
            // The engine's event is re-raised as the project's SlopesGenerated with the project as
            // sender; each new ZoneCutFill gets its own handler.
            ZoneCutFill.SlopesGenerated += (o, e) => SlopesGenerated?.Invoke(this, EventArgs.Empty);
            // DTM and Grid are independent flags: with both set, Generate runs before
            // GridMethodGenerate on the same object, and with neither set only the status check
            // below runs.
            if ((option & AnalysisOptions.DTM) == AnalysisOptions.DTM)
            {
                ZoneCutFill.Generate();
            }
            if ((option & AnalysisOptions.Grid) == AnalysisOptions.Grid)
            {
                ZoneCutFill.GridMethodGenerate(this.GridSystem.AreaElements);
            }

            // Each non-success status is shown by its description and reported to the caller as
            // PlatformOutsideSurveyorPoint; AnalysisOperation then stays Invalid.
            if (ZoneCutFill.Status != AnalysisStatus.Success)
            {
                System.Windows.Forms.MessageBox.Show(EnumUtils.Description(ZoneCutFill.Status));
                return VerificationEnum.PlatformOutsideSurveyorPoint;
            }
            // Only after a successful auto-balanced run are the balanced platform levels written
            // back to DesignPlatforms.
            if (autoBalancing)
            {
                UpdateToProject(ZoneCutFill, autoBalancing);
            }
            AnalysisOperation = AnalysisOperation.Default;
            return VerificationEnum.OK;
        }

        public event EventHandler SlopesGenerated;

        /// <summary>
        /// For each platform the engine marks valid, every vertex keeps X and Y and takes Z from
        /// the engine's platform plane divided by 1000, undoing the scaling in PlatformGetPlan; a
        /// plane height of 12500 becomes Z 12.5. Invalid platforms keep their points. Engine
        /// platform i is matched with DesignPlatforms[i], the order GetZone2 builds them in.
        /// </summary>
        private void UpdateToProject(ZoneCutFill zoneCutFill, bool gotAutoBalancing)
        {
            for (int i = 0; i < DesignPlatforms.Count; i++)
            {
                if (zoneCutFill.Zone.AllPlatforms[i].IsValid)
                {
                    var plan = zoneCutFill.Zone.AllPlatforms[i].GetPlan();
                    for (int j = 0; j < DesignPlatforms[i].Points3D.Count; j++)
                    {
                        var originalPt = DesignPlatforms[i].Points3D[j];
                        DesignPlatforms[i].Points3D[j] = new Point3D(originalPt.X, originalPt.Y, plan.GetZ((PointD)originalPt) / 1000d);
                    }
                }
            }

        }

        /// <summary>
        /// Builds the balancer from the zone, calculation method, auto-slope setting and
        /// interpolation, then asks it for a ZoneCutFill meeting one target per boundary, in
        /// DesignBoundaries order. Constant-step meshing uses PlatformGridSize; any other setting
        /// meshes by MeshSize.
        /// </summary>
        private void AnalysisWithAutoBalance(Zone zone, ZoneCutFill.CalculationMethod calculationMethod)
        {
            var x = new AutoBalancing(zone, calculationMethod, Parameter.EW3DAnalysis.EnableAutoSlope, new InterpolationParams(Parameter.EW3DAnalysis.EngineType, Parameter.EW3DAnalysis.GetInterpolationTechnique()))
            {
                MaxSurveyPoints = Parameter.EW3DAnalysis.MaxSurveyorPoints,
                BermDrainType = Parameter.EW3DTypicalSlope.DrainType, UseArrangementBasedCutFill = Parameter.EW3DAnalysis.CutFillMethod == DALSARIO.Parameters.EW3D.CutFillMethod.New
            };
            if (Parameter.EW3DAnalysis.MeshMethod == DALSARIO.Parameters.EW3D.MeshingMethod.ConstantStepPerPlatform)
                x.MeshMethod = new EWEngine.Controller.ConstantMeshMethod(Parameter.EW3DAnalysis.PlatformGridSize);
            else
                x.MeshMethod = new EWEngine.Controller.SizeMeshMethod(Parameter.EW3DAnalysis.MeshSize);

            x.MeshMethod.Engine = Parameter.EW3DAnalysis.EngineType;
            x.TerrainMesh = BaseSurface.Mesh;
            // Each DesiredCutFill is multiplied by 10^9 before being passed, so 1.5 becomes 1.5e9.
            ZoneCutFill = x.ConstructCutFillObject(DesignBoundaries.List.Select(bound => bound.DesiredCutFill * Math.Pow(10, 9)).ToList());
        }

        /// <summary>
        /// Creates the ZoneCutFill directly from the zone with the same interpolation, auto-slope,
        /// survey-point and drain settings as the balanced path, plus slopes configurable at edges,
        /// and the same mesh choice.
        /// </summary>
        private void AnalysisWithoutAutoBalance(Zone zone, ZoneCutFill.CalculationMethod calcMethod)
        {
            ZoneCutFill = new ZoneCutFill(zone)
            {
                CutFillMethod = calcMethod,
                InterpolateTech = new InterpolationParams(Parameter.EW3DAnalysis.EngineType, Parameter.EW3DAnalysis.GetInterpolationTechnique()),
                EnableAutoSlope = Parameter.EW3DAnalysis.EnableAutoSlope,
                MaxSurveyorPoint = Parameter.EW3DAnalysis.MaxSurveyorPoints,
                BermDrainType = Parameter.EW3DTypicalSlope.DrainType,
                SlopeConfigurableAtEdge = true,
            };
            ZoneCutFill.TerrainMesh = BaseSurface.Mesh;
            if (Parameter.EW3DAnalysis.MeshMethod == DALSARIO.Parameters.EW3D.MeshingMethod.ConstantStepPerPlatform)
                ZoneCutFill.MeshMethod = new ConstantMeshMethod(Parameter.EW3DAnalysis.PlatformGridSize);
            else
                ZoneCutFill.MeshMethod = new SizeMeshMethod(Parameter.EW3DAnalysis.MeshSize);

            ZoneCutFill.MeshMethod.Engine = Parameter.EW3DAnalysis.EngineType;
        }

        private static void RoundPlatformXY(Platform platform)
        {
            for    (int i = 0; i < platform.Points3D.Count; i++)
            {
                var pt = platform.Points3D[i].Round(0);
                platform.Points3D[i] = pt;
            }
        }

        /// <summary>
        /// Public entry for building the analysis zone; it always goes through the snapping path in
        /// GetZone2.
        /// </summary>
        public Zone GetZone()
        {
            // Some Platform need snapping

            return GetZone2();
        }

        private static double AreaRatioDifference(Zone zoneExpected, Zone zoneGive)
        {
            double d = 0;
            for (int i = 0; i < zoneGive.Platforms.Count; i++)
            {
                d += Math.Abs(zoneGive.Platforms[i].PlatformArea - zoneExpected.Platforms[i].PlatformArea);
            }
            return d / zoneExpected.Platforms.Sum(plt => plt.PlatformArea);
        }

        private Zone GetZoneOld()
        {
            List<Point3D> surveyorPts = null;
            if (SurveyorPoints.List.Count != 0)
                surveyorPts = SurveyorPoints.List.Select(sp => sp.Point3D).ToList();
            else
                surveyorPts = SurveyorPointsDatabase.Database.Values.SelectMany(points => points.List.Select(point => point.Point3D)).ToList();

            List<EWData.Platform> allPlatforms = new List<EWData.Platform>();
            for (int i = 0; i < DesignPlatforms.Count; i++)
            {
                allPlatforms.Add(DesignPlatforms[i].Convert());
            }
            return new Zone(surveyorPts, allPlatforms, DesignBoundaries.List.Select(bound => bound.Poly).ToList(), DesignBoundaries.List.Select(bound => bound.TopsoilDepth).ToList(), DesignBoundaries.List.Select(bound => bound.Mark).ToList());
        }

        /// <summary>
        /// Return the corresponding zone. This may perform snapping when generating the new zone.
        /// Call this after analyzed the project
        /// </summary>
        /// <returns></returns>
        public Zone GetZone2()
        {
            // Survey points come from the database entry keyed by BaseSurface.Name.
            List<Point3D> surveyorPts = this.SurveyorPointsDatabase[BaseSurface.Name].List.Select(p => p.Point3D).ToList();

            // Platforms and boundaries are snapped together at the analysis PixelSize.
            // SnappedPlatforms, SnapEdgeIndex and DesignPlatforms are read with the same index j,
            // one entry per design platform.
            var snapping = new Preprocessor.ConstructSnapping(this.DesignPlatforms,this.DesignBoundaries);
            snapping.PerformSnapRounding(this.Parameter.EW3DAnalysis.PixelSize);
            var snappedPlatforms = snapping.SnappedPlatforms;
            var snappedBoundaries = snapping.SnappedBoundaries;
            var snapEdgeIndex = snapping.SnapEdgeIndex;
            List<EWData.Platform> list = new List<EWData.Platform>();
            for (int j = 0; j < DesignPlatforms.Count; j++)
            {
                var plat = GenPlatform(DesignPlatforms[j], snappedPlatforms[j], snapEdgeIndex[j]);
                // Records the design index so engine platforms can be traced back to
                // DesignPlatforms.
                plat.InputIndexReference = j;
                list.Add(plat);
            }
            // The zone uses the snapped boundary polygons, while topsoil depths and marks come
            // from the design boundaries in the same order.
            return new Zone(surveyorPts, list, snappedBoundaries, DesignBoundaries.List.Select(bound => bound.TopsoilDepth).ToList(), DesignBoundaries.List.Select(bound => bound.Mark).ToList());
        }

        /// <summary>
        /// Fits a plane through the platform's valid points with Z scaled by 1000, so heights read
        /// from it are in that scale; a point at Z 12.5 enters the fit as 12500.
        /// </summary>
        private static Plane3D PlatformGetPlan(Platform platform)
        {
            var pl_3d = new Polygon3D(platform.ValidPoint3D.Select(pt => new Point3D(pt.X, pt.Y, pt.Z * 1000d)).ToList());
            return pl_3d.Plane();
        }
        /// <summary>
        /// Converts a design platform into engine form on its snapped outline. Each snapped vertex
        /// takes its height from the fitted plane, in the scaled units, and snapEdgeMap gives for
        /// each snapped edge the original edge whose cut/fill ratio, slope design and wall height
        /// it inherits; a map of [0, 0, 1] gives the first two snapped edges edge 0's settings and
        /// the third edge 1's.
        /// </summary>
        internal static EWData.Platform GenPlatform(Platform platform, PolygonD snappedBoundary, List<int> snapEdgeMap)
        {
            var cutFillRatio = platform.GetCutFillRatio;
            var wallHeight = platform.WallHeights;
            var platformPlan = PlatformGetPlan(platform);

            var slopeDesign = platform.SlopeDesign;

            List<Point3D> points3D = snappedBoundary.Select(pt =>
            {
                return new Point3D(pt.X, pt.Y, platformPlan.GetZ(pt));
            }).ToList();

            List<EWData.CutFillRatio> cutfillList = snapEdgeMap.Select(snapEdgeIndex => cutFillRatio[snapEdgeIndex]).ToList();
            List<AutoSlopeLimitingInfo> slopdesign = snapEdgeMap.Select(idx => slopeDesign[idx]).ToList();
            List<StartEndWallHeight> wallheight = snapEdgeMap.Select(idx => wallHeight[idx]).ToList();
            // PavementThickness is scaled by 1000 like the heights; name, type and fixed height
            // are copied as they are.
            EWData.Platform plt = new EWData.Platform
            {
                Name = platform.Mark,
                PavementThickness = platform.PavementThickness * 1000d,
                PlatformType = platform.PlatformType,
                PtList = points3D,
                CutFillRatios = cutfillList,
                WallHeight = wallheight,
                FixHeight = platform.FixHeight,
                SlopeDesigns = slopdesign
            };
            return plt;
        }

        /// <summary>
        /// Loads the stored result when the project counts as analyzed but the result its mode
        /// needs is not in memory: ZoneCutFill when ComparisonSurface has no name, AsBuilt when it
        /// has one. A missing file turns State back to ParameterSet so IsAnalyzed becomes false; a
        /// read-only file shows an error and loads nothing.
        /// </summary>
        public void EnsureResultExist()
        {
            if (this.IsAnalyzed)
            {//  if is analyzed, verif if result exist
                if ((this.ZoneCutFill == null && this.ComparisonSurface.Name == string.Empty) ||
                    (this.AsBuilt == null && this.ComparisonSurface.Name != string.Empty))
                {
                    var path = this.ResultFilePath;
                    if (System.IO.File.Exists(path))
                    {
                        if ((System.IO.File.GetAttributes(path) & System.IO.FileAttributes.ReadOnly) != System.IO.FileAttributes.ReadOnly)
                        {
                            try
                            {
                                ProjectResult.ResultType resultType = ProjectResult.ResultType.Invalid;
                                var result = ProjectResult.Deserialize(path, out resultType);
                                switch (resultType)
                                {
                                    case ProjectResult.ResultType.Default:
                                        this.ZoneCutFill = result as ZoneCutFill;
                                        break;
                                    case ProjectResult.ResultType.AsBuilt:
                                        this.AsBuilt = result as AsBuilt;
                                        // A loaded AsBuilt gets its surfaces reattached from the
                                        // current meshes and boundaries, built the same way the
                                        // as-built Analyze builds them.
                                        this.AsBuilt.SetSurface(this.ComparisonSurface.Mesh, this.BaseSurface.Mesh, this.DesignBoundaries.List.Select(bb => new EWEngine.PolyHedronCompute.AsBuiltConstructionComputation.BoundaryTopSoil(bb.Poly, bb.TopsoilDepth)).ToList());
                                        break;
                                    case ProjectResult.ResultType.Invalid:
                                        // Thrown inside the try, so it ends in the error message
                                        // below rather than leaving the method.
                                        throw new NotSupportedException("Invalid result file type");
                                }
                            }
                            catch
                            {
                                System.Windows.Forms.MessageBox.Show("Error opening project result!", "Error",
                                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                            }
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("The project result file is read only!", "Error",
                              System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                            return;
                        }
                    }
                    else
                    {
                        State = ProjectStateEnum.ParameterSet; // reset state
                    }
                }
            }
        }

        #region Serialization

        /// <summary>
        /// Written first by Serialize; Deserialize reads it to pick the matching layout.
        /// </summary>
        const int BinaryFormatVersion = 9;

        /// <summary>
        /// Layout: version, tracing info, boundaries, platforms, cut sections, grid system, State
        /// as int, survey-point database, base and comparison surface names, grid cut/fill system.
        /// Deserialize9 reads this order through Deserialize7. Analysis results are not written
        /// here.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            var version = BinaryFormatVersion;
            writer.Write(version);

            TraceInfo.Serialize(writer);
            DesignBoundaries.Serialize(writer);
            DesignPlatforms.Serialize(writer);
            CutSections.Serialize(writer);
            GridSystem.Serialize(writer);
            writer.Write((int)State);
            SurveyorPointsDatabase.Serialize(writer);
            // A null surface is written as an empty name so the reader always finds two strings.
            var basename = this.BaseSurface == null ? string.Empty : this.BaseSurface.Name;
            var compname = this.ComparisonSurface == null ? string.Empty : this.ComparisonSurface.Name;
            writer.Write(basename);
            writer.Write(compname);
            this.CutFillGridSystem.Serialize(writer);
        }

        /// <summary>
        /// Each reader matches one layout and fills this project in place. An unknown version stops
        /// after the version number and leaves the project as it was.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
                case 3:
                    Deserialize3(reader);
                    break;
                case 4:
                    Deserialize4(reader);
                    break;
                case 5:
                    Deserialize5(reader);
                    break;
                case 6:
                    Deserialize6(reader);
                    break;
                case 7:
                    Deserialize7(reader);
                    break;
                case 8:
                    Deserialize8(reader);
                    break;
                case 9:
                    Deserialize9(reader);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// This layout carries the SurveyorPoints list between tracing info and boundaries.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            TraceInfo.Deserialize(reader);

            this.SurveyorPoints.Deserialize(reader);

            this.DesignBoundaries.Deserialize(reader);
            this.DesignPlatforms.Deserialize(reader);
            this.CutSections.Deserialize(reader);
            this.GridSystem.Deserialize(reader);
        }

        /// <summary>
        /// Adds an optional ZoneCutFill after the version-1 data, preceded by a presence flag.
        /// </summary>
        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            if (reader.ReadBoolean())
            {
                this.ZoneCutFill = new EWEngine.Calc.ZoneCutFill();
                try
                {
                    this.ZoneCutFill.Deserialize(reader);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Version 2 data followed by State.
        /// </summary>
        private void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
            State = (ProjectStateEnum)reader.ReadInt32();
        }

        /// <summary>
        /// Same as version 3 without the ZoneCutFill block.
        /// </summary>
        private void Deserialize4(BinaryReader reader)
        {
            TraceInfo.Deserialize(reader);
            this.SurveyorPoints.Deserialize(reader);

            this.DesignBoundaries.Deserialize(reader);
            this.DesignPlatforms.Deserialize(reader);
            this.CutSections.Deserialize(reader);
            this.GridSystem.Deserialize(reader);
            State = (ProjectStateEnum)reader.ReadInt32();
        }

        /// <summary>
        /// Version 4 data followed by the survey-point database.
        /// </summary>
        private void Deserialize5(BinaryReader reader)
        {
            Deserialize4(reader);
            SurveyorPointsDatabase.Deserialize(reader);
        }
        /// <summary>
        /// Has no SurveyorPoints list and appends the two surface names; the surfaces are recreated
        /// from their names only, without meshes.
        /// </summary>
        private void Deserialize6(BinaryReader reader)
        {
            TraceInfo.Deserialize(reader);

            this.DesignBoundaries.Deserialize(reader);
            this.DesignPlatforms.Deserialize(reader);
            this.CutSections.Deserialize(reader);
            this.GridSystem.Deserialize(reader);
            State = (ProjectStateEnum)reader.ReadInt32();
            SurveyorPointsDatabase.Deserialize(reader);
            var basename = reader.ReadString();
            var compname = reader.ReadString();
            this.BaseSurface = new PointGroup(basename);
            this.ComparisonSurface = new PointGroup(compname);
        }

        /// <summary>
        /// Version 6 plus the grid cut/fill system, the same order Serialize writes.
        /// </summary>
        private void Deserialize7(BinaryReader reader)
        {
            Deserialize6(reader);
            this.CutFillGridSystem.Deserialize(reader);
        }

        /// <summary>
        /// Version 7 followed by a table of named colour lists: an entry count, then for each entry
        /// a key, a colour count and that many ARGB ints.
        /// </summary>
        private void Deserialize8(BinaryReader reader)
        {
            Deserialize7(reader);
            Dictionary<string, List<Color>> volColors = new Dictionary<string, List<Color>>();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string key = reader.ReadString();
                int colorSize = reader.ReadInt32();
                var colors = new List<Color>(colorSize);
                for (int j = 0; j < colorSize; j++)
                {
                    // ARGB is serialized as an int
                    int argbVal = reader.ReadInt32();
                    colors.Add(Color.FromArgb(argbVal));
                }
                volColors.Add(key, colors);
            }
        }
        /// <summary>
        /// Same layout as version 7.
        /// </summary>
        private void Deserialize9(BinaryReader reader)
        {
            Deserialize7(reader);
        }

        #endregion Serialization

        #region IMESCopy
        public void CopyTo(IMESSerialize target)
        {
            Copy.CopyObject<IMESSerialize>(this, target);
        }

        /// <summary>
        /// InitiateUndoRedo, SetUndoPoint, Undo and Redo use this to take snapshots and write them
        /// back into the live project.
        /// </summary>
        public void CopyFrom(IMESSerialize source)
        {
            Copy.CopyObject<IMESSerialize>(source, this);
        }

        #endregion IMESCopy
    }
}
