/*
 * Edits the road strings of a project and the horizontal geometry of the current road string:
 * whole strings, IP points and the construction lines and curves that join them. Nearly every edit
 * follows the same order: change the collections, then clear derived data through
 * ResetAnalysisResult, ResetIPTableDefinition or RoadString.ResetIntermediateData, and finally
 * record a described undo point with SetUndoPoint. CurrentRoadString is the shared target of the
 * point and line edits, and selection changes are announced through CurrentRoadStringChanged.
 * Invalid edits are refused in one of two ways: a message box followed by an early return, or a
 * ProjectOperationEntityOverlapException from the AddHzLine overloads. SortHzIPNames relabels the
 * IP marks afterwards under hzlock.
 */
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Junctions;
using DALSARIO.Utilities.Helper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DALSARIO.Library.Mvvm;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities.Extension;
using DALSARIO.EW3D.EWData;
using DALSARIO.OutputBase;
using DALSARIO.BrivoVik.Validation;
using DALSARIO.DataSharing;
using System.ComponentModel;
using DALSARIO.Framework.Interface;
using DALSARIO.Framework;
using DALSARIO.Geometry;

namespace DALSARIO.BrivoVik
{
    public partial class Project : ObservableObject, IProject, IMESCopy<Project>, IMESSerialize
    {

        #region Temporaries
        private System.Threading.Timer _groundValuesTimer;
        private IDictionary<string, List<RoadPlatform>> _platforms;
        private double _versionNo;
        private UndoRedo<Project> unredo;
        #endregion

        #region Members
        private bool _batchUpdate = false;
        private bool _batchResetResult = false;
        public const string UpdateZValue = "Project_UpdateZValue";
        public const string DSLocationTypeChanged = "Project_DSLocationTypeChanged";
        #endregion

        #region Fields

        #region Instances

        private SurveyorPoints _surveyorPoints = null;
        private HorzDefaultFacade defaultHorzInput;
        private bool _zValuesComputed;
        private Dictionary<string, List<CutLineItem>> cutlineDict;
        #endregion
        #endregion

        #region Events
        public event EventHandler CurrentRoadStringChanged;

