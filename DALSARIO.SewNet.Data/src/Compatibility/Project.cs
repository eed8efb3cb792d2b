/*
 * Stores a sewer network (nodes, sewers, analysis results and design state) in binary form,
 * converts it to the engine's sewer model for analysis, and copies engine results back. The
 * Serialize and Deserialize pairs read and write the same layout: version, tracing info, nodes,
 * sewers, an analysed flag, results, then the state as an int from version 3 on. GetEngineSewers
 * and UpdateToProject form a round trip in which levels are multiplied by 1000 on the way out and
 * divided by 1000 on the way back. Undo and redo keep whole-project snapshots, and each snapshot
 * taken through SetUndoPoint also clears results through SetDirty. Two static helpers read
 * earthworks platform files to derive ground heights for points and nodes.
 */
using DALSARIO.DataSharing;
using DALSARIO.DataSharing.EW3D;
using DALSARIO.Geometry;
using DALSARIO.NodeBranchCompute;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Parameters;
using DALSARIO.Parameters.SewNet;
using DALSARIO.SewNet.SewNetEngine;
using DALSARIO.SewNet.SewNetEngine.ForceMain;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Helper;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DALSARIO.SewNet.Data.Compatibility
{
  using Parameter = DALSARIO.Parameters.Parameter;

  public class Project : IMESSerialize, DALSARIO.Utilities.Interface.IMESCopy<Project>
  {
    public static readonly string ProjExt = "sew";
    public static readonly string ParamExt = "param";
    /// <summary>
    /// Capacity passed to the UndoRedo history when InitiateUndoRedo creates it.
    /// </summary>
    public static readonly int UndoRedoCount = 21;
    private bool batchUpadte = false;
    /// <summary>
    /// Version written by Serialize; Deserialize still accepts versions 1 to 4.
    /// </summary>
    internal int Version => 4;

    public TracingInfo TraceInfo { get; set; }

    public Nodes Nodes { get; set; }

    public Sewers Sewers { get; set; }

    public List<DALSARIO.SewNet.SewNetEngine.Result> Result { get; set; }

    public List<ElementGeometry> Drains { get; set; }

    public ProjectStateEnum State { get; set; }

    /// <summary>
    /// Nodes, Sewers and TraceInfo receive this project as owner, and the project starts clean,
    /// unanalysed and in the Initial state.
    /// </summary>
    public Project(Parameter para)
    {
      this.IsDirty = false;
      this.Parameter = para;
      this.TraceInfo = new TracingInfo(this);
      this.Nodes = new Nodes(this);
      this.Sewers = new Sewers(this);
      this.Result = new List<DALSARIO.SewNet.SewNetEngine.Result>();
      this.Drains = new List<ElementGeometry>();
      this.State = ProjectStateEnum.Initial;
    }

    /// <summary>
    /// Since Version is 4, this writes the version-3 layout under the number 4, and version 4 files
    /// are read back the same way.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
      writer.Write(this.Version);
      switch (this.Version)
      {
        case 1:
          this.SerializeVer1(writer);
          break;
        case 2:
          this.SerializeVer2(writer);
          break;
        case 3:
          this.SerializeVer3(writer);
          break;
        case 4:
          this.SerializeVer4(writer);
          break;
        default:
          this.SerializeVer3(writer);
          break;
      }
    }

    private void SerializeVer4(BinaryWriter writer)
    {
      this.SerializeVer3(writer);
    }

    /// <summary>
    /// Version 1 writes only the first result, so IsAnalyzed guarantees that Result[0] exists here.
    /// </summary>
    private void SerializeVer1(BinaryWriter writer)
    {
      this.TraceInfo.Serialize(writer);
      this.Nodes.Serialize(writer);
      this.Sewers.Serialize(writer);
      writer.Write(this.IsAnalyzed);
      if (!this.IsAnalyzed)
        return;
      this.Result[0].Serialize(writer);
    }

    private void SerializeVer2(BinaryWriter writer)
    {
      this.TraceInfo.Serialize(writer);
      this.Nodes.Serialize(writer);
      this.Sewers.Serialize(writer);
      writer.Write(this.IsAnalyzed);
      if (!this.IsAnalyzed)
        return;
      // Writes the whole result list with type information so that Deserialize2 can rebuild each
      // entry.
      this.Result.SerializeWithTypes<DALSARIO.SewNet.SewNetEngine.Result>(writer);
    }

    private void SerializeVer3(BinaryWriter writer)
    {
      this.SerializeVer2(writer);
      writer.Write((int) this.State);
    }

    /// <summary>
    /// Materialised with ToList before removing, because removing from Record while it is still
    /// being enumerated would throw.
    /// </summary>
    private void RemoveCorruptedPipe()
    {
      this.Sewers.Record.Where<Sewer>(pp => pp.FromNodeProperty == null || pp.ToNodeProperty == null).ToList<Sewer>().ForEach(pipe => this.Sewers.Record.Remove(pipe));
    }

    /// <summary>
    /// An unknown version number reads nothing past the version int and leaves the current data
    /// unchanged.
    /// </summary>
    public void Deserialize(BinaryReader reader)
    {
      try
      {
        int fileVersion = reader.ReadInt32();
        switch (fileVersion)
        {
          case 1:
            this.Deserialize1(reader);
            break;
          case 2:
            this.Deserialize2(reader);
            break;
          case 3:
            this.Deserialize3(reader);
            break;
          case 4:
            this.Deserialize4(reader);
            break;
        }
        // Older files kept invert levels and iteration flags on nodes; they are copied onto each
        // pipe's own start and end fields here.
        if (fileVersion <= 3)
          MapNodeIterationToPipe();
        // A result list whose entries hold no sewers counts as unanalysed, so a stored state
        // claiming results is reset.
        if (Result.SelectMany(res => res.SewerList).Count() == 0)
          State = ProjectStateEnum.Initial;
      }
      finally
      {
        // Runs even when reading throws, so pipes whose end nodes were not resolved are dropped
        // from a partly loaded project.
        RemoveCorruptedPipe();
      }
    }

    /// <summary>
    /// Add throws on a duplicate node Mark, so node marks must be unique for the legacy mapping.
    /// </summary>
    private Dictionary<string, Node> NodeDict()
    {
      var d = new Dictionary<string, Node>();
      foreach (var node in Nodes.Record)
      {
        d.Add(node.Mark, node);
      }
      return d;
    }

    /// <summary>
    /// Throws KeyNotFoundException if a pipe names a node mark that is absent; this runs before
    /// RemoveCorruptedPipe.
    /// </summary>
    private void MapNodeIterationToPipe()
    {
      var nodeDict = NodeDict();

      for (int i = 0; i < Sewers.Count; i++)
      {
        Sewers.Record[i].StartInvertLevel = nodeDict[Sewers.Record[i].FromNode].ILLegacy;
        Sewers.Record[i].IterateStartIL = nodeDict[Sewers.Record[i].FromNode].IterateILLegacy;
        Sewers.Record[i].EndInvertLevel = nodeDict[Sewers.Record[i].ToNode].ILLegacy;
        Sewers.Record[i].IterateEndIL = nodeDict[Sewers.Record[i].ToNode].IterateILLegacy;
      }
    }

    /// <summary>
    /// Version 4 has the same layout as version 3.
    /// </summary>
    private void Deserialize4(BinaryReader reader) => this.Deserialize3(reader);

    private void Deserialize1(BinaryReader reader)
    {
      this.TraceInfo.Deserialize(reader);
      this.Nodes.Deserialize(reader);
      this.Sewers.Deserialize(reader);
      // The bool is the IsAnalyzed flag written by SerializeVer1; when false, no result follows.
      if (!reader.ReadBoolean())
        return;
      DALSARIO.SewNet.SewNetEngine.Result result = new DALSARIO.SewNet.SewNetEngine.Result();
      result.Deserialize(reader);
      this.Result.Add(result);
    }

    private void Deserialize2(BinaryReader reader)
    {
      this.TraceInfo.Deserialize(reader);
      this.Nodes.Deserialize(reader);
      this.Sewers.Deserialize(reader);
      if (!reader.ReadBoolean())
        return;
      // Replaces the list created by the constructor instead of appending to it.
      this.Result = reader.DeserializeListWithTypes<DALSARIO.SewNet.SewNetEngine.Result>();
    }

    private void Deserialize3(BinaryReader reader)
    {
      this.Deserialize2(reader);
      // Read after the version-2 body, matching the order in SerializeVer3.
      this.State = (ProjectStateEnum) reader.ReadInt32();
    }

    public void CopyTo(Project target) => DALSARIO.Utilities.Interface.Copy.CopyObject<Project>(this, target);

    public void CopyFrom(Project source) => DALSARIO.Utilities.Interface.Copy.CopyObject<Project>(source, this);

    public Parameter Parameter { get; private set; }

    public bool IsDirty { get; private set; }

    /// <summary>
    /// With resetResult, results, drains and state are cleared and ProjectChanged is raised, so
    /// listeners see the project lose its analysis.
    /// </summary>
    public void SetDirty(bool resetResult)
    {
      this.IsDirty = true;
      if (resetResult)
      {
        this.Result = new List<DALSARIO.SewNet.SewNetEngine.Result>();
        this.Drains = new List<ElementGeometry>();
        this.State = ProjectStateEnum.Initial;
        EventHandler projectChanged = this.ProjectChanged;
        if (projectChanged != null)
          projectChanged(this, EventArgs.Empty);
      }
      // IsMiTS is defined as false in this class, so the feedback message step is passed over.
      if (!Project.IsMiTS)
        return;
      this.SendFeedbackMessage(string.Format("Dirty:Sewerage={0}", this.IsDirty));
    }

    public void SetDirty() => this.SetDirty(true);

    public void ResetDirty()
    {
      this.IsDirty = false;
      if (!Project.IsMiTS)
        return;
      this.SendFeedbackMessage(string.Format("Dirty:Sewerage={0}", this.IsDirty));
    }

    private void SendFeedbackMessage(string msg)
    {
    }

    public string FilePath { get; set; }

    /// <summary>
    /// ProjectPath, ProjectName and ParamFile are all derived from FilePath; for a.sew ParamFile is
    /// a.param in the same folder.
    /// </summary>
    public string ProjectPath => Path.GetDirectoryName(this.FilePath);

    public string ProjectName => Path.GetFileNameWithoutExtension(this.FilePath);

    public string ParamFile => Path.ChangeExtension(this.FilePath, Project.ParamExt);

    public event EventHandler ProjectChanged;

    /// <summary>
    /// Only the first result is checked, whereas Deserialize counts sewers across all results.
    /// </summary>
    public bool IsAnalyzed => this.Result != null && this.Result.Count > 0 && this.Result[0].SewerList.Count > 0;

    /// <summary>
    /// Finds nodes where an incoming and outgoing pipe meet at too sharp an angle, mapping each
    /// such node to its smallest angle below Parameter.SewNetDesign.AngleInletOutlet.
    /// </summary>
    public Dictionary<Node, double> InletOutletAngleChecking()
    {
      var dictionary = new Dictionary<Node, double>();
      var angleInletOutlet = this.Parameter.SewNetDesign.AngleInletOutlet;
      for (int index1 = 0; index1 < Nodes.Count; ++index1)
      {
        var node = Nodes.Record[index1];
        List<Sewer> toSewers = Sewers.Record.FindAll(s => s.ToNode == node.Mark);
        List<Sewer> fromSewers = Sewers.Record.FindAll(s => s.FromNode == node.Mark);
        for (int index2 = 0; index2 < toSewers.Count; ++index2)
        {
          var line = toSewers[index2].Line;
          for (int index3 = 0; index3 < fromSewers.Count; ++index3)
          {
            var l = fromSewers[index3].Line;
            // Reversing the incoming line makes both lines point away from the node, so a straight
            // run through the node measures 180 and a pipe doubling back measures near 0.
            double angle = line.Reverse().AngleD(l);
            // Folds the angle into 0 to 180; for example 270 becomes 90.
            if (angle > 180.0)
              angle = 360.0 - angle;
            if (angle < angleInletOutlet)
            {
              // Only the smallest angle among all inlet and outlet pairs at a node is kept.
              if (dictionary.Keys.Contains(node))
              {
                if (dictionary[node] > angle)
                  dictionary[node] = angle;
              }
              else
                dictionary.Add(node, angle);
            }
          }
        }
      }
      return dictionary;
    }

    /// <summary>
    /// Copies engine results onto the project sewers, matching each by its start and end node
    /// marks.
    /// </summary>
    public void UpdateToProject()
    {
      var pipes = Result.SelectMany(res => res.SewerList).ToList();
      foreach (var ptper in Sewers.Record)
      {
        Sewer ppp = ptper;
        //Instead of pipe mark, I use startnode andendnode as main key
        //because pipe mark cannot distinguish between multilevel pipe at same location
        var pipe = pipes.Single(pp => pp.StartNode.Mark == ppp.FromNode && pp.EndNode.Mark == ppp.ToNode);
        // Gradient is stored as its inverse, and invert levels are divided by 1000 to undo the
        // scaling used in GetEngineSewers.
        ppp.UpdateFromEngine(pipe.PE, pipe.DiameterInMM, 1 / pipe.Gradient, pipe.StartNodeIL.InvertLevel / 1000, pipe.EndNodeIL.InvertLevel / 1000);
      }
    }

    /// <summary>
    /// Builds engine sewers from the project, computes population equivalent over the built
    /// systems, and then sizes force mains; project sewers whose diameter is chosen here are
    /// updated in place.
    /// </summary>
    public List<DALSARIO.SewNet.SewNetEngine.Sewer> GetEngineSewers()
    {
      var proj = this;
            List<ManHole> manholes = new List<ManHole>();
            for (int index = 0; index < proj.Nodes.Count; ++index)
            {
                var node = proj.Nodes.Record[index];
                ManHole manHole = new ManHole(node.Mark)
                {
                    DepthBelowInvert = node.DepthBelowInvert * 1000.0,
                    GroundLevel = node.GroundLevel * 1000.0,
                    Position = node.Position
                };
                manholes.Add(manHole);
            }
            List<DALSARIO.SewNet.SewNetEngine.Sewer> sewerList = new List<DALSARIO.SewNet.SewNetEngine.Sewer>();
            for (int index = 0; index < proj.Sewers.Count; ++index)
            {
                var sewer = proj.Sewers.Record[index];
                // Find returns null when no node has the given mark.
                var sewerStartNode = manholes.Find(mh => mh.Mark == sewer.FromNode);
                var sewerEndNode = manholes.Find(mh => mh.Mark == sewer.ToNode);
                // Pipe type lookup by name; a sewer whose type is missing from the catalogue has
                // no pipe data for the properties read below.
                var pipe = proj.Parameter.SewNetPipeTypes.PipesList.Find(pt => pt.Type == sewer.PipeType);

                DALSARIO.SewNet.SewNetEngine.Sewer sewer2 = new DALSARIO.SewNet.SewNetEngine.Sewer(sewerStartNode, sewerEndNode, new InvertLevelIterateConfig(sewer.IterateStartIL, sewer.StartInvertLevel * 1000.0), new InvertLevelIterateConfig(sewer.IterateEndIL, sewer.EndInvertLevel * 1000.0), new SewerPhysicalProperties()
                {
                    PipeType = sewer.PipeType,
                    AverageFlowDensity = proj.Parameter.SewNetDesign.AverageFlowDensity,
                    GravityConstant = 9.81,
                    HazenWilliam_OldPipe = pipe.HazenWilliams_OldPipe,
                    HazenWilliam_NewPipe = pipe.HazenWilliams_NewPipe,
                    ManningCoefficient_OldPipe = pipe.Manning_OldPipe,
                    ManningCoefficient_NewPipe = pipe.Manning_NewPipe,
                    RoughnessCoefficient_OldPipe = pipe.ColeBrookWhite_OldPipe,
                    RoughnessCoefficient_NewPipe = pipe.ColeBrookWhite_NewPipe,
                    Viscosity = proj.Parameter.SewNetDesign.SewageProperties.Viscosity
                }, proj.Parameter.SewNetPipeTypes.Equation, proj.Parameter.SewNetDesign);
                sewer2.PE = sewer.PE;
                sewer2.FixBranchSize = !sewer.IterateDiameter;
                sewer2.FixGradient = !sewer.IterateInverseGradient;
                sewer2.DiameterInMM = sewer.Diameter;
                var diameterSet = pipe.Diameters.SingleOrDefault(d => d.InnerPipeDiameter == sewer.Diameter);
                // A diameter missing from the pipe type's catalogue gets a thickness of 0.
                sewer2.Thickness = diameterSet?.Thickness ?? 0.0;
                // Converts the inverse gradient to a gradient, e.g. 200 gives 0.005.
                sewer2.Gradient = 1 / sewer.InverseGradient;
                sewer2.Mark = sewer.Mark;
                sewer2.PipeType = sewer.PipeType;
                sewer2.PeakFlowCoef = proj.Parameter.SewNetPipeTypes.PeakFactorCoef;
                sewerList.Add(sewer2);
            }
            // PECalculator works on the systems built from sewerList, so PE is set before the
            // force-main pass below reads it.
            var sewerSystems = new SewerSystemFactory().BuildSystems(sewerList);
      new PECalculator().Compute(sewerSystems);
      foreach (var sewerSystem in sewerSystems)
      {
                sewerSystem.DepthFirstTraverse(s =>
                {
                    // Matches back to the project sewer by Mark, and Single throws unless exactly
                    // one sewer has that mark.
                    var sewer2 = proj.Sewers.Record.Single(sw => sw.Mark == s.Mark);
                    ((DALSARIO.SewNet.SewNetEngine.Sewer)s).SetSewerType(sewer2.Type);
                    if (sewer2.Type != DALSARIO.SewNet.SewNetEngine.Sewer.SewerTypes.ForceMain)
                        return;
                    DALSARIO.SewNet.SewNetEngine.ForceMain.ForceMainCalculator forceMainCalculator = new DALSARIO.SewNet.SewNetEngine.ForceMain.ForceMainCalculator(s, sewer2.ForceMainPropreties, Parameter.SewNetDesign, proj.Parameter.SewNetPipeTypes.PipesList.Single(p => p.Type == sewer2.PipeType));
                    var sewerType = (s.SewerType as ForceMainSewerType);
                    sewerType.Properties = sewer2.ForceMainPropreties;
                    // Without a storage well, a force main fed by exactly one sewer takes its pump
                    // head from the remaining pressure head computed for that upstream sewer.
                    if (!sewer2.ForceMainPropreties.UseStorageWell)
                    {
                        var sews = sewerList.Where(sw => sw.EndNode == s.StartNode);
                        if (sews.Count() == 1)
                        {
                            var sew = sews.Single();
                            sewer2.ForceMainPropreties.PumpHead = sew.PumpFlow;
                            (s.SewerType as ForceMainSewerType).Properties.PumpHead = new ForceMainCalculator(sew, (sew.SewerType as ForceMainSewerType).Properties, Parameter.SewNetDesign, proj.Parameter.SewNetPipeTypes.PipesList.Single(p => p.Type == sewer2.PipeType)).RemainingPressureHead(sew.Gradient);
                        }
                    }
                    // Catalogue diameters are tried in order, and the first one meeting the design
                    // parameters is kept; a fixed-diameter sewer tries only its own size.
                    var diameters = proj.Parameter.SewNetPipeTypes.PipesList.Single(p => p.Type == s.PipeType).Diameters.Select(d => d.InnerPipeDiameter);
                    if (!sewer2.IterateDiameter)
                        diameters = diameters.Where(d => d == sewer2.Diameter);
                    foreach (var diameter in diameters)
                    {
                        // If no diameter satisfies the parameters, the engine sewer keeps the last
                        // one tried and the project sewer is left as it was.
                        s.DiameterInMM = diameter;
                        if (forceMainCalculator.SatisfiesParameters(Parameter))
                        {
                            if (sewer2.Diameter == diameter)
                                break;
                            else
                            {
                                sewer2.Diameter = diameter;
                                break;//Set and break, do not recalculate
                            }
                        }
                    }
                    // Fixed so later engine sizing does not change the diameter chosen here.
                    s.FixBranchSize = true;
                    sewerType.Velocity = forceMainCalculator.PipeVelocity();
                    sewerType.MaxGradient = forceMainCalculator.MaxGradient();
                    sewerType.MinGradient = forceMainCalculator.MinGradient();
                });
      }
      return sewerList;
    }

    /// <summary>
    /// Suppresses undo points while true; switching it back to false takes one undo point for the
    /// whole batch.
    /// </summary>
    public bool BatchUpdate
    {
      get => this.batchUpadte;
      set
      {
        if (this.batchUpadte == value)
          return;
        this.batchUpadte = value;
        if (this.batchUpadte || this == null)
          return;
        this.SetUndoPoint("Batch update");
      }
    }

    private UndoRedo<Project> unredo { get; set; }

    /// <summary>
    /// Must run before SetUndoPoint, CanUndo, CanRedo, Undo or Redo, since they all use the history
    /// created here.
    /// </summary>
    public void InitiateUndoRedo()
    {
      this.unredo = new UndoRedo<Project>(Project.UndoRedoCount);
      // Result is detached during the copy and restored afterwards, so the Original snapshot is
      // built while Result is null.
      var result = this.Result;
      this.Result = null;
      var project = new Project(this.Parameter);
      project.CopyFrom(this);
      this.Result = result;
      this.unredo.SetUndoPoint(project, "Original");
    }

    /// <summary>
    /// Calls SetDirty, so every undo point also clears analysis results and raises ProjectChanged.
    /// </summary>
    public void SetUndoPoint(string desc)
    {
      if (this.BatchUpdate)
        return;
      this.SetDirty();
      var project = new Project(this.Parameter);
      project.CopyFrom(this);
      this.unredo.SetUndoPoint(project, desc);
    }

    public bool CanUndo
    {
      get => this.unredo.CanUndo;
    }

    public bool CanRedo
    {
      get => this.unredo.CanRedo;
    }

    public bool Undo()
    {
      string str;
      return this.Undo(out str);
    }

    /// <summary>
    /// The current TraceInfo is saved and restored around CopyFrom, so tracing info is not rolled
    /// back by undo.
    /// </summary>
    public bool Undo(out string desc)
    {
      if (!this.CanUndo)
      {
        desc = string.Empty;
        return false;
      }
      var project = this.unredo.Undo(out desc);
      var traceInfo = new TracingInfo(this);
      traceInfo.CopyFrom(this.TraceInfo);
      this.CopyFrom(project);
      this.TraceInfo.CopyFrom(traceInfo);
      return true;
    }

    public bool Redo()
    {
      string str;
      return this.Redo(out str);
    }

    /// <summary>
    /// Same steps as Undo, restoring TraceInfo after the project copy.
    /// </summary>
    public bool Redo(out string desc)
    {
      if (!this.CanRedo)
      {
        desc = string.Empty;
        return false;
      }
      var project = this.unredo.Redo(out desc);
      var traceInfo = new TracingInfo(this);
      traceInfo.CopyFrom(this.TraceInfo);
      this.CopyFrom(project);
      this.TraceInfo.CopyFrom(traceInfo);
      return true;
    }

    public static bool IsMiTS => false;

    /// <summary>
    /// Looks up the platforms file named after the project with a .pfs extension, in an Earthworks
    /// folder beside the project folder, and returns the lowest platform height at pt.
    /// </summary>
    public static bool GetHeightFromPlatforms(Project proj, PointD pt, out double height)
    {
            var factory = new SharedDataFactory();
      var path1 = Path.Combine(Path.GetDirectoryName(proj.ProjectPath), "Earthworks");
      var fileName = Path.ChangeExtension(Path.GetFileName(proj.FilePath), "pfs");
      var color = Color.Empty;
      double rotation = 0.0;
      var path2 = Path.Combine(path1, fileName);
      var platforms = factory.LoadEW3DPlatforms(path2, ref color, ref rotation);
      // On a load failure the user is shown an error and height is 0.
      height = 0;
      if (platforms == null)
      {
        MessageBox.Show("Error opening earthworks platforms!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return false;
      }
      // Starts at MaxValue so Math.Min keeps the lowest height among the platforms that contain
      // pt.
      height = double.MaxValue;
      var flag = false;
      for (var index1 = 0; index1 < platforms.Count; ++index1)
      {
        var polygonD = new PolygonD();
        for (var index2 = 0; index2 < platforms[index1].Points.Count; ++index2)
          polygonD.Add((PointD) platforms[index1].Points[index2]);
        var polygon = polygonD.ReturnCounterClockWise();
        // The platform outline is made counter-clockwise and resized by 50 before the containment
        // test, so points near its edge can still count.
        polygon.Resize(50.0);
        if (polygon.Contains(pt))
        {
          var plane3D = new Plane3D();
          plane3D.Pt1 = platforms[index1].Points[0];
          plane3D.Pt2 = platforms[index1].Points[1];
          // The plane uses points 0 and 1, then point 2 when those differ in Z, or the last point
          // when they share a Z; a two-point platform leaves Pt3 unset.
          var flag2 = plane3D.Pt1.Z == plane3D.Pt2.Z;
          for (var index3 = 2; index3 < platforms[index1].Points.Count; ++index3)
          {
            if (!flag2 || index3 == platforms[index1].Points.Count - 1)
            {
              plane3D.Pt3 = platforms[index1].Points[index3];
              break;
            }
          }
          // Heights are rounded to three decimals.
          height = Math.Min(height, Math.Round(plane3D.GetZ(pt), 3));
          flag = true;
        }
      }
      if (flag)
        return true;
      // No containing platform means a false return with height 0.
      height = 0.0;
      return false;
    }

    /// <summary>
    /// Sets each node's ground level to the lowest height of the platforms containing it, read from
    /// the same .pfs file as GetHeightFromPlatforms.
    /// </summary>
    public static void SyncPlatform(Project proj)
    {
            var factory = new SharedDataFactory();
      var path1 = Path.Combine(Path.GetDirectoryName(proj.ProjectPath), "Earthworks");
      var fileName = Path.ChangeExtension(Path.GetFileName(proj.FilePath), "pfs");
      var color = Color.Empty;
      double rotation = 0.0;
      var path2 = Path.Combine(path1, fileName);
      var platforms = factory.LoadEW3DPlatforms(path2, ref color, ref rotation);
      if (platforms == null)
      {
        MessageBox.Show("Error opening earthworks platforms!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      else
      {
        var polygonList = new List<PolygonD>();
        for (var index1 = 0; index1 < platforms.Count; ++index1)
        {
          var polygonD = new PolygonD();
          for (var index2 = 0; index2 < platforms[index1].Points.Count; ++index2)
            polygonD.Add((PointD) platforms[index1].Points[index2]);
          polygonList.Add(polygonD);
        }
        for (var index3 = 0; index3 < proj.Nodes.Count; ++index3)
        {
          var pt = new PointD(proj.Nodes.Record[index3].PosX, proj.Nodes.Record[index3].PosY);
          double val1 = double.MaxValue;
          for (var index4 = 0; index4 < polygonList.Count; ++index4)
          {
            if (polygonList[index4].Contains(pt))
            {
              var polygon3D = new Polygon3D();
              // Height comes from a polygon over all platform points rather than a three-point
              // plane.
              polygon3D.PtList.AddRange(platforms[index4].Points);
              val1 = Math.Min(Math.Round(polygon3D.GetZ(pt), 3), val1);
            }
          }
          // Nodes outside every platform keep their current ground level.
          if (val1 != double.MaxValue)
            proj.Nodes.Record[index3].GroundLevel = val1;
        }
      }
    }
  }
}
