/*
 * Edits the vertical alignment of the current road string. That alignment is made of IP points
 * kept in chainage order, elevation lines joining consecutive points, and vertical curves centred
 * on the shared point (PVI2) of two touching lines. Adding or removing a point rewires the
 * neighbouring lines and curves and carries the K and VCL of surviving curves across the change; a
 * failed add or move is rolled back before the exception is rethrown. Successful public edits
 * finish the same way: re-sort IP names, reset analysis and intermediate data, then record an undo
 * point. Auto-adjust solves numerically for the IP elevation that puts a vertical curve through an
 * intersection with another road string.
 */
using DALSARIO.RenviTra.Engine;
using DALSARIO.Framework.Interface;
using DALSARIO.Geometry;
using DALSARIO.Geometry.EquationSolver;
using DALSARIO.Library.Mvvm;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.BrivoVik
{
    public partial class Project : ObservableObject, IProject, IMESCopy<Project>, IMESSerialize
    {
        #region VERTICAL IP POINTS
        /// <summary>
        /// Inserts a new IP at chainage x and elevation y, keeping VertPoints sorted, and returns
        /// null if there is no current road string or a point already has exactly this chainage.
        /// Example with chainages 0, 100, 200: x = 150 stops the scan at index 2 and inserts there;
        /// x = 250 finds no larger chainage and appends. Lines and curves are then rebuilt around
        /// the new point; if that throws, every change made here is undone and the exception is
        /// rethrown.
        /// </summary>
        public VerticalPoint AddVtPoint(string mark, double x, double y)
        {
            if (CurrentRoadString == null)
            {
                return null;
            }

            // -1 means no existing point lies beyond x, so the new point goes at the end.
            int insertIndex = -1;
            VerticalPoint pt = null;
            for (int i = 0; i < CurrentRoadString.VertPoints.Count; i++)
            {
                pt = CurrentRoadString.VertPoints[i];
                // Exact equality only, so 150.0 is rejected but 150.0001 is accepted.
                if (pt.Chainage == x)
                {
                    return null;
                }
                else if (pt.Chainage > x)
                {
                    insertIndex = i;
                    break;
                }
            }
            pt = new VerticalPoint { Chainage = x, Elevation = y, Mark = mark };
            if (insertIndex == -1)
            {
                CurrentRoadString.VertPoints.Add(pt);
            }
            else
            {
                CurrentRoadString.VertPoints.Insert(insertIndex, pt);
            }

            // A single point has nothing to connect to, so the line and curve work is skipped.
            if (CurrentRoadString.VertPoints.Count >= 2)
            {
                ElevationLine newLn1 = null, newLn2 = null, existing = null;
                VertCurve wasVc1 = null, wasVc2 = null;
                try
                {
                    // Appended point: join it to the previous last point. AddVtLine also creates
                    // the curve at that previous point when a line already ends there.
                    if (insertIndex == -1)
                    {
                        CheckLineValidity(CurrentRoadString.VertPoints[CurrentRoadString.VertPoints.Count - 2], pt);
                        AddVtLine(CurrentRoadString.VertPoints[CurrentRoadString.VertPoints.Count - 2], pt, false);

                    }
                    else if (insertIndex == 0)
                    {
                        CheckLineValidity(pt, CurrentRoadString.VertPoints[1]);
                        AddVtLine(pt, CurrentRoadString.VertPoints[1], false);
                    }
                    else
                    {
                        // Point placed between two neighbours, which now sit at insertIndex - 1
                        // and insertIndex + 1; the line that joined them must be split in two.
                        var pt1 = CurrentRoadString.VertPoints[insertIndex - 1];
                        var pt2 = CurrentRoadString.VertPoints[insertIndex + 1];
                        existing = findVtLine(pt1, pt2);

                        // Both halves are checked before anything is removed, so a rejected split
                        // leaves the existing line and curves untouched.
                        CheckLineValidity(pt1, pt);
                        CheckLineValidity(pt, pt2);
                        // Each pair holds (VCL, K) of the curve at a neighbour so it can be
                        // re-applied after the split. It stays at its default zeros when no curve
                        // existed there.
                        KeyValuePair<double, double> prevVcLK = new KeyValuePair<double, double>();
                        KeyValuePair<double, double> nextVcLK = new KeyValuePair<double, double>();
                        if (existing != null)
                        {
                            // Curve at pt1, whose PVI2 is the split line's start.
                            wasVc1 = CurrentRoadString.VertCurves.SingleOrDefault(c => c.PVI2 == existing.FirstPoint);
                            if (wasVc1 != null)
                            {
                                prevVcLK = new KeyValuePair<double, double>(wasVc1.VCL, wasVc1.K);
                            }
                            // Curve at pt2, whose PVI2 is the split line's end.
                            wasVc2 = CurrentRoadString.VertCurves.SingleOrDefault(c => c.PVI2 == existing.SecondPoint);
                            if (wasVc2 != null)
                            {
                                nextVcLK = new KeyValuePair<double, double>(wasVc2.VCL, wasVc2.K);
                            }
                            // RemoveVtLines also deletes both curves recorded above, because they
                            // reference this line's endpoints as PVI3 and PVI1.
                            RemoveVtLines(new[] { existing }, false);
                        }
                        // AddVtLineOnly adds no curves, so the curves at pt1, pt and pt2 are
                        // created explicitly below, in a known order.
                        newLn1 = AddVtLineOnly(pt1, pt, false);
                        newLn2 = AddVtLineOnly(pt, pt2, false);

                        // The curve at the new point starts at its minimum K, as set in
                        // AddVtCurve.
                        AddVtCurve(newLn1, newLn2, false);
                        // update vertical curves if any.
                        var prev = findPreviousVtLine(newLn1);
                        if (prev != null)
                        {
                            var prevCurve = AddVtCurve(prev, newLn1, false);
                            // Value is K and Key is VCL, matching the (K, VCL) order SetK_VCL is
                            // given elsewhere in this code.
                            prevCurve.SetK_VCL(prevVcLK.Value, prevVcLK.Key);
                            UpdateVertCurve(prevCurve);
                        }
                        var next = findNextVtLine(newLn2);
                        if (next != null)
                        {
                            var nextCurve = AddVtCurve(newLn2, next, false);
                            nextCurve.SetK_VCL(nextVcLK.Value, nextVcLK.Key);
                            UpdateVertCurve(nextCurve);
                        }
                    }
                }
                catch
                {
                    // Rollback: remove the point and any half-lines. Removing those lines also
                    // drops curves that reference them.
                    CurrentRoadString.VertPoints.Remove(pt);
                    if (newLn1 != null)
                    {
                        RemoveVtLines(new[] { newLn1 }, false);
                    }

                    if (newLn2 != null)
                    {
                        RemoveVtLines(new[] { newLn2 }, false);
                    }

                    // The original line is rebuilt only if it was actually removed before the
                    // failure.
                    if (existing != null && !CurrentRoadString.VertLines.Contains(existing))
                    {
                        // The rebuilt line is a new object; the old curves are recreated against
                        // it rather than reinserted.
                        var restored = AddVtLineOnly(existing.FirstPoint, existing.SecondPoint, false);
                        var prevLn = findPreviousVtLine(restored);
                        if (wasVc1 != null && prevLn != null)
                        {
                            var cv1 = AddVtCurve(prevLn, restored, false);
                            cv1.SetK_VCL(wasVc1.K, wasVc1.VCL);
                            UpdateVertCurve(cv1);
                        }
                        var nextLn = findNextVtLine(restored);
                        if (wasVc2 != null && nextLn != null)
                        {
                            var cv2 = AddVtCurve(restored, nextLn, false);
                            cv2.SetK_VCL(wasVc2.K, wasVc2.VCL);
                            UpdateVertCurve(cv2);
                        }
                    }
                    // The caller still sees the original failure after the rollback.
                    throw;
                }
            }
            // Runs only on success; an exception from the block above skips the name sort,
            // analysis reset and undo point.
            CurrentRoadString.sortVtIPNames();
            ResetAnalysisResult();
            CurrentRoadString.ResetIntermediateData(false, true);
            SetUndoPoint("Add a vertical Point: " + mark, true);
            return pt;
        }

        /// <summary>
        /// Refreshes a curve after its geometry changed. The project setting
        /// Parameter.RoadDesign.UpdateVCL decides whether UpdateVCL or UpdateK is called on the
        /// curve.
        /// </summary>
        private void UpdateVertCurve(VertCurve cv)
        {
            if (Parameter.RoadDesign.UpdateVCL)
            {
                cv.UpdateVCL();
            }
            else
            {
                cv.UpdateK();
            }
        }

        /// <summary>
        /// Throws when the proposed line p1-&gt;p2 lies on the same straight line, within a 0.01
        /// tolerance, as a line that ends at p1 or starts at p2. Two such consecutive lines would
        /// have no grade change for a vertical curve to sit on.
        /// </summary>
        private void CheckLineValidity(VerticalPoint p1, VerticalPoint p2)
        {
            foreach (var line in CurrentRoadString.VertLines)
            {
                // XOR: a line is tested when it touches p1 as its end or p2 as its start, but not
                // when both hold at once.
                if (line.SecondPoint.Equals(p1) ^ line.FirstPoint.Equals(p2)) // if only one line has same points of consecutive lines
                {
                    LineD ln1 = new LineD(p1.ToPointD(), p2.ToPointD());
                    if (ln1.IsLineOverlapEx(line.ToLineD(), 0.01))
                    {
                        throw new ProjectOperationException("Point causes consecutive lines to be parallel.");
                    }
                }
            }
        }

        /// <summary>
        /// Moves an IP, clamping the chainage to [0, road length]; for example x = -5 becomes 0. An
        /// invalid resulting geometry restores the old position and rethrows. After validation, all
        /// curves are refreshed; an exception in that phase does not propagate, and the point stays
        /// at its new position.
        /// </summary>
        public void RelocateVtPoint(VerticalPoint pt, double x, double y, bool undo)
        {
            if (x < 0)
            {
                x = 0;
            }
            double currentLength = CurrentRoadString.GetLength();
            if (x > currentLength)
            {
                x = currentLength;
            }
            double previousX = pt.Chainage;
            double previousY = pt.Elevation;
            // The point is mutated in place before validation because CheckLineValidity reads the
            // lines' live endpoint objects.
            pt.Chainage = x;
            pt.Elevation = y;
            try
            {
                // Only lines touching the moved point are re-validated, since only they change
                // direction.
                foreach (var line in CurrentRoadString.VertLines)
                {
                    if (line.SecondPoint.Equals(pt) || line.FirstPoint.Equals(pt))
                    {
                        CheckLineValidity(line.FirstPoint, line.SecondPoint);
                    }
                }
            }
            catch
            {
                pt.Chainage = previousX;
                pt.Elevation = previousY;
                throw;
            }

            try
            {
                // Every curve is refreshed, not just the one at pt, because a moved point can be
                // PVI1 or PVI3 of its neighbours' curves.
                foreach (var vc in CurrentRoadString.VertCurves)
                {
                    UpdateVertCurve(vc);
                }

                // The curve centred at the moved point takes design speed and type from the road
                // properties at its new chainage.
                var intersectingCurve = CurrentRoadString.VertCurves.Where(c => c.PVI2 == pt).SingleOrDefault();
                if (intersectingCurve != null)
                {
                    IRoadSpec roadProperties = CurrentRoadString.GetPropertiesOnLine(x);
                    if (roadProperties != null)
                    {
                        intersectingCurve.DesignSpeed = roadProperties.UserDesignSpeed;
                        intersectingCurve.DesignType = roadProperties.Design;
                    }
                }
            }
            catch
            {
                // Returning from catch still runs the finally block, so name sorting, the resets
                // and the optional undo point happen on both outcomes of this phase.
                return;
            }
            finally
            {
                CurrentRoadString.sortVtIPNames();
                ResetAnalysisResult();
                CurrentRoadString.ResetIntermediateData(false, true);
                if (undo)
                {
                    SetUndoPoint("Moved Vertical IP Point, " + pt.Mark, true);
                }
            }
        }

        /// <summary>
        /// Moves the selected IP vertically so that the alignment meets an intersection with
        /// another road string found within 0.1 of the IP's chainage. An end point with no curve
        /// simply takes the intersection elevation. An IP carrying a curve is solved numerically so
        /// that the curve elevation at the IP's chainage equals the intersection Z. On any failure
        /// the IP is put back and an error message is shown.
        /// </summary>
        public void AutoAdjustVtPoint(VerticalPoint selection, IMessageBoxService msgboxSvc)
        {
            var rString = CurrentRoadString;
            var isect = FindIntersection(rString);

            if (isect == null)
            {
                return;
            }

            VertCurve curveOnSelection = null;
            IntersectedRoadString irs = null;
            foreach (var roadSt in isect)
            {
                // The first intersection within 0.1 chainage of the IP is taken.
                if (Math.Abs(roadSt.IntersectionPos - selection.Chainage) < 0.1)
                {
                    irs = roadSt;
                    var vc = rString.VertCurves.Where(vcv => vcv.PVI2 == selection).SingleOrDefault();
                    if (vc == null)
                    {
                        // An intersection at an interior IP without a curve leaves nothing to
                        // adjust, so the method returns silently. End points continue, because
                        // they never carry a curve.
                        if (rString.VertPoints.First() == selection || rString.VertPoints.Last() == selection)
                        {
                            break;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        curveOnSelection = vc;
                        break;
                    }
                }
            }
            double previousX = selection.Chainage;
            double previousY = selection.Elevation;
            try
            {
                if (curveOnSelection == null)
                {// no vertical curve -> line intersection
                    if (irs == null)
                    {
                        msgboxSvc.ShowInformation("There is no intersection point to be adjusted to.");
                        return;
                    }
                    else
                    {
                        // Only end points are moved in the no-curve branch. For any other IP, irs
                        // is only set when the loop returned early or found a curve, so this case
                        // does not arise.
                        if (rString.VertPoints.First() == selection || rString.VertPoints.Last() == selection)
                        {
                            RelocateVtPoint(selection, previousX, Math.Round(irs.IntersectionPoint.Z, 3), true);
                        }
                        return;
                    }
                }
                else
                {// vertical curve on selection
                    // Maps a trial IP elevation to the gap between the curve and the target. It
                    // mutates selection.Elevation and refreshes every curve on each call, which is
                    // why the outer catch restores the original position.
                    Func<double, double> func = (double elevation) =>
                    {
                        selection.Elevation = elevation;
                        foreach (var vc in CurrentRoadString.VertCurves)
                        {
                            UpdateVertCurve(vc);
                        }
                        // Rounding to 3 decimals matches the rounding of the final elevation
                        // passed to RelocateVtPoint.
                        return Math.Round(curveOnSelection.GetElevationOnCurve(previousX), 3) - irs.IntersectionPoint.Z;
                    };
                    var initDiff = func(previousY);

                    BisectionSolver solver = new BisectionSolver
                    {
                        Tolerance = 0.0005,
                        ToleranceOnX = true,
                        Function = func
                    };

                    // The bracket runs from the current elevation toward int.MinValue or
                    // int.MaxValue, depending on the sign of the starting gap, so the first root
                    // lies on the side that can cancel that gap.
                    solver.topX = initDiff > 0 ? selection.Elevation : int.MinValue;
                    solver.bottomX = initDiff > 0 ? int.MaxValue : selection.Elevation;

                    var root0 = solver.FindRoot();

                    // Records whether the first root lies above the target Z; this picks which
                    // sign FindPointWithSign looks for and which direction to search for a second
                    // root.
                    bool isCurveBottom = root0 > irs.IntersectionPoint.Z;

                    List<double> potentialRoot = new List<double>();
                    try
                    {// try to find the opposite side
                        // The gap is searched for a value of the opposite sign beyond root0. When
                        // one is found, a second root must lie between it and the far bound.
                        var oppositeRoot = FindPointWithSign(func, isCurveBottom ? int.MinValue : int.MaxValue, root0, isCurveBottom);
                        solver.topX = isCurveBottom ? int.MinValue : oppositeRoot;
                        solver.bottomX = isCurveBottom ? oppositeRoot : int.MaxValue;

                        var root1 = solver.FindRoot();

                        // Bisecting between the two roots gives a third candidate between them.
                        solver.topX = Math.Max(root0, root1);
                        solver.bottomX = Math.Min(root0, root1);

                        var root2 = solver.FindRoot();
                        potentialRoot.Add(root2);
                        potentialRoot.Add(root1);
                        potentialRoot.Add(root0);
                        // Candidates are ordered: the middle root first, then whichever outer root
                        // is nearer to it. Example: root2 = 105, root1 = 110, root0 = 102; since 5
                        // > 3 the order becomes 105, 102, 110.
                        if (Math.Abs(root1 - root2) > Math.Abs(root0 - root2))
                        {
                            potentialRoot[1] = root0;
                            potentialRoot[2] = root1;
                        }
                    }
                    catch (ProjectOperationException)
                    {
                        // find around to find intersection
                        try
                        {
                            // The first direction failed, so the opposite side of root0 is
                            // searched instead.
                            var oppositeRoot = FindPointWithSign(func, isCurveBottom ? int.MaxValue : int.MinValue, root0, isCurveBottom);
                            solver.topX = isCurveBottom ? oppositeRoot : int.MinValue;
                            solver.bottomX = isCurveBottom ? int.MaxValue : oppositeRoot;

                            var root1 = solver.FindRoot();
                            // Candidates are ordered by closeness to the target Z, nearest first.
                            if (Math.Abs(root1 - irs.IntersectionPoint.Z) > Math.Abs(root0 - irs.IntersectionPoint.Z))
                            {
                                potentialRoot = new List<double> { root0, root1 };
                            }
                            else
                            {
                                potentialRoot = new List<double> { root1, root0 };
                            }
                        }
                        catch (ProjectOperationException)
                        {
                            potentialRoot = new List<double> { root0 };
                        }
                    }
                    // Each candidate is tried in order through RelocateVtPoint, which validates
                    // the geometry. A rejected candidate moves on to the next one, and only the
                    // last failure escapes to the outer catch.
                    for (int i = 0; i < potentialRoot.Count; i++)
                    {
                        try
                        {
                            RelocateVtPoint(selection, previousX, Math.Round(potentialRoot[i], 3), true);
                            break;
                        }
                        catch
                        {
                            if (i == potentialRoot.Count - 1)
                            {
                                throw;
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // The original position is restored with undo off, so only successful relocations
                // record an undo point.
                RelocateVtPoint(selection, previousX, previousY, false);
                msgboxSvc.ShowError(err.Message, "Unable to Auto-adjust.");
            }
        }

        /// <summary>
        /// Searches between initial1 and initial2 for an x where func is at or below zero
        /// (findNegative) or at or above zero, and returns the first quarter-point that qualifies.
        /// Otherwise it keeps the half whose probe value is nearer the wanted sign. Example: 0 and
        /// 8 give mid 4 and probes 2 and 6; with findNegative, f(2) = 3 and f(6) = 1, neither
        /// qualifies, 3 &lt; 1 is false, so top becomes 4 and the search continues on [4, 8].
        /// </summary>
        private static double FindPointWithSign(Func<double, double> func, double initial1, double initial2, bool findNegative)
        {
            double top = initial1;
            double bottom = initial2;
            while (true)
            {
                // Stops once the interval is narrower than 0.0005; the exception type is the one
                // AutoAdjustVtPoint catches to try the other direction.
                if (Math.Abs(top - bottom) < 0.0005)
                {
                    throw new ProjectOperationException("Failed to locate suitable elevation for selected point.");
                }
                else
                {
                    var mid = (top + bottom) / 2;
                    var midUpper = (top + mid) / 2;
                    var midUpperY = func(midUpper);

                    if (findNegative && midUpperY <= 0 || !findNegative && midUpperY >= 0)
                    {
                        return midUpper;
                    }

                    var midLower = (bottom + mid) / 2;
                    var midLowerY = func(midLower);

                    if (findNegative && midLowerY <= 0 || !findNegative && midLowerY >= 0)
                    {
                        return midLower;
                    }

                    // When findNegative is set, a smaller upper-probe value means the lower half
                    // is kept, and the reverse applies for positive values.
                    if (findNegative ? midUpperY < midLowerY : midLowerY < midUpperY)
                    {
                        bottom = mid;
                    }
                    else
                    {
                        top = mid;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes each given IP together with every curve and line that references it. An interior
        /// point's two neighbours are rejoined by one line, and the curves at those neighbours get
        /// back the K and VCL they had before. An end point just loses its single line. An undo
        /// point is recorded only if at least one point was actually removed.
        /// </summary>
        public void RemoveVtPoints(VerticalPoint[] pts)
        {
            if (CurrentRoadString == null)
            {
                return;
            }
            bool updated = false;
            foreach (var item in pts)
            {
                // The curve at the previous neighbour has this point as PVI3 and goes into VcLk.
                // The curve at the next neighbour has it as PVI1 and goes into EnLk. Both are
                // stored as (VCL, K).
                KeyValuePair<double, double> toBeDeletedVcLk = new KeyValuePair<double, double>();
                KeyValuePair<double, double> toBeDeletedEnLk = new KeyValuePair<double, double>();

                var lnsContainedPt = CurrentRoadString.VertCurves.Where(ln => ln.PVI1 == item || ln.PVI2 == item || ln.PVI3 == item);
                if (lnsContainedPt.Count() > 0)
                {
                    var ary = lnsContainedPt.ToArray();
                    foreach (var l in ary)
                    {
                        if (l.PVI1 == item)
                        {
                            toBeDeletedEnLk = new KeyValuePair<double, double>(l.VCL, l.K);
                        }
                        else if (l.PVI3 == item)
                        {
                            toBeDeletedVcLk = new KeyValuePair<double, double>(l.VCL, l.K);
                        }
                        // The curve centred on this point (PVI2 == item) is dropped without saving
                        // its values.
                        CurrentRoadString.VertCurves.Remove(l);
                    }
                }
                var ln4 = CurrentRoadString.VertLines.Where(ln => (ln.FirstPoint == item || ln.SecondPoint == item));
                VerticalPoint vPt1 = null, vPt2 = null;
                // A line starting at the point gives the next neighbour; a line ending at it gives
                // the previous one.
                foreach (var l in ln4.ToArray())
                {
                    if (l.FirstPoint == item)
                    {
                        vPt2 = l.SecondPoint;
                    }
                    else
                    {
                        vPt1 = l.FirstPoint;
                    }
                    CurrentRoadString.VertLines.Remove(l);
                }
                if (vPt1 != null && vPt2 != null)
                {
                    // The swap ensures vPt1 has the lower chainage, so the rejoining line runs
                    // forward.
                    if (vPt2.Chainage < vPt1.Chainage)
                    {
                        var tmpPt = vPt1;
                        vPt1 = vPt2;
                        vPt2 = tmpPt;
                    }
                    // AddVtLine recreates curves at both neighbours at minimum K; their saved
                    // values are then re-applied.
                    AddVtLine(vPt1, vPt2, false);
                    var vc1 = CurrentRoadString.VertCurves.SingleOrDefault(c => c.PVI2 == vPt1);
                    if (vc1 != null)
                    {
                        vc1.SetK_VCL(toBeDeletedVcLk.Value, toBeDeletedVcLk.Key);
                        UpdateVertCurve(vc1);
                    }
                    var vc2 = CurrentRoadString.VertCurves.SingleOrDefault(c => c.PVI2 == vPt2);
                    if (vc2 != null)
                    {
                        vc2.SetK_VCL(toBeDeletedEnLk.Value, toBeDeletedEnLk.Key);
                        UpdateVertCurve(vc2);
                    }
                }
                if (CurrentRoadString.VertPoints.Remove(item))
                {
                    updated = true;
                }
            }
            if (updated)
            {
                CurrentRoadString.sortVtIPNames();
                ResetAnalysisResult();
                CurrentRoadString.ResetIntermediateData(false, true);
                SetUndoPoint("Remove vertical IP points", true);
            }
        }

        /// <summary>
        /// Finds the line joining two points in either direction. SingleOrDefault means more than
        /// one such line is an error.
        /// </summary>
        private ElevationLine findVtLine(VerticalPoint pt1, VerticalPoint pt2)
        {
            return CurrentRoadString.VertLines.Where(cl => (cl.FirstPoint == pt1 && cl.SecondPoint == pt2) || (cl.FirstPoint == pt2 && cl.SecondPoint == pt1)).SingleOrDefault();
        }
        /// <summary>
        /// Returns the first line, in list order, that starts where ln ends, or null at the end of
        /// the alignment.
        /// </summary>
        private ElevationLine findNextVtLine(ElevationLine ln)
        {
            foreach (var item in CurrentRoadString.VertLines)
            {
                if (item.FirstPoint == ln.SecondPoint)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first line, in list order, that ends where ln starts, or null at the start
        /// of the alignment.
        /// </summary>
        private ElevationLine findPreviousVtLine(ElevationLine ln)
        {
            foreach (var item in CurrentRoadString.VertLines)
            {
                if (item.SecondPoint == ln.FirstPoint)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Appends a line and creates the curves at its joints with any preceding or following
        /// line. If a curve there is rejected as overlapping (parallel lines or an existing curve),
        /// the line is removed again, but the line object is still returned to the caller.
        /// </summary>
        public ElevationLine AddVtLine(VerticalPoint pt1, VerticalPoint pt2, bool undo)
        {
            if (CurrentRoadString == null)
            {
                return null;
            }
            var newLine = new ElevationLine(pt1, pt2);
            CurrentRoadString.VertLines.Add(newLine);
            try
            {
                var previousElevationLine = findPreviousVtLine(newLine);
                if (previousElevationLine != null)
                {
                    AddVtCurve(previousElevationLine, newLine, false);
                }
                var nextElevationLine = findNextVtLine(newLine);
                if (nextElevationLine != null)
                {
                    AddVtCurve(newLine, nextElevationLine, false);
                }
            }
            catch (ProjectOperationEntityOverlapException)
            {
                CurrentRoadString.VertLines.Remove(newLine);
            }
            // With undo off, callers inside this file perform the reset and undo step themselves
            // after the whole edit.
            if (undo)
            {
                ResetAnalysisResult();
                CurrentRoadString.ResetIntermediateData(false, true);
                SetUndoPoint("Add a vertical line", true);
            }
            return newLine;
        }

        /// <summary>
        /// Adds a line without creating any curves. It is placed next to a neighbouring line so
        /// that VertLines stays in chainage order: before a line starting at pt2, or after a line
        /// ending at pt1.
        /// </summary>
        private ElevationLine AddVtLineOnly(VerticalPoint pt1, VerticalPoint pt2, bool undo)
        {
            if (CurrentRoadString == null)
            {
                return null;
            }
            var ln = CurrentRoadString.VertLines.Where(cnl => (cnl.FirstPoint == pt1 || cnl.SecondPoint == pt2 || cnl.FirstPoint == pt2 || cnl.SecondPoint == pt1)).FirstOrDefault();
            var newLine = new ElevationLine(pt1, pt2);
            if (ln != null)
            {
                if (ln.FirstPoint == pt2)
                {
                    var idx = CurrentRoadString.VertLines.IndexOf(ln);
                    CurrentRoadString.VertLines.Insert(idx, newLine);
                }else if(ln.SecondPoint == pt1)
                {
                    var idx = CurrentRoadString.VertLines.IndexOf(ln);
                    CurrentRoadString.VertLines.Insert(idx + 1, newLine);
                }
            }
            else
            { 
            CurrentRoadString.VertLines.Add(newLine);
            }
            return newLine;
        }

        /// <summary>
        /// Removes lines and the curves that use them: a curve whose PVI1 is the line's start sits
        /// at the line's far end, and a curve whose PVI3 is the line's end sits at its near end.
        /// </summary>
        public void RemoveVtLines(ElevationLine[] lns, bool undo)
        {
            if (CurrentRoadString == null)
            {
                return;
            }
            bool updated = false;
            foreach (var item in lns)
            {
                if (CurrentRoadString.VertLines.Remove(item))
                {
                    var vCurves = CurrentRoadString.VertCurves.Where(ccv => ccv.PVI1 == item.FirstPoint || ccv.PVI3 == item.SecondPoint).ToArray();
                    foreach (var cv in vCurves)
                    {
                        CurrentRoadString.VertCurves.Remove(cv);
                    }
                    updated = true;
                }
            }
            if (updated && undo)
            {
                ResetAnalysisResult();
                CurrentRoadString.ResetIntermediateData(false, true);
                SetUndoPoint("Remove vertical lines", true);
            }

        }

        /// <summary>
        /// Creates a curve at the point shared by two lines, with PVI1 and PVI3 as the other ends.
        /// It throws for identical lines, lines overlapping within 0.01, lines without a common
        /// point, or a point that already has a curve. Design speed comes from the road properties
        /// at that chainage, defaulting to 60 when none exist. K starts at the curve's MinK.
        /// </summary>
        public VertCurve AddVtCurve(ElevationLine ln1, ElevationLine ln2, bool undo)
        {
            if (CurrentRoadString == null)
            {
                return null;
            }
            if (ln1 == ln2)
            {
                throw new ProjectOperationEntityOverlapException("Selected lines are the same.");
            }

            if (ln1.ToLineD().IsLineOverlapEx(ln2.ToLineD(), 0.01))
            {
                throw new ProjectOperationEntityOverlapException("Selected lines parallel.");
            }
            var pt11 = ln1.FirstPoint;
            var pt12 = ln1.SecondPoint;
            var pt21 = ln2.FirstPoint;
            var pt22 = ln2.SecondPoint;
            var pts1 = new[] { pt11, pt12 };
            var pts2 = new[] { pt21, pt22 };
            // Set intersection of the two endpoint pairs gives the shared vertex, or null when the
            // lines do not touch.
            var fociPoint = pts1.Intersect(pts2).SingleOrDefault();
            if (fociPoint == null)
            {
                throw new ProjectOperationNonConnectedEntitiesException("Cannot find a common point.");
            }
            if (CurrentRoadString.VertCurves.Where(c => c.PVI2 == fociPoint).Count() > 0)
            {
                throw new ProjectOperationEntityOverlapException($"Cannot add a curve at [{fociPoint.Mark}] as another curve is already exist.");
            }
            var pt1 = pts1.Except(new[] { fociPoint }).Single();
            var pt2 = pts2.Except(new[] { fociPoint }).Single();
            var roadProperty = CurrentRoadString.GetPropertiesOnLine(fociPoint.Chainage);
            var nCurve = new VertCurve(RoadProject) { PVI1 = pt1, PVI2 = fociPoint, PVI3 = pt2
                , DesignSpeed = roadProperty == null ? 60 : roadProperty.UserDesignSpeed, DesignType = roadProperty == null? null : roadProperty.Design };
            nCurve.K = nCurve.MinK;

            if (CurrentRoadString.VertCurves.Count == 0)
            {
                CurrentRoadString.VertCurves.Add(nCurve);
            }
            else
            {
                bool added = false;
                // Keeps VertCurves in the same order as their PVI2 in VertPoints. Example: points
                // P0 to P4 with curves at P1 and P3; a new curve at P2 (index 2) is inserted
                // before the P3 curve (index 3), at list position 1.
                var fociIdx = CurrentRoadString.VertPoints.IndexOf(fociPoint);
                for (int i = 0; i < CurrentRoadString.VertCurves.Count; i++)
                {
                    VertCurve curve = CurrentRoadString.VertCurves[i];
                    int ptIdx = CurrentRoadString.VertPoints.IndexOf(curve.PVI2);
                    if (fociIdx < ptIdx)
                    {
                        CurrentRoadString.VertCurves.Insert(i, nCurve);
                        added = true;
                        break;
                    }
                }
                if(!added)
                {
                    CurrentRoadString.VertCurves.Add(nCurve);

                }
            }
            if (undo)
            {
                ResetAnalysisResult();
                CurrentRoadString.ResetIntermediateData(false, true);
                SetUndoPoint("Add a vertical curve", true);
            }
            return nCurve;
        }

        /// <summary>
        /// Removes the given curves and leaves lines and points untouched. Curves not in the list
        /// are ignored, and the reset and undo step runs only if something was removed and undo is
        /// requested.
        /// </summary>
        public void RemoveVtCurves(VertCurve[] lns, bool undo)
        {
            if (CurrentRoadString == null)
            {
                return;
            }
            bool updated = false;
            foreach (var item in lns)
            {
                if (CurrentRoadString.VertCurves.Remove(item))
                {
                    updated = true;
                }
            }
            if (updated && undo)
            {
                ResetAnalysisResult();
                CurrentRoadString.ResetIntermediateData(false, true);
                SetUndoPoint("Remove vertical curves", true);
            }

        }

        #endregion
    }
}