        /// <summary>
        /// The null-conditional invoke lets selection changes happen safely when nothing is
        /// subscribed.
        /// </summary>
        private void OnCurrentRoadStringChanged()
        {
            CurrentRoadStringChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Methods
        /// <summary>
        /// The new ID is the last string's ID plus one, not the largest ID in the list. For
        /// example, IDs 1, 5, 3 give a new ID of 4, and an empty list gives 1.
        /// </summary>
        public void AddRoadString()
        {
            int id = 1;
            if (RoadStrings.Count > 0)
                id = RoadStrings.Last().ID + 1;
            var rs = new RoadString(id, RoadProject);
            // The parameter is a percentage and is stored as a fraction, so 2.5 becomes 0.025.
            rs.ShoulderCrossSlope = Parameter.RoadDesign.DefaultShoulderCrossSlope / 100d;
            RoadStrings.Add(rs);
            // Parameters are applied before the reset and before the undo point, so the recorded
            // state already holds the new string with its parameters.
            UpdateFromParams();
            ResetAnalysisResult();
            SetUndoPoint("Add a new string: " + id.ToString());
        }

        /// <summary>
        /// Returns true only when the string was in RoadStrings and was removed. Removing the
        /// current string first clears the selection, so the event fires even if removal then
        /// fails.
        /// </summary>
        public bool RemoveRoadString(RoadString rdstring)
        {
            var removed = false;
            if (CurrentRoadString == rdstring)
            {
                selectedString = -1;
                OnCurrentRoadStringChanged();
            }
            if (RoadStrings.Contains(rdstring))
            {
                removed = RoadStrings.Remove(rdstring);
                if (removed)
                {
                    // Walks backwards so that RemoveAt does not shift entries that have not been
                    // checked yet. Every junction that uses the removed string is dropped.
                    for (int i = Junctions.Count - 1; i >= 0; i--)
                    {
                        if (Junctions[i].GetRoads().Contains(rdstring))
                            Junctions.RemoveAt(i);
                    }
                    if (RoadStrings.Count > 0)
                    {
                        // After any successful removal, the selection moves to the first remaining
                        // string, even when the removed string was not the current one. Removing
                        // the current string therefore raises CurrentRoadStringChanged twice.
                        selectedString = 0;
                        OnCurrentRoadStringChanged();
                    }
                    ResetAnalysisResult();
                    SetUndoPoint("Removed a string: " + rdstring.ID.ToString());
                }
            }
            return removed;
        }

        /// <summary>
        /// Returns the first string with this ID, or null when there is none.
        /// </summary>
        public RoadString FindRoadString(int id)
        {
            return RoadStrings.FirstOrDefault(x => x.ID == id);
        }

        /// <summary>
        /// Matches the mark exactly and returns the first hit, or null.
        /// </summary>
        public RoadString FindRoadString(string mark)
        {
            return RoadStrings.FirstOrDefault(x => x.Mark == mark);
        }

        /// <summary>
        /// Returns false and records no undo point when no string has this ID.
        /// </summary>
        public bool RenameRoadString(int id, string newMark)
        {
            var rs = FindRoadString(id);
            if (rs != null)
            {
                var oldMark = rs.Mark;
                rs.Mark = newMark;
                SetUndoPoint("Renamed string from " + oldMark + " to " + newMark);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The oldMark argument goes straight into the undo text, because it is also the key used
        /// for the lookup.
        /// </summary>
        public bool RenameRoadString(string oldMark, string newMark)
        {
            var rs = FindRoadString(oldMark);
            if (rs != null)
            {
                rs.Mark = newMark;
                SetUndoPoint("Renamed string from " + oldMark + " to " + newMark);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Relabels the IPs of the current string. For an open string with marks IP1..IP4, the
        /// first becomes Start, the middle two become IP1 and IP2, and the last becomes End. User
        /// marks that do not start with "IP" are kept, except that middle points named Start or End
        /// are renumbered.
        /// </summary>
        internal void SortHzIPNames()
        {
            lock (hzlock)
            {
                var ie = CurrentRoadString;
                if (ie.HorzIPPoints.Count == 0) return;
                IPPoint ipi = ie.HorzIPPoints.First();
                if (ipi.Mark.Length == 0 || ipi.Mark.StartsWith("IP")) { ipi.Mark = "Start"; }
                // A closed string shares its first point as the end point, so "/End" is appended
                // once; for example, Start becomes Start/End.
                if (ie.IsClosed && !ipi.Mark.EndsWith("/End")) { ipi.Mark += "/End"; }
                for (int j = 1; j < ie.HorzIPPoints.Count - 1; j++)
                {
                    ipi = ie.HorzIPPoints[j];
                    if (ipi.Mark.Length == 0 || ipi.Mark.StartsWith("IP") || ipi.Mark == "Start" || ipi.Mark == "End")
                    { ipi.Mark = "IP" + j.ToString(); }
                }
                ipi = ie.HorzIPPoints.Last();
                // On a closed string the last IP is always renumbered, and its custom mark is
                // overwritten, because the first point already carries the End label.
                if (ie.IsClosed) { ipi.Mark = "IP" + (ie.HorzIPPoints.Count - 1).ToString(); }
                else
                {
                    if (ipi.Mark.Length == 0 || ipi.Mark.StartsWith("IP")) { ipi.Mark = "End"; }
                }
            }
        }

        /// <summary>
        /// Appends a new IP at the end of the current string and returns null when there is no
        /// current string or the point is refused.
        /// </summary>
        public IPPoint AddHzPoint(double x, double y)
        {
            if (CurrentRoadString != null)
            {

                foreach (var p in CurrentRoadString.HorzIPPoints)
                {
                    // A point less than 1 unit of E/N distance from any existing IP is refused
                    // with a message.
                    if (p.ToPointD().Distance(new PointD(x, y)) < 1)
                    {
                        MessageBox.Show("Unable to add point; point is too near " + p.Mark + ".", "Adding IP", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return null;
                    }
                }
                var a = CurrentRoadString.HorzIPPoints.LastOrDefault();
                var mark = getNextUniqueMark("IP", CurrentRoadString.HorzIPPoints.Cast<INamedEntity>().ToList());
                var b = new IPPoint() { E = x, N = y, Mark = mark };
                CurrentRoadString.HorzIPPoints.Add(b);
                // Derived data is cleared and the undo point is set before the connecting line is
                // inserted. The first IP of a string gets no line, because it has no previous
                // point.
                ResetAnalysisResult(); ResetIPTableDefinition();
                CurrentRoadString.ResetIntermediateData(clearRWData: true, clearVtData: true);
                SetUndoPoint("Add an IP Point: " + mark);
                if (a != null)
                    InsertHzLine(a, b, defaultHorzInput, true);
                // Returns the last IP in the list, which is the new point b unless InsertHzLine
                // reorders the list.
                return CurrentRoadString.HorzIPPoints.LastOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Moves an IP only after four checks pass in this order: nearness to the other points,
        /// crossing with other roads, collinear neighbours, and confirmation when junctions exist.
        /// Any failure leaves the string unchanged.
        /// </summary>
        public void RelocateHzPoint(IPPoint pt, double x, double y)
        {
            foreach (var p in CurrentRoadString.HorzIPPoints)
            {
                if (p != pt && p.ToPointD().Distance(new PointD(x, y)) < 1)
                {
                    MessageBox.Show("Unable to move point; new location is too near " + p.Mark + ".", "Adding IP", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            var index = CurrentRoadString.HorzIPPoints.IndexOf(pt);
            // The crossing test runs on a copy with the moved coordinates, so the real string is
            // not touched if the move is rejected.
            var rs = new RoadString(RoadProject);
            rs.CopyFrom(CurrentRoadString);
            rs.HorzIPPoints[index].E = x;
            rs.HorzIPPoints[index].N = y;
            if (RoadVerification.AreRoadsIntersect(rs, RoadStrings.Except(new[] { CurrentRoadString }), Parameter.RoadDesign.DefaultRoadWidth))
            {
                MessageBox.Show("Moving this point will cause roads to cross. Overlapping roads are not allowed. If you would like to create a cross junction, please do it with 2 separate strings.",
                    "Moving IP", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Tests each run of three consecutive IPs, starting two before the moved index and
            // going to the end of the list, with the new position put in place. For example, index
            // 3 in 6 points checks the triples (1,2,3), (2,3,4) and (3,4,5).
            for (int i = Math.Max(0, index - 2); i < CurrentRoadString.HorzIPPoints.Count - 2; i++)
            {
                var f = new LineD(CurrentRoadString.HorzIPPoints[i].ToPointD(), CurrentRoadString.HorzIPPoints[i + 1].ToPointD());
                var s = new LineD(CurrentRoadString.HorzIPPoints[i + 1].ToPointD(), CurrentRoadString.HorzIPPoints[i + 2].ToPointD());
                var pt1 = new PointD(x, y);
                if (i == index)
                    f.StartPoint = pt1;
                else if (i + 1 == index)
                {
                    f.EndPoint = pt1;
                    s.StartPoint = pt1;
                }
                else if (i + 2 == index)
                    s.EndPoint = pt1;
                // A near-overlap of two consecutive segments, within a 0.01 tolerance, is treated
                // as no deflection angle and the move is refused.
                if (f.IsLineOverlapEx(s, 0.01))
                {
                    MessageBox.Show("No angle between consecutive lines.",
                        "Moving IP", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            IList<JunctionT> jturns = null;
            if (HasJunctions(CurrentRoadString, out jturns))
            {
                var r = MessageBox.Show("Changing the road alignment will remove the junction(s) that connect to the road. " +
                    "Do you want to proceed?", "Removing IP Point", MessageBoxButtons.OKCancel);
                if (r == DialogResult.Cancel) return;
                // Junctions are removed only after the user confirms; Cancel returns before any
                // change is made.
                RemoveJunctions(jturns);
            }
            pt.E = x;
            pt.N = y;
            ResetIPTableDefinition(); ResetAnalysisResult();
            CurrentRoadString.ResetIntermediateData(clearRWData: true, clearVtData: true);
            SetUndoPoint("Moved Horizontal IP Point, " + pt.Mark);
        }

        /// <summary>
        /// Removes each given IP and reconnects its neighbours. For example, removing B from A-B-C
        /// replaces the lines A-B and B-C with a single line A-C that takes its attributes from
        /// B-C.
        /// </summary>
        public void RemoveHzPoints(IPPoint[] pts)
        {
            var removed = false;
            if (CurrentRoadString != null)
            {
                foreach (var pt in pts)
                {
                    // Curves are classed by where pt sits in them: as ThirdPoint, SecondPoint or
                    // FirstPoint. The SecondPoint curve belongs to this IP and is removed
                    // outright. SingleOrDefault throws if more than one curve matches.
                    var incurve = CurrentRoadString.HorzCurves.SingleOrDefault(c => c.ThirdPoint == pt);
                    var outcurve = CurrentRoadString.HorzCurves.SingleOrDefault(c => c.SecondPoint == pt);
                    var midcurve = CurrentRoadString.HorzCurves.SingleOrDefault(c => c.FirstPoint == pt);
                    CurrentRoadString.HorzCurves.Remove(outcurve);
                    var inline1 = CurrentRoadString.HorzLines.FirstOrDefault(ln => ln.SecondPoint == pt);
                    var outline1 = CurrentRoadString.HorzLines.FirstOrDefault(ln => ln.FirstPoint == pt);
                    IPPoint ip1 = null, ip2 = null;
                    if (inline1 != null)
                    {
                        ip1 = inline1.FirstPoint;
                        CurrentRoadString.HorzLines.Remove(inline1);
                    }
                    if (outline1 != null)
                    {
                        ip2 = outline1.SecondPoint;
                        CurrentRoadString.HorzLines.Remove(outline1);
                    }
                    // A bridging line is built only when pt had both an incoming and an outgoing
                    // line. It goes directly after the line that ends at ip1, or at index 0 when
                    // there is no such line.
                    if (ip1 != null && ip2 != null)
                    {
                        var outline = CurrentRoadString.HorzLines.FirstOrDefault(l => l.SecondPoint == ip1);
                        var inx = outline == null ? 0 : CurrentRoadString.HorzLines.IndexOf(outline) + 1;
                        var jl = new ConstructionLine(ip1, ip2, RoadProject);
                        jl.LocationType = outline1.LocationType;
                        jl.DesignStandardID = outline1.DesignStandardID;
                        jl.Category = outline1.Category;
                        jl.TerrainType = outline1.TerrainType;
                        jl.UserDesignSpeed = outline1.UserDesignSpeed;
                        jl.CrossfallRateLeft = outline1.CrossfallRateLeft;
                        jl.CrossfallRateRight = outline1.CrossfallRateRight;
                        CurrentRoadString.HorzLines.Insert(inx, jl);
                        // The neighbouring curves are re-pointed at the bridging line so that they
                        // stay attached to it.
                        if (incurve != null) incurve.LineOut = jl;
                        if (midcurve != null) midcurve.LineIn = jl;
                    }
                    // At the end of a string there is no line to reattach, so the curve that
                    // depended on the missing side is removed instead.
                    if (incurve != null && ip2 == null) CurrentRoadString.HorzCurves.Remove(incurve);
                    if (midcurve != null && ip1 == null) CurrentRoadString.HorzCurves.Remove(midcurve);
                    if (CurrentRoadString.HorzIPPoints.Remove(pt)) removed = true;
                }

                // Relabelling, resets and the undo point run once for the whole batch, and only
                // when at least one IP was actually removed.
                if (removed)
                {
                    SortHzIPNames(); ResetAnalysisResult(); ResetIPTableDefinition();
                    CurrentRoadString.ResetIntermediateData(clearRWData: true, clearVtData: true);
                    SetUndoPoint("Remove horizontal IP points");
                }
            }
        }

        /// <summary>
        /// Creates a free-standing line from two new IPs. Both are appended to the list and the
        /// line is not joined to any existing line.
        /// </summary>
        public ConstructionLine AddHzLine(PointD pt1, PointD pt2, HorzDefaultFacade defaultValues)
        {
            if (CurrentRoadString != null)
            {
                //Check duplicities
                var nnl = new LineD(pt1, pt2);
                foreach (var l in CurrentRoadString.HorzLines)
                {
                    // Any overlap with an existing line throws, and nothing has been added by the
                    // time it does.
                    if (l.ToLineD().IsLineOverlap(nnl))
                        throw new ProjectOperationEntityOverlapException("Overlap with " + l.Mark);
                }

                var mark = getNextUniqueMark("IP", CurrentRoadString.HorzIPPoints.Cast<INamedEntity>().ToList());
                var ie1 = new IPPoint() { E = pt1.X, N = pt1.Y, Mark = mark };
                CurrentRoadString.HorzIPPoints.Add(ie1);
                // The second mark is computed after the first IP has been added, so the two marks
                // differ.
                mark = getNextUniqueMark("IP", CurrentRoadString.HorzIPPoints.Cast<INamedEntity>().ToList());
                var ie2 = new IPPoint() { E = pt2.X, N = pt2.Y, Mark = mark };
                CurrentRoadString.HorzIPPoints.Add(ie2);
                var hz = new ConstructionLine(ie1, ie2, RoadProject);
                hz.LocationType = defaultValues.LocationType;
                hz.DesignStandardID = defaultValues.DesignStandardID;
                hz.Category = defaultValues.Category;
                hz.TerrainType = defaultValues.TerrainType;
                hz.UserDesignSpeed = defaultValues.UserDesignSpeed;
                // Both sides take the negated default rate; for example, 2.5 becomes -2.5.
                hz.CrossfallRateLeft = hz.CrossfallRateRight = -defaultValues.CrossfallRate;
                CurrentRoadString.HorzLines.Add(hz);
                SortHzIPNames();
                ResetAnalysisResult(); ResetIPTableDefinition();
                CurrentRoadString.ResetIntermediateData(clearRWData: true, clearVtData: true);
                SetUndoPoint("Add a horizontal line, " + hz.Mark);
                return hz;
            }
            return null;
        }

        /// <summary>
        /// Extends the string from the existing IP pt1 to a new point and joins the new line to the
        /// line already at pt1 with a curve.
        /// </summary>
        public ConstructionLine AddHzLine(IPPoint pt1, PointD newPoint, HorzDefaultFacade defaultValues)
        {
            if (CurrentRoadString != null)
            {
                //Check duplicities
                foreach (var l in CurrentRoadString.HorzLines)
                {
                    // The duplicate test compares exact endpoint pairs, so only a line from pt1 to
                    // exactly newPoint counts as a duplicate.
                    if ((l.FirstPoint == pt1 && l.SecondPoint.ToPointD() == newPoint) ||
                        (l.SecondPoint == pt1 && l.FirstPoint.ToPointD() == newPoint))
                        throw new ProjectOperationEntityOverlapException("Overlap with " + l.Mark);
                }

                var mark = getNextUniqueMark("IP", CurrentRoadString.HorzIPPoints.Cast<INamedEntity>().ToList());
                var ie1 = new IPPoint() { E = newPoint.X, N = newPoint.Y, Mark = mark };
                CurrentRoadString.HorzIPPoints.Add(ie1);
                // Takes the first line touching pt1. If that line starts at pt1, the new line runs
                // into pt1; otherwise it runs out of pt1. With no such line, the else branch adds
                // the line without a curve.
                var hz1 = CurrentRoadString.HorzLines.Where(cnl => cnl.FirstPoint == pt1 || cnl.SecondPoint == pt1).FirstOrDefault();
                if (hz1 != null && hz1.FirstPoint == pt1)
                {
                    var nhz = new ConstructionLine(ie1, pt1, RoadProject);
                    nhz.LocationType = defaultValues.LocationType;
                    nhz.DesignStandardID = defaultValues.DesignStandardID;
                    nhz.Category = defaultValues.Category;
                    nhz.TerrainType = defaultValues.TerrainType;
                    nhz.UserDesignSpeed = defaultValues.UserDesignSpeed;
                    nhz.CrossfallRateLeft = nhz.CrossfallRateRight = -defaultValues.CrossfallRate;
                    CurrentRoadString.HorzLines.Add(nhz);
                    if (hz1 != null)
                    {
                        try
                        {
                            // The curve goes from the incoming line to the outgoing one, so the
                            // new line comes first here.
                            var curv = InsertHzCurve(nhz, hz1, defaultHorzInput);
                            if (curv == null)
                            {
                                // A null curve rolls back the new IP and line and returns null,
                                // with no reset and no undo point.
                                CurrentRoadString.HorzIPPoints.Remove(ie1);
                                CurrentRoadString.HorzLines.Remove(nhz);
                                return null;
                            }
                        }
                        catch (ProjectOperationException)
                        {
                            // The exception rolls back the same additions before it is rethrown to
                            // the caller.
                            CurrentRoadString.HorzIPPoints.Remove(ie1);
                            CurrentRoadString.HorzLines.Remove(nhz);
                            throw;
                        }
                    }
                    SortHzIPNames();
                    ResetAnalysisResult(); ResetIPTableDefinition();
                    CurrentRoadString.ResetIntermediateData(clearRWData: true, clearVtData: true);
                    SetUndoPoint("Add a horizontal line" + nhz.Mark);
                    return nhz;
                }
                else
                {
                    var nhz = new ConstructionLine(pt1, ie1, RoadProject);
                    nhz.LocationType = defaultValues.LocationType;
                    nhz.DesignStandardID = defaultValues.DesignStandardID;
                    nhz.Category = defaultValues.Category;
                    nhz.TerrainType = defaultValues.TerrainType;
                    nhz.UserDesignSpeed = defaultValues.UserDesignSpeed;
                    nhz.CrossfallRateLeft = nhz.CrossfallRateRight = -defaultValues.CrossfallRate;
                    CurrentRoadString.HorzLines.Add(nhz);
                    if (hz1 != null)
                    {
                        try
                        {
                            // Here the existing line comes first, because the new line leaves pt1.
                            var curv = InsertHzCurve(hz1, nhz, defaultHorzInput);
                            if (curv == null)
                            {
                                CurrentRoadString.HorzIPPoints.Remove(ie1);
                                CurrentRoadString.HorzLines.Remove(nhz);
                                return null;
                            }
                        }
                        catch (ProjectOperationException)
                        {
                            CurrentRoadString.HorzIPPoints.Remove(ie1);
                            CurrentRoadString.HorzLines.Remove(nhz);
                            throw;
                        }
                    }
                    SortHzIPNames();
                    ResetAnalysisResult(); ResetIPTableDefinition();
                    CurrentRoadString.ResetIntermediateData(clearRWData: true, clearVtData: true);
                    SetUndoPoint("Add a horizontal line" + nhz.Mark);
                    return nhz;
                }

            }
            return null;
        }

        /// <summary>
        /// Behaves like the IPPoint-then-PointD overload, except that the new IP and the new line
        /// are inserted at index 0 of their lists rather than appended.
        /// </summary>
        public ConstructionLine AddHzLine(PointD newPoint, IPPoint pt1, HorzDefaultFacade defaultValues)
        {
            if (CurrentRoadString != null)
            {
                //Check duplicities
                foreach (var l in CurrentRoadString.HorzLines)
                {
                    // This is the same exact endpoint-pair test as in the overload that extends
                    // from pt1.
                    if ((l.FirstPoint == pt1 && l.SecondPoint.ToPointD() == newPoint) ||
                        (l.SecondPoint == pt1 && l.FirstPoint.ToPointD() == newPoint))
                        throw new ProjectOperationEntityOverlapException("Overlap with " + l.Mark);
                }

                var mark = getNextUniqueMark("IP", CurrentRoadString.HorzIPPoints.Cast<INamedEntity>().ToList());
                var ie1 = new IPPoint() { E = newPoint.X, N = newPoint.Y, Mark = mark };
                CurrentRoadString.HorzIPPoints.Insert(0, ie1);
                var hz1 = CurrentRoadString.HorzLines.Where(cnl => cnl.FirstPoint == pt1 || cnl.SecondPoint == pt1).FirstOrDefault();
                if (hz1 != null && hz1.FirstPoint == pt1)
                {
                    var nhz = new ConstructionLine(ie1, pt1, RoadProject);
                    nhz.LocationType = defaultValues.LocationType;
                    nhz.DesignStandardID = defaultValues.DesignStandardID;
                    nhz.Category = defaultValues.Category;
                    nhz.TerrainType = defaultValues.TerrainType;
                    nhz.UserDesignSpeed = defaultValues.UserDesignSpeed;
                    nhz.CrossfallRateLeft = nhz.CrossfallRateRight = -defaultValues.CrossfallRate;
                    CurrentRoadString.HorzLines.Insert(0, nhz);
                    if (hz1 != null)
                    {
                        try
                        {
                            // Rollback on a null curve or an exception removes the IP and line
                            // that were inserted at the front.
                            var curv = InsertHzCurve(nhz, hz1, defaultHorzInput);
                            if (curv == null)
                            {
                                CurrentRoadString.HorzIPPoints.Remove(ie1);
                                CurrentRoadString.HorzLines.Remove(nhz);
                                return null;
                            }
                        }
                        catch (ProjectOperationException)
                        {
                            CurrentRoadString.HorzIPPoints.Remove(ie1);
                            CurrentRoadString.HorzLines.Remove(nhz);
                            throw;
                        }
                    }
                    SortHzIPNames();
                    ResetAnalysisResult(); ResetIPTableDefinition();
                    CurrentRoadString.ResetIntermediateData(clearRWData: true, clearVtData: true);
                    SetUndoPoint("Add a horizontal line" + nhz.Mark);
                    return nhz;
                }
                else
                {
                    var nhz = new ConstructionLine(pt1, ie1, RoadProject);
                    nhz.LocationType = defaultValues.LocationType;
                    nhz.DesignStandardID = defaultValues.DesignStandardID;
                    nhz.Category = defaultValues.Category;
                    nhz.TerrainType = defaultValues.TerrainType;
                    nhz.UserDesignSpeed = defaultValues.UserDesignSpeed;
                    nhz.CrossfallRateLeft = nhz.CrossfallRateRight = -defaultValues.CrossfallRate;
                    CurrentRoadString.HorzLines.Insert(0, nhz);
                    if (hz1 != null)
                    {
                        try
                        {
                            var curv = InsertHzCurve(hz1, nhz, defaultHorzInput);
                            if (curv == null)
                            {
                                CurrentRoadString.HorzIPPoints.Remove(ie1);
                                CurrentRoadString.HorzLines.Remove(nhz);
                                return null;
                            }
                        }
                        catch (ProjectOperationException)
                        {
                            CurrentRoadString.HorzIPPoints.Remove(ie1);
                            CurrentRoadString.HorzLines.Remove(nhz);
                            throw;
                        }
                    }
                    SortHzIPNames();
                    ResetAnalysisResult(); ResetIPTableDefinition();
                    CurrentRoadString.ResetIntermediateData(clearRWData: true, clearVtData: true);
                    SetUndoPoint("Add a horizontal line" + nhz.Mark);
                    return nhz;
                }

            }
            return null;
        }

        /// <summary>
        /// Forwards to the four-argument overload with its flag set to true.
        /// </summary>
        public ConstructionLine AddHzLine(IPPoint pt1, IPPoint pt2, HorzDefaultFacade defaultValues)
        {
            return AddHzLine(pt1, pt2, defaultValues, true);
        }
        #endregion
    }

}
