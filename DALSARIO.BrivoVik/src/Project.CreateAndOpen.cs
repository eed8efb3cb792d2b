/*
 * Keeps a road-design project's editing history and builds, resets and loads its state. Undo
 * points are whole copies of the project, made by creating a new Project with the same Parameter
 * and calling CopyFrom; Undo and Redo copy a stored copy back into this same instance. NewProject
 * and OpenProject both start from resetDefault, fill in state, seed the undo history with an
 * "Original" copy and clear the dirty flag last. The parse helpers turn XML elements into road
 * widths, surveyor points, cross sections, boundaries, junctions and platforms, and the result
 * helpers write or read the ZoneCutFill through a binary stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;

using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using DALSARIO.Parameters;

using DALSARIO.CGAPINet;
using DALSARIO.Geometry;

using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;

using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Junctions;

using DALSARIO.Framework.Interface;
using DALSARIO.Library.Mvvm;

using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities.Logs;
using DALSARIO.Utilities.FileOp;



namespace DALSARIO.BrivoVik
{
  using Parameter = DALSARIO.Parameters.Parameter;
  using Engine = DALSARIO.RenviTra.Engine;
  public partial class Project : ObservableObject, IProject,
    IMESCopy<Project>, IMESSerialize
  {
    #region IPreviousSave Members

    /// <summary>
    /// While the action runs, _batchUpdate makes every inner SetUndoPoint call only merge its
    /// resetResult flag, so the whole action becomes one "Batch Update" undo point. Example: inner
    /// calls with false and then true give one undo point with resetResult true.
    /// </summary>
    public void BatchUpdate(Action action)
    {
      try
      {
        _batchUpdate = true;

        action.Invoke();

        // Must be cleared before the SetUndoPoint call below, or that call would see batch mode,
        // merge the flag and return without taking a snapshot.
        _batchUpdate = false;

        this.SetUndoPoint("Batch Update", _batchResetResult);
        // Starts the next batch from false, so a reset asked for in this batch does not carry into
        // the next one.
        _batchResetResult = false;
      }
      finally
      {
        // If the action throws, this still leaves batch mode, but no "Batch Update" snapshot is
        // taken.
        _batchUpdate = false;
      }
    }

    public void InitiateUndoRedo()
    {
      // A new UndoRedo replaces the old one, so any earlier history is discarded and UndoRedoCount
      // sets the capacity of the new one.
      unredo = new Utilities.Helper.UndoRedo<Project>(UndoRedoCount);
      // save a copy of the ZoneCutFill pointer
      var zcf = this.ZoneCutFill;
      // unset zonecutfill prior to copy because ZCF is only transient stored
      this.ZoneCutFill = null;
      // With ZoneCutFill cleared, the "Original" snapshot holds the project without its analysis
      // result.
      Project pj = new Project(Parameter);
      pj.Init();
      pj.CopyFrom(this);
      // restore the ZoneCutFill in case undo has not been done
      this.ZoneCutFill = zcf;
      unredo.SetUndoPoint(pj, "Original");
    }

    /// <summary>
    /// Take a snapshot of the state of the project with transient items caching ignored
    /// </summary>
    public void SetUndoPoint(string desc, bool resetResult = true)
    {
      // In batch mode, |= keeps the flag true once any inner call asks for a result reset, and
      // nothing is recorded until BatchUpdate finishes.
      if (_batchUpdate)
      {
        _batchResetResult |= resetResult;
        return;
      }

      // SetDirty runs before the copy, so the snapshot reflects the state after that call.
      SetDirty(resetResult);

      // Unlike InitiateUndoRedo, ZoneCutFill is not cleared here before CopyFrom.
      Project pj = new Project(Parameter);
      pj.Init();
      pj.CopyFrom(this);

      unredo.SetUndoPoint(pj, desc);
    }

    public bool CanUndo
    {
      get { return unredo.CanUndo; }
    }

    public bool CanRedo
    {
      get { return unredo.CanRedo; }
    }

    public bool Undo()
    {
      string dummy;
      return Undo(out dummy);
    }

    /// <summary>
    /// The stored snapshot is copied into this instance rather than replacing it, so references
    /// held to this Project stay valid; desc is empty and the result false when there is nothing to
    /// undo.
    /// </summary>
    public bool Undo(out string desc)
    {
      if (unredo.CanUndo)
      {
        Project pj = unredo.Undo(out desc);
        this.CopyFrom(pj);
        return true;
      }
      else
      {
        desc = string.Empty;
        return false;
      }
    }

    public bool Redo()
    {
      string dummy;
      return Redo(out dummy);
    }

    /// <summary>
    /// Same as Undo, but moves forward through the history.
    /// </summary>
    public bool Redo(out string desc)
    {
      if (unredo.CanRedo)
      {
        Project pj = unredo.Redo(out desc);
        this.CopyFrom(pj);
        return true;
      }
      else
      {
        desc = string.Empty;
        return false;
      }
    }

    #endregion

    #region Members

    /// <summary>
    /// Version of project file.
    /// </summary>
    public string Version { get; set; } = "2.0";

    /// <summary>
    /// Horizontal curve interpolation/approximation interval length
    /// </summary>
    public int CurveApproximation
    {
      // The value lives in HorzCurve.CurveApproximationInterval, not in a field of this project.
      get { return HorzCurve.CurveApproximationInterval; }
      set { HorzCurve.CurveApproximationInterval = value; }
    }

    /// <summary>
    /// Vertical curve interpolation/approximation interval
    /// </summary>
    public int VerticalCurveApproximation
    {
      get { return VertCurve.CurveApproximationInterval; }
      set { VertCurve.CurveApproximationInterval = value; }
    }

    // surveyors points
    public SurveyorPoints SurveyorPoints
    {
      get { return _surveyorPoints; }
      // Moves the GroundLevelUpdated subscription to the new collection, so ground level changes
      // in the surveyor points lead to UpdateGroundValues.
      private set
      {
        if (_surveyorPoints != null)
          _surveyorPoints.GroundLevelUpdated -= delegate { UpdateGroundValues(); };
        _surveyorPoints = value; 
        if (_surveyorPoints != null)
          _surveyorPoints.GroundLevelUpdated += delegate { UpdateGroundValues(); };
      }
    }

    /// <summary>
    /// Pixel size in meters for trim rounding
    /// </summary>
    public double TrimRoundPixelSize { get; set; } = 1;

    /// <summary>
    /// Index into RoadStrings of the string being edited; -1 means none.
    /// </summary>
    private int selectedString = -1;
    public Boundaries Boundaries { get; private set; }
    public IList<IJunction> Junctions { get; set; }
    /// <summary>
    /// List of road strings
    /// </summary>
    public IList<RoadString> RoadStrings { get; set; }
    public RoadString CurrentRoadString
    {
      // Returns null when no string is selected or the list is empty.
      get { return ((selectedString == -1) || RoadStrings.Count == 0) ? null : RoadStrings[selectedString]; }
      set
      {
        // IndexOf gives -1 for a string not in RoadStrings, so assigning such a string clears the
        // selection and the getter then returns null.
        int index = RoadStrings.IndexOf(value);
        if (selectedString != index)
          selectedString = index;
      }
    }


    public IRoadStandards RoadProject { get; set; }
    public ProjectStateEnum State { get; set; }

    public double Minor { get; set; } = 2000;
    public double Major { get; set; } = 10000;


    private object hzlock = new object();
    private Lazy<Dictionary<string, HorzIPTableLocation>> _iptableTL = new Lazy<Dictionary<string, HorzIPTableLocation>>();
    /// <summary>
    /// The dictionary is created on first access.
    /// </summary>
    public Dictionary<string, HorzIPTableLocation> HorzDetIPTableLocation { get { return _iptableTL.Value; } }
    public HorzDefaultFacade GetDefaultHorzInputFacade()
    {
      return defaultHorzInput;
    }

    private ZValueFinder zLocator = new ZValueFinder();
    public ZValueFinder ZValueLocator
    {
      // Reading the locator computes ground values first if they have not been computed yet, so
      // any reader gets a filled ZValueFinder.
      get
      {
        if (!_zValuesComputed)
          ComputeGroundValues();
        return zLocator;
      }
    }

    public ElementCoordinate3D TerrainMesh
    {
      // Requires ZPlane to be a ZOnPlaneMesh; for any other plane type the cast throws
      // InvalidCastException.
      get { return ((ZOnPlaneMesh)ZValueLocator.ZPlane).ElementCoordinate; }
    }

    // options for display
    public bool ShowString { get; set; }
    public bool ShowContour { get; set; }

    private object _groundValueTimerLock = new object();

    public int SurveyorPointsCount
    {
      // Gives a count only for TIN meshing with non-null element coordinates, and 0 otherwise;
      // reading it can trigger ComputeGroundValues through ZValueLocator.
      get
      {
        if (ZValueLocator.ZPlane is ZOnPlaneMesh zeroMesh)
        {
          if (Parameter.EW3DAnalysis.MeshMethod == Parameters.EW3D.MeshingMethod.TIN && zeroMesh.ElementCoordinate != null)
            return zeroMesh.ElementCoordinate.Coordinates.Count;
        }
        return 0;
      }
    }
    #endregion

    #region Project Constructors
    /// <summary>
    /// Every factory constructs and then calls Init; Init(container) ignores the container, so the
    /// four overloads differ only in which Parameter they use.
    /// </summary>
    public static Project Create()
    {
      Project pj = new Project();
      pj.Init();
      return pj;
    }

    public static Project Create(CompositionContainer container)
    {
      Project pj = new Project();
      pj.Init(container);
      return pj;
    }

    public static Project Create(Parameter param)
    {
      Project pj = new Project(param);
      pj.Init();
      return pj;
    }

    public static Project Create(CompositionContainer container, Parameter param)
    {
      Project pj = new Project(param);
      pj.Init(container);
      return pj;
    }

    /// <summary>
    /// Uses a new default Parameter.
    /// </summary>
    public Project() : this(new Parameter()) { } // required by UndoRedo

    /// <summary>
    /// Builds the surveyor points, boundaries, junctions and one road string with ID 1. The
    /// shoulder cross slope is the percent default divided by 100, so 3 becomes 0.03.
    /// </summary>
    internal Project(Parameter param)
    {

      TraceInfo = new Framework.Project.TracingInfo(this);

      // need dependency on Parameter for Surveyor ops
      this.SurveyorPoints = new SurveyorPoints(this);

      this.Boundaries = new Boundaries(this);
      this.Junctions = new List<IJunction>();

      this.RoadStrings = new List<RoadString>();
      RoadString rs1 = new RoadString(1, this.RoadProject);
      rs1.ShoulderCrossSlope = param.RoadDesign.DefaultShoulderCrossSlope / 100;
      this.RoadStrings.Add(rs1);

      // Parameter is set only after the road string is built, which is why the lines above use the
      // param argument directly.
      this.Parameter = param;

      // always make the default edited string the first one
      selectedString = 0;
    }

    public void Init()
    {
      // Parameters are applied before the horizontal input defaults are built.
      UpdateFromParams();

      LoadHorzInputDefaults();
    }

    public void Init(CompositionContainer container)
    {
      Init();

    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns the project to an empty one: lists are cleared, a single road string with ID 1 is
    /// made again, parameters are reapplied, results are reset and display and contour settings go
    /// back to the same values as the field initialisers.
    /// </summary>
    void resetDefault()
    {
      TraceInfo.LoadDefault();
      SurveyorPoints.List.Clear();
      Boundaries.List.Clear();
      Junctions.Clear();
      State = (ProjectStateEnum)(-999);
      // Runs after the surveyor points are cleared, so ground values are rebuilt from an empty
      // list.
      UpdateGroundValues();
      // A new list replaces the old one, so code holding the previous RoadStrings list no longer
      // sees the project's strings.
      this.RoadStrings = new List<RoadString>();
      RoadString rs1 = new RoadString(1, this.RoadProject);
      rs1.ShoulderCrossSlope = this.Parameter.RoadDesign.DefaultShoulderCrossSlope / 100;
      this.RoadStrings.Add(rs1);
      UpdateFromParams();
      ResetAnalysisResult();

      selectedString = 0;
      ShowContour = false;
      ShowString = false;
      Minor = 2000;
      Major = 10000;
      if (_iptableTL.Value != null)
      {
        this.HorzDetIPTableLocation.Clear();
      }
      // The facade is built again for the reset project.
      this.LoadHorzInputDefaults();
    }

    public void LoadHorzInputDefaults()
    {
      defaultHorzInput = new HorzDefaultFacade(this);
    }

    /// <summary>
    /// Road standards are assigned before the reset. The empty project becomes the "Original" undo
    /// point, and ResetDirty runs last so a new project does not start as modified.
    /// </summary>
    public void NewProject(string path)
    {
      AssignRoadProjectParams();
      this.resetDefault();
      FilePath = path;
      IsLoaded = true;
      InitiateUndoRedo();
      ResetDirty();
    }

    public void OpenProject(string path)
    {
      // The reset clears state left by any earlier project before Load fills it in.
      resetDefault();
      Load(path);
      // update FilePath if path is different to Load FilePath value
      if (FilePath != path)
        FilePath = path;

      // A string with GeneralizedWidth 0 gets the default road width. Every string then gets its
      // superelevation prepared, so each loaded string has width and superelevation data before
      // use.
      foreach (var rs in RoadStrings)
      {
        if (rs.GeneralizedWidth == 0)
          rs.PrepareRoadWidth(Parameter.RoadDesign.DefaultRoadWidth);
        rs.PrepareSuperElevation();
      }
      // Road standards are assigned after loading, so they come from the current Parameter.
      AssignRoadProjectParams();
      if (RoadStrings.Count > 0)
      {
        selectedString = 0;
      }

      IsLoaded = true;

      // Ground values are computed before the undo history starts. ResetDirty comes last, so the
      // setup steps do not leave the opened project marked as modified.
      ComputeGroundValues();
      InitiateUndoRedo();

      PregenGroundValue();
      ResetDirty();
    }

    /// <summary>
    /// Copies grade limits and superelevation settings from Parameter.RoadDesign into RoadProject;
    /// the last two assignments require RoadProject to be a RoadStandards instance.
    /// </summary>
    private void AssignRoadProjectParams()
    {
      RoadProject.DefaultMinGrade = Parameter.RoadDesign.MinimumGrade;
      RoadProject.DefaultMaxGrade = Parameter.RoadDesign.MaximumGrade;
      RoadProject.SuperETableStandards = Parameter.RoadDesign.SuperETableStandards;
      (RoadProject as RoadStandards).DefaultRuralMaxSuperelevationRate = Parameter.RoadDesign.MaximumSuperElevationRateRural_Ratio;
      (RoadProject as RoadStandards).DefaultUrbanMaxSuperelevationRate = Parameter.RoadDesign.MaximumSuperElevationRateUrban_Ratio;
    }

    /// <summary>
    /// Loads like OpenProject but passes withResult to Load. It does not assign road standards,
    /// compute or pregenerate ground values, or start a new undo history.
    /// </summary>
    public void OpenProjectForReadOnly(string path, bool withResult)
    {
      resetDefault();
      UpdateFromParams();
      Load(path, withResult);
      // update FilePath if path is different to Load FilePath value
      if (FilePath != path)
        FilePath = path;

      foreach (var rs in RoadStrings)
      {
        if (rs.GeneralizedWidth == 0)
          rs.PrepareRoadWidth(Parameter.RoadDesign.DefaultRoadWidth);
        rs.PrepareSuperElevation();
      }

      if (RoadStrings.Count > 0)
      {
        selectedString = 0;
      }

      IsLoaded = true;
      ResetDirty();
    }

    #endregion

    /// <summary>
    /// Chooses the offset subclass by the laneType attribute. An unknown lane type falls back to
    /// CarriageWay2 but keeps its own Type text, and a missing required attribute throws at .Value.
    /// </summary>
    Engine.RoadOffsetBaseEx parseRoadWidthItems(XElement rwItem)
    {
      string roadType = rwItem.Attribute("id").Value;
      // XmlConvert parses the invariant XML number format, so "3.5" reads the same under any
      // culture.
      double width = XmlConvert.ToDouble(rwItem.Attribute("length").Value);
      string lanetype = rwItem.Attribute("laneType").Value;
      Engine.RoadOffsetBaseEx roadwidth = null;
      if (lanetype == Engine.RoadOffsetBaseEx.CarriageWayID)
        roadwidth = new Engine.CarriageWay2(roadType, width) { Type = lanetype };
      else if (lanetype == Engine.RoadOffsetBaseEx.MedianID)
        roadwidth = new Engine.Median2(roadType, width) { Type = lanetype };
      else if (lanetype == Engine.RoadOffsetBaseEx.ShoulderID)
        roadwidth = new Engine.Shoulder2(roadType, width) { Type = lanetype };
      else if (lanetype == Engine.RoadOffsetBaseEx.VergeID)
        roadwidth = new Engine.Verge2(roadType, width) { Type = lanetype };
      else if (lanetype == Engine.RoadOffsetBaseEx.DrainReserveID)
        roadwidth = new Engine.DrainReserve(roadType, width) { Type = lanetype };
      else
        roadwidth = new Engine.CarriageWay2(roadType, width) { Type = lanetype };

      var subrows = rwItem.Element("subrows");
      if (subrows != null)
      {
        int number = Convert.ToInt32(subrows.Attribute("count").Value);
        List<Engine.RoadOffsetBaseEx.RoadOffsetValue> values = new List<Engine.RoadOffsetBaseEx.RoadOffsetValue>();
        // Descendants searches the whole rwItem subtree, not just the subrows element.
        foreach (XElement subrow in rwItem.Descendants("subrow"))
        {
          double ch1 = XmlConvert.ToDouble(subrow.Attribute("chainage1").Value);
          double ch2 = XmlConvert.ToDouble(subrow.Attribute("chainage2").Value);
          double start = XmlConvert.ToDouble(subrow.Attribute("width1").Value);
          double end = XmlConvert.ToDouble(subrow.Attribute("width2").Value);
          // Enum.Parse throws ArgumentException when the offsetType text names no CurveOffsetType
          // member.
          var ctype =
            (Engine.CurveOffsetType)Enum.Parse(typeof(Engine.CurveOffsetType), subrow.Attribute("offsetType").Value);
          var block = new Engine.RoadOffsetBaseEx.RoadOffsetValue()
          {
            ChainageStart = ch1,
            ChainageEnd = ch2,
            OffsetStart = start,
            OffsetEnd = end,
            offsetType = ctype
          };
          values.Add(block);
        }
        // The collected chainage and width blocks are handed to SerializationHelper together,
        // after every subrow has been read.
        Engine.RoadOffsetBaseEx.SerializationHelper(roadwidth, values);
      }

      return roadwidth;
    }

    /// <summary>
    /// A null root clears the points. Otherwise each SurveyorPoint needs X, Y and Z child elements,
    /// and all the points are imported in one call.
    /// </summary>
    void parseSurveyorPoints(XElement root)
    {
      List<Point3D> ptlist = new List<Point3D>();

      if (root == null)
      {
        SurveyorPoints.List.Clear();
        return;
      }

      List<Point3D> sps = new List<Point3D>();
      foreach (XElement pt in root.Descendants("SurveyorPoint"))
      {
        double x = XmlConvert.ToDouble(pt.Element("X").Value);
        double y = XmlConvert.ToDouble(pt.Element("Y").Value);
        double z = XmlConvert.ToDouble(pt.Element("Z").Value);
        sps.Add(new Point3D(x, y, z));
      }
      SurveyorPoints.ImportSurveyorPoints(sps, true, false, false);
    }

    private void parseSuperE(XElement root, RoadString rdstring)
    {
    }

    /// <summary>
    /// Clears first, so a string with no cross-section element ends up with none. Each
    /// CustomCrossSection gives a chainage attribute and left and right offset elements.
    /// </summary>
    void parseCrossSections(XElement root, RoadString rdstring)
    {
      rdstring.ClearCrossSections();

      if (root == null)
      {
        return;
      }

      foreach (XElement crosssects in root.Descendants("CustomCrossSection"))
      {
        double ch = XmlConvert.ToDouble(crosssects.Attribute("chainage").Value);
        double zl = XmlConvert.ToDouble(crosssects.Element("leftoffset").Value);
        double zr = XmlConvert.ToDouble(crosssects.Element("rightoffset").Value);

        rdstring.AddCrossSection(ch, zl, zr);
      }
    }

    /// <summary>
    /// Each Boundary needs a mark attribute and topsoildepth and desiredcutfill elements; its
    /// vertices come from X and Y attributes on its point descendants.
    /// </summary>
    void parseBoundaries(XElement root)
    {
      Boundaries.List.Clear();

      if (root == null)
      {
        return;
      }

      foreach (XElement bdnd in root.Descendants("Boundary"))
      {
        string mark = bdnd.Attribute("mark").Value;
        double soildepth = XmlConvert.ToDouble(bdnd.Element("topsoildepth").Value);
        double desiredcutfill = XmlConvert.ToDouble(bdnd.Element("desiredcutfill").Value);
        List<PointD> vertices = new List<PointD>();

        foreach (XElement pt in bdnd.Descendants("point"))
        {
          double x = XmlConvert.ToDouble(pt.Attribute("X").Value);
          double y = XmlConvert.ToDouble(pt.Attribute("Y").Value);

          vertices.Add(new PointD(x, y));
        }
        // The Boundary is created with null as its first argument.
        Boundaries.List.Add(new DALSARIO.EW3D.Data.Boundary(null, mark, vertices, desiredcutfill, soildepth));
      }
    }

    void parseJunctions(XElement root)
    {
      Junctions.Clear();
      if (root == null)
        return;

      foreach (XElement jn in root.Descendants("Junction"))
      {
        // A type name without "Junctions" is cut at its first "Junction" and given the engine's
        // junction namespace. Example: "Old.Ns.JunctionT" becomes
        // "DALSARIO.RenviTra.Engine.Junctions.JunctionT".
        string clstype = jn.Attribute("type").Value;
        if (!clstype.Contains("Junctions"))
        {
          int lastindex = clstype.IndexOf("Junction");
          clstype = "DALSARIO.RenviTra.Engine.Junctions." + clstype.Substring(lastindex);
        }
        // need to update the old namespace references to new ones
        Type jtype = Type.GetType(clstype);
        string mark = string.Empty;
        if (jn.Attribute("mark") != null)
          mark = jn.Attribute("mark").Value;

        // For a T junction, LeftOfMajor, StartOfMinor, MajorRoad and MinorRoad are required.
        // Location and IntersectionChainage are optional and default to PointD.Empty and 0; a
        // missing radius element gives null.
        if (jtype == typeof(JunctionT))
        {
          bool atmajorleft = XmlConvert.ToBoolean(jn.Element("LeftOfMajor").Value);
          bool atminorstart = XmlConvert.ToBoolean(jn.Element("StartOfMinor").Value);

          XElement el_loc = jn.Element("Location");
          PointD loc = PointD.Empty;
          if (el_loc != null)
          {
            double x = XmlConvert.ToDouble(el_loc.Attribute("x").Value);
            double y = XmlConvert.ToDouble(el_loc.Attribute("y").Value);
            loc = new PointD(x, y);
          }


          int major = XmlConvert.ToInt32(jn.Element("MajorRoad").Value);
          int minor = XmlConvert.ToInt32(jn.Element("MinorRoad").Value);
          double intch = 0;
          if (jn.Element("IntersectionChainage") != null)
          {
            intch = XmlConvert.ToDouble(jn.Element("IntersectionChainage").Value);
          }

          JunctionElement leftradius = parseJElem(jn.Element("LeftRadius"));
          JunctionElement rightradius = parseJElem(jn.Element("RightRadius"));


          JunctionT j = new JunctionT()
          {
            Mark = mark,
            AtLeftOfMajor = atmajorleft,
            AtStartOfMinor = atminorstart,
            Location = loc,
            LeftRadius = leftradius,
            RightRadius = rightradius,
            IntersectionChainage = intch
          };


          // find the strings with id==major or minor and make them as reference
          j.MajorRoad = RoadStrings.SingleOrDefault(x => x.ID == major);
          // SingleOrDefault throws if two road strings share the ID. The T junction is kept only
          // when both roads are found.
          j.MinorRoad = RoadStrings.SingleOrDefault(x => x.ID == minor);
          if (j.MajorRoad != null && j.MinorRoad != null)
            Junctions.Add(j);
        }
        else if (jtype == typeof(JunctionX))
        {
          XElement el_loc = jn.Element("Location");
          PointD loc = PointD.Empty;
          if (el_loc != null)
          {
            double x = XmlConvert.ToDouble(el_loc.Attribute("x").Value);
            double y = XmlConvert.ToDouble(el_loc.Attribute("y").Value);
            loc = new PointD(x, y);
          }


          int s1 = XmlConvert.ToInt32(jn.Element("Road1").Value);
          int s2 = XmlConvert.ToInt32(jn.Element("Road2").Value);

          JunctionElement r1 = parseJElem(jn.Element("Radius1"));
          JunctionElement r2 = parseJElem(jn.Element("Radius2"));
          JunctionElement r3 = parseJElem(jn.Element("Radius3"));
          JunctionElement r4 = parseJElem(jn.Element("Radius4"));

          JunctionX j = new JunctionX()
          {
            Mark = mark,
            Location = loc,
            Radius1 = r1,
            Radius2 = r2,
            Radius3 = r3,
            Radius4 = r4,
          };

          // Unlike the T junction, the X junction is added even when a road ID matches no string,
          // leaving that road null.
          j.Road1 = RoadStrings.SingleOrDefault(x => x.ID == s1);
          j.Road2 = RoadStrings.SingleOrDefault(x => x.ID == s2);
          this.Junctions.Add(j);
        }
      }
    }

    /// <summary>
    /// Existing platforms are cleared first. With no platform elements the method returns early,
    /// leaving _platforms empty or null.
    /// </summary>
    void parseInternalPlatforms(XElement root)
    {
      _platforms?.Clear();
      // skip everything if there is no platform
      if (root == null || root.Descendants("platform").Count() == 0)
        return;
      if (_platforms == null)
        _platforms = new Dictionary<string, List<RoadPlatform>>();
      foreach (var roadplatform in root.Descendants("platform"))
      {
        var roadID = roadplatform.Attribute("id").Value;
        var roadplatforms = new List<RoadPlatform>();
        // we allow for multi-platform for each road
        foreach (var pfs in roadplatform.Descendants("polygon"))
        {
          // Each polygon becomes one RoadPlatform, so a road can have several. Points use
          // lowercase x, y and z attributes.
          var num = XmlConvert.ToInt32(pfs.Attribute("count").Value);
          var points = new List<Point3D>();
          foreach (var pt in pfs.Descendants("point"))
          {
            var x = XmlConvert.ToDouble(pt.Attribute("x").Value);
            var y = XmlConvert.ToDouble(pt.Attribute("y").Value);
            var z = XmlConvert.ToDouble(pt.Attribute("z").Value);
            points.Add(new Point3D(x, y, z));
          }

          var thickness = 0d;
          var attr = pfs.Attribute("thickness");
          if (attr != null)
            thickness = XmlConvert.ToDouble(attr.Value);
          var pftype = RoadPlatform.Type.CarriageWay;
          attr = pfs.Attribute("type");
          if (attr != null)
            Enum.TryParse<RoadPlatform.Type>(attr.Value, out pftype);

          roadplatforms.Add(new RoadPlatform(new Polygon3D(points), pftype, thickness));
        }

        // Dictionary.Add throws ArgumentException if two platform elements share an id.
        _platforms.Add(roadID, roadplatforms);
      }
    }

    /// <summary>
    /// A missing element gives null; otherwise all six child elements must be present or .Value
    /// throws.
    /// </summary>
    private static JunctionElement parseJElem(XElement jelem)
    {
      if (jelem == null)
        return null;
      return new JunctionElement()
      {
        MainRadius = XmlConvert.ToDouble(jelem.Element("MainRadius").Value),
        MultiRadius = XmlConvert.ToBoolean(jelem.Element("MultiRadius").Value),
        Radius1 = XmlConvert.ToDouble(jelem.Element("Radius1").Value),
        Radius2 = XmlConvert.ToDouble(jelem.Element("Radius2").Value),
        CrossfallRate = XmlConvert.ToDouble(jelem.Element("XFallRate").Value),
        WithKerb = XmlConvert.ToBoolean(jelem.Element("WithKerb").Value)
      };
    }
    /// <summary>
    /// The result is written to a temporary file beside ResultFilePath first and copied over only
    /// after Serialize finishes, so a failed write leaves the previous result file in place. With
    /// no ZoneCutFill, the result file is deleted so no old result stays with the project.
    /// </summary>
    private void saveResult()
    {
      System.IO.BinaryWriter bw = null;
      if (ZoneCutFill != null)
      {
        var tempFile = System.IO.Path.ChangeExtension(ResultFilePath, "temp");
        using (System.IO.FileStream fs = System.IO.File.Create(tempFile))
        {
          try
          {
            bw = new System.IO.BinaryWriter(fs);
            ZoneCutFill.Serialize(bw);
            bw.Close();
            fs.Close();
            System.IO.File.Copy(tempFile, ResultFilePath, true);
          }
          finally
          {
            // The temporary file is removed whether the copy succeeded or not.
            System.IO.File.Delete(tempFile);
            bw.Close();
          }
        }
      }
      else
      {
        DirFileUtil.TryDeleteFile(ResultFilePath);
      }
    }

    /// <summary>
    /// The result file is the project path with its extension changed to ResultExt. If that file
    /// does not exist, ZoneCutFill is left unchanged.
    /// </summary>
    private void loadResult(string path)
    {
      var result_path = System.IO.Path.ChangeExtension(path, ResultExt);
      if (System.IO.File.Exists(result_path))
      {
        using (var fs = System.IO.File.Open(result_path,
          System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
        {
          System.IO.BinaryReader br = null;
          try
          {
            br = new System.IO.BinaryReader(fs);
            // ZoneCutFill is assigned before Deserialize, so after a logged failure it holds
            // whatever was read before the exception.
            ZoneCutFill = new ZoneCutFill();
            ZoneCutFill.Deserialize(br);
          }
          catch (Exception e)
          {
            new Utilities.Logs.ErrorLogger("Fail to open result file: " + e.ToString(), true);

          }
          finally
          {
            br?.Close();
          }
        }
      }
    }
  }
}
