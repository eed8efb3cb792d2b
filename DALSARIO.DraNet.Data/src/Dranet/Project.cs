/*
 * Holds one drainage network (nodes, drains, catchments, tracing info and design results) and runs
 * the work around it: versioned binary save and load, dirty tracking, a bounded undo/redo history,
 * platform heights from an earthworks file, and the drain design run. Edits reach the history
 * through SetUndoPoint, which marks the project dirty and so drops any results before it copies
 * the model. RunDesign converts the model into engine drains and sumps through Convert, designs
 * each group of drains, stores one result per group in OutputResult and copies the designed values
 * back into the drains. Load reads fields in the same appended order the serializers write them,
 * then repairs old files and drops drains whose end nodes are missing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DALSARIO.DataSharing.Algorithm;
using DALSARIO.Dranet.DranetEngine;
using DALSARIO.Parameters;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Helper;
using DALSARIO.Utilities.Interface;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DALSARIO.NodeBranchCompute.Boost;
using DALSARIO.Geometry;

namespace DALSARIO.Dranet.Data
{
    using Parameters = DALSARIO.Parameters;
    using Parameter = DALSARIO.Parameters.Parameter;

    public class Project : IMESSerialize, IMESCopy<Project>
    {
        #region Properties

        /// <summary>
        /// NaN marks the four coefficients as not yet set; they are written from format 8 on, and a
        /// NaN CoefA2 read back is replaced from the first entry of location2.coef.
        /// </summary>
        public double CoefA2 { get; set; } = double.NaN;
        public double CoefB2 { get; set; } = double.NaN;
        public double CoefC2 { get; set; } = double.NaN;
        public double CoefD2 { get; set; } = double.NaN;
        /// <summary>
        /// Starts as NaN and is stored only from format 10 on, as the last value in the stream.
        /// </summary>
        public double CCF { get; set; } = double.NaN;

        /// <summary>
        /// Some such info to be traced
        /// </summary>
        public TracingInfo TraceInfo { get; set; }

        /// <summary>
        /// All the nodes
        /// </summary>
        public Nodes Nodes { get; set; }

        /// <summary>
        /// All drains
        /// </summary>
        public Drains Drains { get; set; }

        /// <summary>
        /// All catchments
        /// </summary>
        public Catchments Catchments { get; set; }

        /// <summary>
        /// Output result
        /// </summary>
        public List<Result> OutputResult { get; set; }

        /// <summary>
        /// The location detail
        /// </summary>
        public PondCAD.Engine.IDF.FCDetail Location
        {
            get { return location; }
            set
            {
                // Every drain recomputes its rainfall intensity before the undo point is taken, so
                // the snapshot holds intensities that match the new location; SetUndoPoint reads
                // the history, so InitiateUndoRedo must have run before this setter is used.
                location = value;
                for (int i = 0; i < Drains.Record.Count; i++)
                    Drains.Record[i].UpdateRainfallIntensity();
                SetUndoPoint("Update location");
            }
        }
        /// <summary>
        /// The field starts at the first FC4UrbanCentre entry without going through the setter, so
        /// a new project gets no undo point or intensity update; the loaders also write this field
        /// directly.
        /// </summary>
        private PondCAD.Engine.IDF.FCDetail location = PondCAD.Engine.IDF.FC4UrbanCentre.Instance.List[0];

        /// <summary>
        /// Works like Location for the second location list: changing it recomputes every drain's
        /// rainfall intensity and records an undo point.
        /// </summary>
        public PondCAD.Engine.IDF_MSMA2.FCDetail Location2
        {
            get { return location2; }
            set
            {
                location2 = value;
                for (int i = 0; i < Drains.Record.Count; i++)
                    Drains.Record[i].UpdateRainfallIntensity();
                SetUndoPoint("Update location");
            }
        }
        private PondCAD.Engine.IDF_MSMA2.FCDetail location2 = PondCAD.Engine.IDF_MSMA2.FC4UrbanCentre.Instance.List[0];

        /// <summary>
        /// Stored as an int from format 6 on; after loading it is forced back to Initial when no
        /// result holds any drain.
        /// </summary>
        public ProjectStateEnum State { get; set; }

        /// <summary>
        /// Raised only by SetDirty when results are reset, after OutputResult has been replaced and
        /// State set to Initial.
        /// </summary>
        public event EventHandler ProjectChanged;
        #endregion

        #region Initialization

        public Project()
            : this(new Parameters.Parameter())
        { }

        /// <summary>
        /// The given Parameter object is kept as it is, so projects built from it, such as undo
        /// snapshots, share it; each collection gets a back reference to this project.
        /// </summary>
        public Project(Parameter para)
        {
            //initialization
            IsDirty = false;
            Parameter = para;
            TraceInfo = new TracingInfo(this);
            Nodes = new Nodes(this);
            Drains = new Drains(this);
            Catchments = new Catchments(this);
            OutputResult = new List<Result>();
            State = ProjectStateEnum.Initial;
        }

        #endregion

        #region Serialization/Serializable

        /// <summary>
        /// The format number written at the head of every saved stream; Serialize selects its
        /// writer from this value.
        /// </summary>
        internal int Version { get { return 10; } }

        /// <summary>
        /// Each writer calls the one before it and then appends its own fields, so the version-10
        /// stream reads: version int, trace info, nodes, drains, catchments, analyzed flag, typed
        /// result list when analyzed, Location text, State int, Location2 text, four coefficients,
        /// CCF.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Version);
            switch (Version)
            {
                case 4:
                    SerializeVer4(writer);
                    break;
                case 5:
                    SerializeVer5(writer);
                    break;
                case 6:
                    SerializeVer6(writer);
                    break;
                case 7:
                    SerializeVer7(writer);
                    break;
                case 8:
                    SerializeVer8(writer);
                    break;
                case 9:
                    SerializeVer9(writer);
                    break;
                case 10:
                    SerializeVer10(writer);
                    break;
                default:
                    SerializeVer6(writer);
                    break;
            }
        }

        /// <summary>
        /// Appends CCF after the full version-9 content; Deserialize10 reads it back last.
        /// </summary>
        private void SerializeVer10(BinaryWriter writer)
        {
            SerializeVer9(writer);
            writer.Write(CCF);
        }

        private void SerializeVer9(BinaryWriter writer)
        {
            SerializeVer8(writer);
        }

        /// <summary>
        /// Writes the coefficients in the order A, B, C, D, which Deserialize8 reads back in the
        /// same order.
        /// </summary>
        private void SerializeVer8(BinaryWriter writer)
        {
            SerializeVer7(writer);
            writer.Write(CoefA2);
            writer.Write(CoefB2);
            writer.Write(CoefC2);
            writer.Write(CoefD2);
        }

        /// <summary>
        /// Location2 is stored as its display text; Deserialize7 finds it again by comparing
        /// ToString values.
        /// </summary>
        private void SerializeVer7(BinaryWriter writer)
        {
            SerializeVer6(writer);
            writer.Write(Location2.ToString());
        }

        /// <summary>
        /// State goes after the version-5 block as an int; Deserialize6 casts it back to the enum.
        /// </summary>
        private void SerializeVer6(BinaryWriter writer)
        {
            SerializeVer5(writer);
            // version 6 added
            writer.Write((int)State);
        }

        /// <summary>
        /// The analyzed flag tells the reader whether a typed result list follows; no result data
        /// is written when IsAnalyzed is false.
        /// </summary>
        private void SerializeVer5(BinaryWriter writer)
        {
            // version 5 added
            TraceInfo.Serialize(writer);
            Nodes.Serialize(writer);
            Drains.Serialize(writer);
            Catchments.Serialize(writer);
            writer.Write(IsAnalyzed);
            // version 5 changed
            if (IsAnalyzed)
                SerializeHelper.SerializeWithTypes(OutputResult, writer);
            // version from 1 up
            writer.Write(Location.ToString());
        }

        /// <summary>
        /// Unlike version 5, only the first result is written, and without type information.
        /// </summary>
        private void SerializeVer4(BinaryWriter writer)
        {
            TraceInfo.Serialize(writer);
            Nodes.Serialize(writer);
            Drains.Serialize(writer);
            Catchments.Serialize(writer);
            writer.Write(IsAnalyzed);
            if (IsAnalyzed)
                OutputResult[0].Serialize(writer);
            // version from 1 up
            writer.Write(Location.ToString());
        }

        /// <summary>
        /// A drain counts as corrupted when either end node property is null; the matches are
        /// collected into a list first so that removing them does not change the sequence being
        /// enumerated.
        /// </summary>
        private void RemoveCorruptedPipe()
        {
            // Remove invalid pipes
            Drains.Record.Where(pp => pp.FromNodeProperty == null || pp.ToNodeProperty == null)
                .ToList()
                .ForEach(pipe => Drains.Record.Remove(pipe));
        }


        /// <summary>
        /// The finally block removes corrupted drains even when reading throws; the exception still
        /// reaches the caller afterwards.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            try
            {
                // A version number that no case matches reads nothing more, leaving the project as
                // it was before the call.
                int ver = reader.ReadInt32();
                switch (ver)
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
                    case 10:
                        Deserialize10(reader);
                        break;
                }

                // Files of format 8 or older get their drain start and end invert levels copied
                // from the connected nodes by MapNodeIterationToPipe.
                if (ver <= 8)
                {
                    MapNodeIterationToPipe();
                }

                //为了防止人工染指数据
                if (OutputResult.SelectMany(res => res.DrainList).Count() == 0)
                {
                    State = ProjectStateEnum.Initial;
                }
            }
            finally
            {
                // Runs last so that drains left with a missing end node are dropped whether
                // loading succeeded or not.
                RemoveCorruptedPipe();
            }
        }
        /// <summary>
        /// Maps node Mark to node; Dictionary.Add throws ArgumentException if two nodes share a
        /// mark.
        /// </summary>
        private Dictionary<string, Node> NodeDict()
        {
            var map = new Dictionary<string, Node>();
            foreach (var node in Nodes.Record)
            {
                map.Add(node.Mark, node);
            }
            return map;
        }

        /// <summary>
        /// For each drain, copies ILLegacy and ILIterate of its FromNode into the start levels and
        /// those of its ToNode into the end levels; a mark with no node throws
        /// KeyNotFoundException.
        /// </summary>
        private void MapNodeIterationToPipe()
        {
            var nodeDict = NodeDict();
            for (int i = 0; i < Drains.Count; i++)
            {
                Drains.Record[i].StartInvertLevel = nodeDict[Drains.Record[i].FromNode].ILLegacy;
                Drains.Record[i].IterateStartIL = nodeDict[Drains.Record[i].FromNode].ILIterate;
                Drains.Record[i].EndInvertLevel = nodeDict[Drains.Record[i].ToNode].ILLegacy;
                Drains.Record[i].IterateEndIL = nodeDict[Drains.Record[i].ToNode].ILIterate;
            }
        }

        /// <summary>
        /// Format 1 carries no results, so OutputResult is replaced by an empty list.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            TraceInfo.Deserialize(reader);
            Nodes.Deserialize(reader);
            Drains.Deserialize(reader);
            Catchments.Deserialize(reader);
            OutputResult = new List<Result>();
        }

        /// <summary>
        /// Format 2 always holds exactly one result, with no flag in front of it.
        /// </summary>
        private void Deserialize2(BinaryReader reader)
        {
            // further more, version 2, one output result
            Deserialize1(reader);
            var result = new Result();
            result.Deserialize(reader);
            OutputResult.Add(result);

        }

        /// <summary>
        /// From format 3 on, a boolean before the result tells whether one is stored; when it is
        /// false, OutputResult keeps its current contents.
        /// </summary>
        private void Deserialize3(BinaryReader reader)
        {
            // version 3 added
            TraceInfo.Deserialize(reader);
            Nodes.Deserialize(reader);
            Drains.Deserialize(reader);
            Catchments.Deserialize(reader);
            if (reader.ReadBoolean())
            {
                var result = new Result();
                result.Deserialize(reader);
                OutputResult.Add(result);
            }
        }

        /// <summary>
        /// Format 4 adds the location text after the optional result.
        /// </summary>
        private void Deserialize4(BinaryReader reader)
        {
            TraceInfo.Deserialize(reader);
            Nodes.Deserialize(reader);
            Drains.Deserialize(reader);
            Catchments.Deserialize(reader);
            if (reader.ReadBoolean())
            {
                var result = new Result();
                result.Deserialize(reader);
                OutputResult.Add(result);
            }
            // The location is matched by its ToString text; when no entry matches, the first
            // FC4UrbanCentre entry is used, so a renamed or removed location never leaves the
            // field null.
            string loc = reader.ReadString();
            var allLocations = PondCAD.Engine.IDF.FC4UrbanCentre.Instance.List.ToList();
            var floc = allLocations.Find(a => a.ToString() == loc);
            location = floc == null ? allLocations[0] : floc;
        }

        /// <summary>
        /// Format 5 stores results as a typed list that replaces OutputResult only when the flag is
        /// true.
        /// </summary>
        private void Deserialize5(BinaryReader reader)
        {
            // changed for version 5
            TraceInfo.Deserialize(reader);
            Nodes.Deserialize(reader);
            Drains.Deserialize(reader);
            Catchments.Deserialize(reader);
            if (reader.ReadBoolean())
                OutputResult = SerializeHelper.DeserializeListWithTypes<Result>(reader);
            string loc = reader.ReadString();
            var allLocations = PondCAD.Engine.IDF.FC4UrbanCentre.Instance.List.ToList();
            var floc = allLocations.Find(a => a.ToString() == loc);
            location = floc == null ? allLocations[0] : floc;
        }

        /// <summary>
        /// Reads the format-5 block, then the State int.
        /// </summary>
        private void Deserialize6(BinaryReader reader)
        {
            Deserialize5(reader);
            State = (ProjectStateEnum)reader.ReadInt32();
        }

        /// <summary>
        /// Location2 is looked up in the second FC4UrbanCentre list with the same text match and
        /// first-entry fallback as Location.
        /// </summary>
        private void Deserialize7(BinaryReader reader)
        {
            Deserialize6(reader);
            string loc = reader.ReadString();
            var allLocations = PondCAD.Engine.IDF_MSMA2.FC4UrbanCentre.Instance.List.ToList();
            var floc = allLocations.Find(a => a.ToString() == loc);
            location2 = floc == null ? allLocations[0] : floc;
        }

        /// <summary>
        /// Reads the four coefficients written by SerializeVer8.
        /// </summary>
        private void Deserialize8(BinaryReader reader)
        {
            Deserialize7(reader);

            CoefA2 = reader.ReadDouble();
            CoefB2 = reader.ReadDouble();
            CoefC2 = reader.ReadDouble();
            CoefD2 = reader.ReadDouble();
            
            // Only CoefA2 is tested: a NaN there replaces all four values with λ, K, θ and ƞ from
            // the first entry of location2.coef.
            if (double.IsNaN(CoefA2))
            {
                CoefA2 = location2.coef.First().Value.λ;
                CoefB2 = location2.coef.First().Value.K;
                CoefC2 = location2.coef.First().Value.θ;
                CoefD2 = location2.coef.First().Value.ƞ;
            }
        }

        /// <summary>
        /// Reads the format-9 content, then CCF.
        /// </summary>
        private void Deserialize10(BinaryReader reader)
        {
            Deserialize9(reader);
            CCF = reader.ReadDouble();
        }

        /// <summary>
        /// Format 9 has the same content as format 8.
        /// </summary>
        private void Deserialize9(BinaryReader reader)
        {
            Deserialize8(reader);
        }

        #endregion

        #region Copyable
        /// <summary>
        /// Both copy directions hand the work to Copy.CopyObject; undo, redo and InitiateUndoRedo
        /// use CopyFrom to take and restore snapshots.
        /// </summary>
        public void CopyTo(Project target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(Project source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion

        #region Modified flag

        /// <summary>
        /// The parameter used to compute
        /// </summary>
        public Parameters.Parameter Parameter { get; private set; }

        /// <summary>
        /// Determine whether current system is modified
        /// </summary>
        public bool IsDirty { get; private set; }

        /// <summary>
        /// Always sets IsDirty; with resetResult true it also discards results, sets State to
        /// Initial and raises ProjectChanged, so listeners hear only about changes that clear
        /// results.
        /// </summary>
        public void SetDirty(bool resetResult)
        {
            IsDirty = true;
            if (resetResult)
            {
                OutputResult = new List<Result>();
                State = ProjectStateEnum.Initial;
                if (ProjectChanged != null)
                    ProjectChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Always resets results, so any call marks the project unanalyzed.
        /// </summary>
        public void SetDirty()
        {
            SetDirty(true);
            if (IsMiTS)
                SendFeedbackMessage("Dirty:Drainage=" + IsDirty.ToString());
        }

        /// <summary>
        /// Clears only the flag; results and State stay as they are.
        /// </summary>
        public void ResetDirty()
        {
            IsDirty = false;
            if (IsMiTS)
                SendFeedbackMessage("Dirty:Drainage=" + IsDirty.ToString());
        }

        private void SendFeedbackMessage(string msg)
        {
        }

        #endregion

        #region Paths

        /// <summary>
        /// The project file path
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// The project path
        /// </summary>
        public string ProjectPath
        {
            // With a null FilePath these path properties return null, as Path methods do for null
            // input.
            get { return Path.GetDirectoryName(FilePath); }
        }

        /// <summary>
        /// The project name
        /// </summary>
        public string ProjectName
        {
            get { return Path.GetFileNameWithoutExtension(FilePath); }
        }

        /// <summary>
        /// The parameter file path
        /// </summary>
        public string ParamFile
        {
            get
            {
                // Swaps only the extension, e.g. site.dra becomes site.param in the same folder.
                return Path.ChangeExtension(FilePath, Project.ParamExt);
            }
        }

        #endregion

        #region additional info
        /// <summary>
        /// True only when at least one result holds at least one drain; a null or empty result list
        /// gives false.
        /// </summary>
        public bool IsAnalyzed
        {
            get
            {
                if (OutputResult != null)
                    return OutputResult.SelectMany(oR => oR.DrainList).Count() > 0;
                return false;
            }
        }
        #endregion

        #region Intermediate state
        private bool batchUpadte;
        /// <summary>
        /// Null until InitiateUndoRedo runs; SetUndoPoint, CanUndo, CanRedo, Undo and Redo all read
        /// it.
        /// </summary>
        private UndoRedo<Project> unredo;
        /// <summary>
        /// Size handed to the undo/redo history when InitiateUndoRedo creates it.
        /// </summary>
        public static readonly int UndoRedoCount = 21;

        /// <summary>
        /// While true, SetUndoPoint returns at once; switching it back to false records a single
        /// "Batch update" point covering every change made in between, and setting the value it
        /// already has does nothing.
        /// </summary>
        public bool BatchUpdate
        {
            get { return batchUpadte; }
            set
            {
                if (batchUpadte != value)
                {
                    batchUpadte = value;
                    if (batchUpadte == false && this != null)
                        SetUndoPoint("Batch update");
                }
            }
        }


        /// <summary>
        /// Must run before any edit that records an undo point; it starts the history with an
        /// "Original" snapshot.
        /// </summary>
        public void InitiateUndoRedo()
        {
            unredo = new UndoRedo<Project>(UndoRedoCount);
            List<Result> outResult = OutputResult;
            //outputResult should not be subject to undo/redo
            OutputResult = null;
            Project proj = new Project(Parameter);
            proj.CopyFrom(this);
            OutputResult = outResult;
            unredo.SetUndoPoint(proj, "Original");
        }

        /// <summary>
        /// Returns at once during a batch; otherwise it marks the project dirty, which clears
        /// results, and stores a fresh copy under desc.
        /// </summary>
        public void SetUndoPoint(string desc)
        {
            if (BatchUpdate)
                return;
            // SetDirty empties OutputResult before the copy is made, so snapshots taken here carry
            // no design results.
            SetDirty();
            Project backup = new Project(Parameter);
            backup.CopyFrom(this);
            unredo.SetUndoPoint(backup, desc);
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
            string param;
            return Undo(out param);
        }

        /// <summary>
        /// The current tracing info is saved before the snapshot is copied in and put back
        /// afterwards, so undo rolls back the model but not TraceInfo; desc is empty and false
        /// returned when nothing can be undone.
        /// </summary>
        public bool Undo(out string desc)
        {
            if (unredo.CanUndo)
            {
                Project proj = unredo.Undo(out desc);
                TracingInfo trace = new TracingInfo(this);
                trace.CopyFrom(TraceInfo);
                CopyFrom(proj);
                TraceInfo.CopyFrom(trace);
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
            string param;
            return Redo(out param);
        }

        /// <summary>
        /// Same as Undo in the other direction: TraceInfo is preserved across the restore, and desc
        /// is empty with false returned when there is nothing to redo.
        /// </summary>
        public bool Redo(out string desc)
        {
            if (unredo.CanRedo)
            {
                Project proj = unredo.Redo(out desc);
                TracingInfo trace = new TracingInfo(this);
                trace.CopyFrom(TraceInfo);
                CopyFrom(proj);
                TraceInfo.CopyFrom(trace);
                return true;
            }
            else
            {
                desc = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Determine whether running under to mits server environment
        /// </summary>
        public static bool IsMiTS
        {
            get
            {
                return false;
            }
        }
        #endregion
        #region static methods

        /// <summary>
        /// This methods receives a projected 2D point on map coordinate system and return the corresponding
        /// height.
        /// </summary>
        /// <param name="pt">Reference Point</param>
        /// <param name="height">height</param>
        /// <returns>Boolean Value</returns>
        public static bool GetHeightFromPlatforms(Project proj, PointD pt, out double height, HeightPreference preference = HeightPreference.Lowest)
        {
            // Reads the platforms file and returns the plane height under pt of the highest or
            // lowest platform containing it; the height is rounded to 3 decimals, and false with
            // height 0 is returned when the file fails to load or no platform contains the point.
            var drFact = new DataSharing.SharedDataFactory();

            // The Earthworks folder sits beside the project folder: for a project file
            // Jobs/Site/site.dra the file read is Jobs/Earthworks/site.pfs.
            var dirPath = Path.Combine(Path.GetDirectoryName(proj.ProjectPath), "Earthworks");
            var fileName = Path.ChangeExtension(Path.GetFileName(proj.FilePath), "pfs");
            Color referenceColor = Color.Empty;
            double actualScale = 0;

            var dataArray = drFact.LoadEW3DPlatforms(Path.Combine(dirPath, fileName), ref referenceColor, ref actualScale);

            if (dataArray == null)
            {
                MessageBox.Show("Error opening earthworks platforms!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                height = 0;
                return false;
            }

            bool hasResult = false;

            // The getter keeps the running maximum or minimum of the heights it is given; Lowest
            // is the default preference.
            IHeightGetter getter = preference == HeightPreference.Highest ? new HighestGetter() : new LowestGetter();

            // Each platform is flattened to its x and y outline, made counter-clockwise and passed
            // through Resize(50) before the containment test.
            for (int i = 0; i < dataArray.Count; i++)
            {
                // Lines are projected onto the x and y planes by setting their z coordinates to zero
                PolygonD projLine = new PolygonD();
                for (int k = 0; k < dataArray[i].Points.Count; k++)
                {
                    projLine.Add((PointD)dataArray[i].Points[k]);
                }

                // Check each projected polygon for point containment
                projLine = projLine.ReturnCounterClockWise();
                projLine.Resize(50);//Optimize the height value
                if (projLine.Contains(pt))
                {
                    //Calculate the plane on wich the 3 selected points fall
                    Plane3D plane = new Plane3D();
                    plane.Pt1 = dataArray[i].Points[0];
                    plane.Pt2 = dataArray[i].Points[1];
                    // The plane uses points 0 and 1; when their Z values are equal the third point
                    // is the platform's last point, otherwise point 2.
                    bool vertical = plane.Pt1.Z == plane.Pt2.Z;
                    for (int k = 2; k < dataArray[i].Points.Count; k++)
                    {

                        if (!vertical || k == dataArray[i].Points.Count - 1)
                        {
                            plane.Pt3 = dataArray[i].Points[k];
                            break;
                        }
                    }

                    // Example: two platforms under pt giving 12.3456 and 11.2 are rounded to
                    // 12.346 and 11.2, and Lowest returns 11.2.
                    getter.Update(Math.Round(plane.GetZ(pt),3));
                    hasResult = true;
                }
            }

            // hasResult guards against returning the getter's starting extreme when no platform
            // contained the point.
            if (hasResult)
            {
                height = getter.Result;
                return true;
            }
            else
            {
                height = 0;
                return false;
            }
        }

        /// <summary>
        /// Sets the ground level of each node to the lowest platform height found beneath it.
        /// </summary>
        /// <param name="proj">The current project</param>
        public static void SyncPlatform(Project proj)
        {
            // Loads the same Earthworks file as GetHeightFromPlatforms; on failure it shows an
            // error and changes no node.
            var drFact = new DataSharing.SharedDataFactory();

            var dirPath = Path.Combine(Path.GetDirectoryName(proj.ProjectPath), "Earthworks");
            var fileName = Path.ChangeExtension(Path.GetFileName(proj.FilePath), "pfs");
            Color referenceColor = Color.Empty;
            double actualScale = 0;

            var dataArray = drFact.LoadEW3DPlatforms(Path.Combine(dirPath, fileName), ref referenceColor, ref actualScale);

            if (dataArray == null)
            {
                MessageBox.Show("Error opening earthworks platforms!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Outlines are built once and kept in the same order as dataArray, so index j refers
            // to the same platform in both lists; unlike GetHeightFromPlatforms they are neither
            // reoriented nor resized.
            List<PolygonD> polyLines = new List<PolygonD>();
            for (int i = 0; i < dataArray.Count; i++)
            {
                // Lines are projected onto the x and y planes by setting their z coordinates to zero
                PolygonD projLine = new PolygonD();
                for (int k = 0; k < dataArray[i].Points.Count; k++)
                {
                    projLine.Add((PointD)dataArray[i].Points[k]);
                }
                polyLines.Add(projLine);
            }
            // Each node takes the lowest rounded plane height among the platforms containing its
            // position.
            for (int i = 0; i < proj.Nodes.Count; i++)
            {
                PointD pt = new PointD(proj.Nodes.Record[i].PosX, proj.Nodes.Record[i].PosY);
                var min = double.MaxValue;
                for (int j = 0; j < polyLines.Count; j++)
                {
                    if (polyLines[j].Contains(pt))
                    {
                        //Calculate the plane on wich the 3 selected points fall
                        Plane3D plane = new Plane3D();
                        plane.Pt1 = dataArray[j].Points[0];
                        plane.Pt2 = dataArray[j].Points[1];
                        bool vertical = plane.Pt1.Z == plane.Pt2.Z;
                        for (int k = 2; k < dataArray[j].Points.Count; k++)
                        {

                            if (!vertical || k == dataArray[j].Points.Count - 1)
                            {
                                plane.Pt3 = dataArray[j].Points[k];
                                break;
                            }
                        }

                        // The third plane point is chosen as in GetHeightFromPlatforms: point 2
                        // unless points 0 and 1 share a Z value, then the last point.
                        min = Math.Min(Math.Round(plane.GetZ(pt), 3), min);
                    }
                }
                // min still at MaxValue means no platform covers the node, so its ground level is
                // left unchanged.
                if (min != double.MaxValue)
                {
                    proj.Nodes.Record[i].GroundLevel = min;
                }
            }
        }

        /// <summary>
        /// File extensions without a leading dot, ready for Path.ChangeExtension.
        /// </summary>
        public static readonly string ProjExt = "dra";
        public static readonly string ParamExt = "param";
        #endregion
        #region DRaNet

        /// <summary>
        /// Compute catchment area hash, key is drain mark, value the total catchment area
        /// </summary>
        /// <returns>A dictionary, key is drain, value is total catchment area</returns>
        internal Dictionary<string, double> ComputeCatchmentArea()
        {
            // Example: catchments on drain "D1" with CA 0.2 and 0.3 and one on "D2" with CA 0.4
            // give {"D1": 0.5, "D2": 0.4}.
            return
             this.Catchments.Record
                 .GroupBy(catchment => catchment.Drain)
                 .Select(g => new { key = g.Key, value = g })
                 .ToDictionary(row => row.key, row => row.value.Sum(catchment => catchment.CA));
        }

        /// <summary>
        /// 更新项目相关属性到相应的模型中
        /// </summary>
        public void UpdateToProject()
        {
            // Expects OutputResult from RunDesign: each drain is matched to the one engine drain
            // with the same start and end node marks, and Single throws when there is none or more
            // than one.
            foreach (Drain drain in this.Drains.Record)
            {
                // Drains are matched by their end node marks, so two drains joining the same pair
                // of nodes in the same direction make Single throw.
                Dranet.DranetEngine.DrainInfo.Drain item = OutputResult.SelectMany(oR => oR.DrainList).Single(dr => dr.StartNode.Mark == drain.FromNode && dr.EndNode.Mark == drain.ToNode);
                drain.UpdateRainfallIntensity();
                Drain.FIllDrainValue(item, drain);
            }
        }

        /// <summary>
        /// 设计管渠，更新DraNet模型，进行管渠设计，结果返回
        /// </summary>
        /// <returns></returns>
        public List<DranetSystemDesign> RunDesign()
        {
            // Drains marked for size iteration restart from their type's FB value as D1; types not
            // listed keep their current D1.
            for (int i = 0; i < Drains.Count; i++)
            {
                Drain item = Drains.Record[i];

                if (item.IterateDimension)
                {
                    var sizeVal = item.DrainDimensions.D1;
                    switch (item.DrainType)
                    {
                        case Parameters.DraNet.Drain.DrainType.HalfRound:
                            sizeVal = Parameter.DraNetDrainTypes.HalfRound.FB;
                            break;
                        case Parameters.DraNet.Drain.DrainType.Box:
                            sizeVal = Parameter.DraNetDrainTypes.Box.FB;
                            break;
                        case Parameters.DraNet.Drain.DrainType.UDrainStandard:
                            sizeVal = Parameter.DraNetDrainTypes.UDrainStandard.FB;
                            break;
                        case Parameters.DraNet.Drain.DrainType.UDrainDWF:
                            sizeVal = Parameter.DraNetDrainTypes.UDrainDWF.FB;
                            break;
                        case Parameters.DraNet.Drain.DrainType.VShape:
                            sizeVal = Parameter.DraNetDrainTypes.VShape.FB;
                            break;
                        case Parameters.DraNet.Drain.DrainType.Block:
                            sizeVal = Parameter.DraNetDrainTypes.Block.FB;
                            break;
                        case Parameters.DraNet.Drain.DrainType.PipeCulvert:
                            sizeVal = Parameter.DraNetDrainTypes.PipeCulvert.FB;
                            break;
                        case Parameters.DraNet.Drain.DrainType.BoxCulvert:
                            sizeVal = Parameter.DraNetDrainTypes.BoxCulvert.FB;
                            break;
                        case Parameters.DraNet.Drain.DrainType.Trapezoid:
                            sizeVal = Parameter.DraNetDrainTypes.Trapezoid.FB;
                            break;
                    }
                    item.DrainDimensions.D1 = sizeVal;
                }
            }
            // One constraint object is built from the design and drain-type settings and shared by
            // every drain.
            var designConstraint = Dranet.DranetEngine.DrainDesignConstraint.ConstructConstraintObject(Parameter.DraNetDesign, Parameter.DraNetDrainTypes);
            //设置设计限制
            // Set MiDAS design constraints
            var drainEngines = Convert();
            // Keyed by drain Mark; Dictionary.Add throws if two converted drains share a mark.
            var paramDict = new Dictionary<string, DrainDesignConstraint>();
            foreach (var drain in drainEngines)
            {
                paramDict.Add(drain.Mark, designConstraint);
            }

            // The engine drains are grouped into sets, and each set is designed on its own below.
            var mapDrains = Adaptors<Sump, Dranet.DranetEngine.DrainInfo.Drain>.GroupEdges(drainEngines);

            //Construct SinglyConnected object to store each individual sets
            List<DranetSystemDesign> systemCollection = new List<DranetSystemDesign>();

            // Earlier results are dropped so OutputResult ends with one result per designed group,
            // in group order.
            OutputResult.Clear();
            //每组管渠进行设计
            foreach (var item in mapDrains)
            {
                DranetSystemDesign scd = new DranetSystemDesign(DesignParameter(item), paramDict, Parameter.DraNetDesign.isPeakFlowCumulativeMethod, true);
                scd.Design();
                OutputResult.Add(scd.Result);
                systemCollection.Add(scd);
            }

            //更新内容到模型中
            UpdateToProject();
            // UpdateToProject has already copied the designed values into the project's drains
            // when the designs are returned.
            return systemCollection;
        }

        /// <summary>
        /// 获取单个SinglyConnected的设计参数
        /// </summary>
        /// <param name="drainEngines"></param>
        /// <returns></returns>
        private DALSARIO.Dranet.DranetEngine.DesignParameters.IDranetDesignParameter DesignParameter(List<DALSARIO.Dranet.DranetEngine.DrainInfo.Drain> drainEngines)
        {
            // Combines size iteration (drain types, include-wall flag, velocity limits) with the
            // gradient limits from GetDraGradientParam for one group of drains.
            DALSARIO.Dranet.DranetEngine.DesignParameters.DranetGradientParameter gradientParams = GetDraGradientParam(drainEngines);

            return new DALSARIO.Dranet.DranetEngine.DesignParameters.DranetGradientDrainParameter(
                new DALSARIO.Dranet.DranetEngine.DesignParameters.DrainSizeIterationParameter2(drainEngines, Parameter.DraNetDrainTypes, new DALSARIO.Dranet.DranetEngine.IterationRules2.DrainRuleParams(
                    Parameter.DraNetDesign.IncludeWall, Parameter.DraNetDesign.MaxVelocity, Parameter.DraNetDesign.MinVelocity), true),
                    gradientParams);
        }

        /// <summary>
        /// 获取坡度/LIVADT参数
        /// </summary>
        /// <param name="drainEngines"></param>
        /// <returns></returns>
        private DALSARIO.Dranet.DranetEngine.DesignParameters.DranetGradientParameter GetDraGradientParam(List<DALSARIO.Dranet.DranetEngine.DrainInfo.Drain> drainEngines)
        {
            // Inverse gradients are bounded by MinInverse and MaxInverse and stepped by
            // SizeInverse, all taken from the design settings.
            var gParam = new DALSARIO.Dranet.DranetEngine.DesignParameters.DranetGradientParameter(drainEngines)
            {
                MaxInverse = Parameter.DraNetDesign.MaxInverseGradient,
                MinInverse = Parameter.DraNetDesign.MinInverseGradient,
                Param = Parameter,
                SizeInverse = Parameter.DraNetDesign.InverseGradientInterval,
            };

            return gParam;
        }
        #endregion


        #region Convertor
        /// <summary>
        /// Get list of sumps from nodes
        /// </summary>
        /// <returns></returns>
        public List<Dranet.DranetEngine.Sump> GetSumpList()
        {
            // Builds new sumps on each call; they are not the instances used by the drains that
            // Convert returns.
            return Nodes.Record.Select(rec => rec.Convert()).ToList();
        }

        public List<Dranet.DranetEngine.DrainInfo.Drain> Convert()
        {
            // The sumps are built once per call, so drains that meet at a node share the same Sump
            // instance.
            var sumpList = Nodes.Record.Select(rec => rec.Convert()).ToList();
            var drainList = new List<Dranet.DranetEngine.DrainInfo.Drain>();
            foreach (var rec in Drains.Record)
            {
                // The intensity source combines the drain's user-defined setting, its stored
                // intensity and a calculator chosen from this project and the drain's ARI.
                var calculator = IDFCalculatorFactory.IDFCalculator(this, rec.ARI);
                var RainfallIntensity = new Dranet.DranetEngine.DrainInfo.Drain.RainfallIntensity(
                    rec.UserDefinedRI,
                    rec.RainfallIntensity,
                    calculator
                );
                var catchmentItems = new List<Dranet.DranetEngine.DrainInfo.Drain.CatchmentInfo>();
                // Every catchment on the drain uses the drain's OverlandTime rather than a time of
                // its own.
                foreach (Catchment c in rec.Catchments)
                {
                    var ci = new Dranet.DranetEngine.DrainInfo.Drain.CatchmentInfo(c.RunoffCoefficient, c.Area, rec.OverlandTime, "");
                    catchmentItems.Add(ci);
                }

                var ri = new Dranet.DranetEngine.DrainInfo.Drain.RainfallInfo(RainfallIntensity, catchmentItems, Parameter.DraNetDesign.DrainFlowMethod, Parameter.DraNetDesign.AverageDrainVelocity, 5);

                // Each end is found by node Mark with Single, which throws if no node or more than
                // one node carries that mark.
                var de = rec.Convert(
                    sumpList.Single(node => node.Mark == rec.FromNode),
                    sumpList.Single(node => node.Mark == rec.ToNode),
                    ri,
                    Parameter.DraNetDesign.IncludeWall);
                drainList.Add(de);
            }
            return drainList;
        }

        #endregion

        #region Height getters

        /// <summary>
        /// Starts at double.MinValue, so the first height given always replaces it.
        /// </summary>
        private class HighestGetter : IHeightGetter
        {
            public void Update(double value)
            {
                Result = Math.Max(value, Result);
            }

            public double Result { get; private set; } = double.MinValue;
        }

        /// <summary>
        /// Starts at double.MaxValue, so the first height given always replaces it.
        /// </summary>
        private class LowestGetter : IHeightGetter
        {
            public void Update(double value)
            {
                Result = Math.Min(value, Result);
            }

            public double Result { get; private set; } = double.MaxValue;
        }

        /// <summary>
        /// Chooses which platform height wins when a point lies inside more than one platform.
        /// </summary>
        public enum HeightPreference
        {
            Highest = 0,
            Lowest = 1,
        }

        /// <summary>
        /// Collects heights through Update and exposes the kept extreme as Result.
        /// </summary>
        private interface IHeightGetter
        {
            void Update(double value);
            double Result { get; }
        }

        #endregion
    }
}
