/*
 * Edits the horizontal alignment and road-width layout of the project's current road string. The
 * line operations keep the string's HorzLines, HorzCurves and HorzIPPoints lists consistent with
 * each other. They append a closing line, insert a line, split a line at its midpoint or remove
 * lines. They create a curve at each new joint through the private InsertHzCurve and take back
 * partial additions when curve creation fails or returns null. The road-offset methods add, remove
 * or edit lanes in RoadOffsets2. Most edits that change something clear analysis results and
 * cached intermediate data before recording an undo point, so derived geometry is rebuilt from the
 * edited lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

using DALSARIO.Framework.Interface;
using DALSARIO.Library.Mvvm;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.BrivoVik
{
    public partial class Project : ObservableObject, IProject, IMESCopy<Project>, IMESSerialize
    {
        /// <summary>
        /// Add a horizontal line to the String, returns a newly created Line
        /// </summary>
        public ConstructionLine AddHzLine(IPPoint pt1, IPPoint pt2, HorzDefaultFacade defaultValues, bool undo)
        {
            // Returns null without changes when there is no current road string; the duplicate and
            // connectivity checks throw before anything is added to the lists.
            if (this.CurrentRoadString != null)
            {
                // first check if its going to make a loop
                // we only allow loop if its closing the last or first point of the String
                foreach(var cnl in this.CurrentRoadString.HorzLines)
                {
                    // Rejects a line that duplicates an existing one in either direction, e.g. a
                    // new C-B when B-C already exists.
                    if( (cnl.FirstPoint == pt1 && cnl.SecondPoint == pt2) ||
                        (cnl.FirstPoint == pt2 && cnl.SecondPoint == pt1))
                    {
                        throw new ProjectOperationEntityOverlapException("Overlap with " + cnl.Mark);
                    }
                }
                // These queries are deferred. They are counted below before newline is added, and
                // run again at First() after it is added. At that point newline also matches pt1
                // and pt2, but it sits at the end of the list, so First() still returns the
                // pre-existing line.
                var conNdx1 = this.CurrentRoadString.HorzLines.Where(cnl => cnl.FirstPoint == pt1 || cnl.SecondPoint == pt1);
                var conNdx2 = this.CurrentRoadString.HorzLines.Where(cnl => cnl.FirstPoint == pt2 || cnl.SecondPoint == pt2);

                // Each endpoint must touch exactly one existing line, that is, be an open start or
                // end of the chain. With lines A-B and B-C, joining C to A passes. Any line using
                // B fails, because B touches two lines, and a point touching no line fails too.
                if(conNdx1.Count() != 1 || conNdx2.Count() != 1)
                {
                    throw new ProjectOperationNonConnectedEntitiesException(pt1.Mark + " and " + pt2.Mark + " must be first or last point.");
                }

                var newline = new ConstructionLine(pt1, pt2, this.RoadProject);

                // The new line's design attributes come straight from the defaults facade.
                newline.LocationType = defaultValues.LocationType;
                newline.DesignStandardID = defaultValues.DesignStandardID;
                newline.Category = defaultValues.Category;
                newline.TerrainType = defaultValues.TerrainType;
                newline.UserDesignSpeed = defaultValues.UserDesignSpeed;

                // Crossfall is stored negated on both sides, so a default rate of 2.5 gives -2.5
                // left and right.
                newline.CrossfallRateLeft = 
                newline.CrossfallRateRight = -defaultValues.CrossfallRate;

                // now try to insert a curve, this is the first and the last line (the function will throw exception, if operation fails)
                this.CurrentRoadString.HorzLines.Add(newline);

                // The existing line at pt1 becomes the incoming line of the first curve, and the
                // new line leaves from it.
                var lineOut1 = conNdx1.First();
                HorzCurve curve1;
                try
                {
                    curve1 = InsertHzCurve(lineOut1, newline, defaultValues);  // for the line connecting to conNdx1
                }
                catch
                {
                    this.CurrentRoadString.HorzLines.Remove(newline);
                    throw;
                }
                // InsertHzCurve returns null only when there is no current road string; the line
                // is withdrawn and null is returned.
                if (curve1 == null)  // revert
                {
                    this.CurrentRoadString.HorzLines.Remove(newline);
                    return null;
                }

                // The second curve runs from the new line into the existing line at pt2, closing
                // the loop.
                var lineIn2 = conNdx2.First();
                HorzCurve curve2;
                try
                {
                    curve2 = InsertHzCurve(newline, lineIn2, defaultValues);  // for the line connecting to conNdx2
                }
                catch
                {
                    // Both additions are undone, the curve first and then the line, before the
                    // exception propagates.
                    this.CurrentRoadString.HorzCurves.Remove(curve1);
                    this.CurrentRoadString.HorzLines.Remove(newline);
                    throw;
                }
                if (curve2 == null)  // revert
                {
                    this.CurrentRoadString.HorzCurves.Remove(curve1);
                    this.CurrentRoadString.HorzLines.Remove(newline);
                    return null;
                }

                // IP names are re-sorted only after both curves exist, then cached results are
                // cleared so they are recomputed from the new geometry.
                this.SortHzIPNames();

                this.ResetAnalysisResult();
                this.ResetIPTableDefinition();
                this.CurrentRoadString.ResetIntermediateData(true, true);

                // Undo is recorded only on the success path and only when requested.
                if (undo)  this.SetUndoPoint("Add a closing line", true);

                return newline;
            }
            return null;
        }

        /// <summary>
        /// Inserts a line from pt1 to pt2 into the ordered HorzLines right after the line ending at
        /// pt1, and joins it with curves to its list neighbours. Unlike AddHzLine, failures while
        /// building curves are caught: partial additions are removed and null is returned.
        /// </summary>
        public ConstructionLine InsertHzLine(IPPoint pt1, IPPoint pt2, HorzDefaultFacade defaultValues, bool undo)
        {
            if (this.CurrentRoadString == null)
                return null;

            // first check if its going to make a loop
            // we only allow loop if its closing the last or first point of the String
            foreach (var cnl in this.CurrentRoadString.HorzLines)
            {
                // This check sits outside the try block, so an overlap throws to the caller
                // instead of producing a null result.
                if ((cnl.FirstPoint == pt1 && cnl.SecondPoint == pt2) ||
                    (cnl.FirstPoint == pt2 && cnl.SecondPoint == pt1))
                {
                    throw new ProjectOperationEntityOverlapException("Overlap with " + cnl.Mark);
                }
            }

            // find insertion index
            int idx = 0;
            // idx counts lines up to and including the first one whose SecondPoint is pt1, so the
            // new line goes right after it. With lines A-B, B-C and pt1 = C, idx ends at 2 and the
            // line is appended; with pt1 = B it is 1. If no line ends at pt1, idx is reset to 0
            // and the line goes to the front.
            bool firstFound = false;
            foreach (var cnl in this.CurrentRoadString.HorzLines)
            {
                idx++;
                if (cnl.SecondPoint == pt1)
                {
                    firstFound = true;
                    break;
                }
            }
            if (!firstFound)
                idx = 0;

            HorzCurve curve1 = null, curve2 = null;
            ConstructionLine newline = null;

            try
            {
                // construct new line
                newline = new ConstructionLine(pt1, pt2, this.RoadProject);
                newline.LocationType = defaultValues.LocationType;
                newline.DesignStandardID = defaultValues.DesignStandardID;
                newline.Category = defaultValues.Category;
                newline.TerrainType = defaultValues.TerrainType;
                newline.UserDesignSpeed = defaultValues.UserDesignSpeed;

                newline.CrossfallRateLeft = newline.CrossfallRateRight = -defaultValues.CrossfallRate;

                // add line
                this.CurrentRoadString.HorzLines.Insert(idx, newline);

                // add left curve
                if (idx > 0)
                {
                    // The line before the insertion point leads into the new line; this only runs
                    // when some line precedes it.
                    var lineOut1 = this.CurrentRoadString.HorzLines[idx - 1];
                    curve1 = InsertHzCurve(lineOut1, newline, defaultValues);  // for the newline and new line in existing

                }

                //add right curve
                if (idx < this.CurrentRoadString.HorzLines.Count - 1)
                {
                    // The bound is checked after the insert, so a following line exists only when
                    // idx + 1 is still inside the list; the new line then leads into it.
                    var lineIn2 = this.CurrentRoadString.HorzLines[idx + 1];
                    curve2 = InsertHzCurve(newline, lineIn2, defaultValues); // for the newline and existing line out
                }

                this.ResetAnalysisResult();
                this.ResetIPTableDefinition();
                this.CurrentRoadString.ResetIntermediateData(true, true);

                return newline;
            }
            catch
            {
                // Any exception from the curve inserts lands here. A curve variable stays null if
                // its insert threw, so only completed curves are removed, then the line, and null
                // is returned.
                if (curve1 != null)  this.CurrentRoadString.HorzCurves.Remove(curve1);
                if (curve2 != null)  this.CurrentRoadString.HorzCurves.Remove(curve2);
                if (newline != null)  this.CurrentRoadString.HorzLines.Remove(newline);

                return null;
            }
            finally
            {
                // The finally block records the undo point whenever undo is set, on the success
                // path and the caught failure path alike.
                if (undo)  this.SetUndoPoint("Insert a line", true);
            }
        }

        /// <summary>
        /// Splits cn at its midpoint. A new IP point is created there, cn is replaced by two lines
        /// through it, and the neighbouring curves are rewired to the halves. A new curve is placed
        /// at the new point, and an undo point is always recorded.
        /// </summary>
        public void BreakHzLine(ConstructionLine cn)
        {
            var rs = this.CurrentRoadString;
            if (rs != null)
            {
                // Check for horizontal curve exist
                var horzCurveIn = rs.HorzCurves.FirstOrDefault(x => x.SecondPoint == cn.FirstPoint && x.ThirdPoint == cn.SecondPoint);
                // horzCurveIn is the curve at cn.FirstPoint whose outgoing side runs along cn, and
                // horzCurveOut is the curve at cn.SecondPoint arriving along cn. Either is null
                // when cn has no curve at that end.
                var horzCurveOut = rs.HorzCurves.FirstOrDefault(x => x.FirstPoint == cn.FirstPoint && x.SecondPoint == cn.SecondPoint);

                // Get the middle point, insert a new IP Point
                var midpt = cn.ToLineD().MidPoint;

                // Get the index of the removed line
                int lidx = rs.HorzLines.IndexOf(cn);
                // lidx is taken before removal so the two halves can fill the same slot, ln1 at
                // lidx and ln2 right after it.
                rs.HorzLines.Remove(cn);

                // get the index of the ipPt in the IPPoints list
                int ipidx = rs.HorzIPPoints.IndexOf(cn.SecondPoint);
                // The new point gets the next IP mark not already used among the existing IP
                // points.
                string mark = getNextUniqueMark("IP", rs.HorzIPPoints.Cast<INamedEntity>().ToList());
                IPPoint ipPt = new IPPoint()
                {
                    E = midpt.X,
                    N = midpt.Y,
                    Mark = mark
                };

                // Inserting at the index of cn's end point places the new point just before it,
                // between cn's two ends in list order.
                rs.HorzIPPoints.Insert(ipidx, ipPt);
                this.SortHzIPNames();

                // split the existing line into 2
                ConstructionLine ln1 = new ConstructionLine(cn.FirstPoint, ipPt, this.RoadProject);
                // Both halves copy all design attributes and both crossfall rates from cn, so
                // splitting does not change the line's properties.
                ln1.LocationType = cn.LocationType;
                ln1.DesignStandardID = cn.DesignStandardID;
                ln1.Category = cn.Category;
                ln1.TerrainType = cn.TerrainType;
                ln1.UserDesignSpeed = cn.UserDesignSpeed;
                ln1.CrossfallRateLeft = cn.CrossfallRateLeft;
                ln1.CrossfallRateRight = cn.CrossfallRateRight;

                rs.HorzLines.Insert(lidx, ln1);

                ConstructionLine ln2 = new ConstructionLine(ipPt, cn.SecondPoint, this.RoadProject);
                ln2.LocationType = cn.LocationType;
                ln2.DesignStandardID = cn.DesignStandardID;
                ln2.Category = cn.Category;
                ln2.TerrainType = cn.TerrainType;
                ln2.UserDesignSpeed = cn.UserDesignSpeed;
                ln2.CrossfallRateLeft = cn.CrossfallRateLeft;
                ln2.CrossfallRateRight = cn.CrossfallRateRight;

                rs.HorzLines.Insert(lidx + 1, ln2);

                // The neighbouring curves now attach to the halves: the curve at cn's start leaves
                // along ln1, and the curve at cn's end arrives along ln2.
                if (horzCurveIn != null)
                    horzCurveIn.LineOut = ln1;

                int horzCurveOutIdx = -1;
                if (horzCurveOut != null)
                {
                    horzCurveOut.LineIn = ln2;
                    horzCurveOutIdx = rs.HorzCurves.IndexOf(horzCurveOut);
                }

                // The new curve turns from ln1 to ln2 at the midpoint; a design speed of 0 on cn
                // becomes 40 for this curve.
                var horzCurveNew = new HorzCurve(rs, this.RoadProject);
                horzCurveNew.LineIn = ln1;
                horzCurveNew.LineOut = ln2;
                horzCurveNew.LocationType = cn.LocationType;
                horzCurveNew.DesignStandardID = cn.DesignStandardID;
                horzCurveNew.Category = cn.Category;
                horzCurveNew.TerrainType = cn.TerrainType;
                horzCurveNew.UserDesignSpeed = cn.UserDesignSpeed == 0 ? 40 : cn.UserDesignSpeed;

                // The new curve goes just before the curve at cn's end, keeping curves in chain
                // order, or at the end of the list when cn's end has no curve.
                if (horzCurveOutIdx == -1)
                    rs.HorzCurves.Add(horzCurveNew);
                else
                    rs.HorzCurves.Insert(horzCurveOutIdx, horzCurveNew);

                // Spiral calculation type comes from the project-wide road design parameters, the
                // same as in InsertHzCurve.
                horzCurveNew.SpiralIn.SpiralCalculationType = Parameter.RoadDesign.SpiralCalculation;
                horzCurveNew.SpiralOut.SpiralCalculationType = Parameter.RoadDesign.SpiralCalculation;

                this.ResetAnalysisResult();
                this.ResetIPTableDefinition();
                this.CurrentRoadString.ResetIntermediateData(true, true);
                this.SetUndoPoint($"Insert IP Point: {mark}", true);
            }
        }

        /// <summary>
        /// Lines not in the list are skipped. Each line that is removed also takes with it every
        /// curve using it as incoming or outgoing line.
        /// </summary>
        public void RemoveHzLines(ConstructionLine[] lns)
        {
            bool removed = false;
            if (this.CurrentRoadString != null)
            {
                foreach (var ln in lns)
                {
                    if (this.CurrentRoadString.HorzLines.Remove(ln))
                    {
                        // ToArray takes a snapshot of the matches, so curves can be removed
                        // without changing the collection while the query is still enumerating it.
                        foreach(var hzCurve in this.CurrentRoadString.HorzCurves.Where(h => h.LineIn == ln || h.LineOut == ln).ToArray())
                            this.CurrentRoadString.HorzCurves.Remove(hzCurve);

                        removed = true;
                    }
                }
            }
            // Renaming, cache resets and the undo point happen once and only if at least one line
            // was removed; removed can only be true when a current string exists.
            if (removed)
            {
                this.SortHzIPNames();

                this.ResetAnalysisResult();
                this.ResetIPTableDefinition();
                this.CurrentRoadString.ResetIntermediateData(true, true);
                this.SetUndoPoint("Remove horizontal lines", true);
            }
        }

        // This is called when 2 lines are continuously placed
        private HorzCurve InsertHzCurve(ConstructionLine lineIn, ConstructionLine lineOut, HorzDefaultFacade defaultValues)
        {
            // Returns null only when there is no current road string; every failed check throws
            // instead.
            if (this.CurrentRoadString == null)
                return null;

            if (lineIn == lineOut)
            {
                throw new ProjectOperationEntityOverlapException("Selected lines are the same.");
            }

            // must be checked before setup of the input curve
            if (lineIn.ToLineD().IsLineOverlapEx(lineOut.ToLineD(), 0.01))
            {
                throw new ProjectOperationException("No angle between consecutive lines.");
            }

            // A curve is refused if lineIn already starts a curve or lineOut already ends one. So
            // through this method a line is the incoming side of at most one curve and the
            // outgoing side of at most one.
            if (this.CurrentRoadString.HorzCurves.Where(c => c.LineIn == lineIn || c.LineOut == lineOut).Count() > 0)
            {
                throw new ProjectOperationEntityOverlapException("Cannot add a curve at [" + lineIn.SecondPoint.Mark + "] as another curve already exists.");
            }

            // Design speed 0 in the defaults is replaced by 40; the other attributes are copied as
            // they are.
            var curve = new HorzCurve(this.CurrentRoadString, this.RoadProject)
                        {
                            LineIn = lineIn, 
                            LineOut = lineOut,
                            LocationType = defaultValues.LocationType,
                            DesignStandardID = defaultValues.DesignStandardID,
                            Category = defaultValues.Category,
                            TerrainType = defaultValues.TerrainType,
                            UserDesignSpeed = defaultValues.UserDesignSpeed == 0 ? 40 : defaultValues.UserDesignSpeed
                        };
            curve.SpiralIn.SpiralCalculationType = Parameter.RoadDesign.SpiralCalculation;
            curve.SpiralOut.SpiralCalculationType = Parameter.RoadDesign.SpiralCalculation;

            // The curve is inserted at lineIn's index in HorzLines, so curves stay ordered like
            // the lines they leave. With lineIn at index 2, the curve goes to index 2 of
            // HorzCurves and later curves shift up.
            this.CurrentRoadString.HorzCurves.Insert(this.CurrentRoadString.HorzLines.IndexOf(lineIn), curve);

            return curve;
        }

        /// <summary>
        /// Joins two lines that share one endpoint with a curve appended at the end of HorzCurves;
        /// the shared point is found by intersecting the two lines' endpoint pairs.
        /// </summary>
        [Obsolete]
        public HorzCurve AddHzCurve(ConstructionLine ln1, ConstructionLine ln2, HorzDefaultFacade defaultValues, bool createUndoPoint)  // DEPRECATED
        {
            if (this.CurrentRoadString == null)
                return null;

            if (ln1 == ln2)
            {
                throw new ProjectOperationEntityOverlapException("Selected lines are the same.");
            }

            // must be checked before setup of the input curve
            if (ln1.ToLineD().IsLineOverlapEx(ln2.ToLineD(), 0.01))
            {
                throw new ProjectOperationException("No angle between consecutive lines.");
            }
            // find overlapping point. must have 1
            var ipts1 = new IPPoint[] { ln1.FirstPoint, ln1.SecondPoint };
            var ipts2 = new IPPoint[] { ln2.FirstPoint, ln2.SecondPoint };

            // SingleOrDefault gives null when no endpoint is shared, and it throws
            // InvalidOperationException when two distinct lines share both endpoints.
            var fociPoint = ipts1.Intersect(ipts2).SingleOrDefault();
            if (fociPoint == null)
                throw new ProjectOperationNonConnectedEntitiesException("Cannot find a common point.");

            // if an existing curve exists at that ipPt, throw exception
            if (this.CurrentRoadString.HorzCurves.Where(c => c.SecondPoint == fociPoint).Select(c => c.SecondPoint).Count() > 0)
                throw new ProjectOperationEntityOverlapException("Cannot add a curve at [" + fociPoint.Mark + "] as another curve is already exist.");

            var ipt1 = ipts1.Except(new IPPoint[] { fociPoint }).Single();
            var ipt2 = ipts2.Except(new IPPoint[] { fociPoint }).Single();


            var curve = new HorzCurve(this.CurrentRoadString, this.RoadProject) 
                        { 
                            LineIn = ln1, 
                            LineOut = ln2,
                            LocationType = defaultValues.LocationType,
                            DesignStandardID = defaultValues.DesignStandardID,
                            Category = defaultValues.Category,
                            TerrainType = defaultValues.TerrainType,
                            UserDesignSpeed = defaultValues.UserDesignSpeed == 0 ? 40 : defaultValues.UserDesignSpeed
                        };
            curve.SpiralIn.SpiralCalculationType = Parameter.RoadDesign.SpiralCalculation;
            curve.SpiralOut.SpiralCalculationType = Parameter.RoadDesign.SpiralCalculation;

            // The curve is appended rather than placed by line index, unlike the private
            // InsertHzCurve.
            this.CurrentRoadString.HorzCurves.Add(curve);

            // Cache resets and the undo point happen only when createUndoPoint is true; otherwise
            // cached data is left as it was.
            if (createUndoPoint)
            {
                this.ResetAnalysisResult();
                this.ResetIPTableDefinition();
                this.CurrentRoadString.ResetIntermediateData(true, true);
                this.SetUndoPoint("Add a horizontal curve", true);
            }

            return curve;
        }

        /// <summary>
        /// Runs the same checks as AddHzCurve, but inserts the curve at the caller's index and
        /// neither resets caches nor records an undo point.
        /// </summary>
        [Obsolete]
        private HorzCurve InsertHzCurve(int index, ConstructionLine ln1, ConstructionLine ln2, HorzDefaultFacade defaultValues) // DEPRECATED
        {
            if (this.CurrentRoadString == null)
                return null;

            if (ln1 == ln2)
            {
                throw new ProjectOperationEntityOverlapException("Selected lines are the same.");
            }

            // must be checked before setup of the input curve
            if (ln1.ToLineD().IsLineOverlapEx(ln2.ToLineD(), 0.01))
            {
                throw new ProjectOperationEntityOverlapException("Selected lines are too near to each other.");
            }

            // find overlapping point. must have 1
            var ipts1 = new IPPoint[] { ln1.FirstPoint, ln1.SecondPoint };
            var ipts2 = new IPPoint[] { ln2.FirstPoint, ln2.SecondPoint };

            var fociPoint = ipts1.Intersect(ipts2).SingleOrDefault();
            if (fociPoint == null)
                throw new ProjectOperationNonConnectedEntitiesException("Cannot find a common point.");

            // if an existing curve exists at that ipPt, throw exception
            if (this.CurrentRoadString.HorzCurves.Where(c => c.SecondPoint == fociPoint).Select(c => c.SecondPoint).Count() > 0)
                throw new ProjectOperationEntityOverlapException("Cannot add a curve at [" + fociPoint.Mark + "] as another curve is already exist.");

            var ipt1 = ipts1.Except(new IPPoint[] { fociPoint }).Single();
            var ipt2 = ipts2.Except(new IPPoint[] { fociPoint }).Single();


            var curve = new HorzCurve(this.CurrentRoadString, this.RoadProject)
            {
                LineIn = ln1,
                LineOut = ln2,
                LocationType = defaultValues.LocationType,
                DesignStandardID = defaultValues.DesignStandardID,
                Category = defaultValues.Category,
                TerrainType = defaultValues.TerrainType,
                UserDesignSpeed = defaultValues.UserDesignSpeed == 0 ? 40 : defaultValues.UserDesignSpeed
            };

            this.CurrentRoadString.HorzCurves.Insert(index, curve);
            curve.SpiralIn.SpiralCalculationType = Parameter.RoadDesign.SpiralCalculation;
            curve.SpiralOut.SpiralCalculationType = Parameter.RoadDesign.SpiralCalculation;

            return curve;
        }

        /// <summary>
        /// Removes the given curves and ignores any not in the list; resets and undo happen once,
        /// only if at least one curve was removed.
        /// </summary>
        [Obsolete]
        public void RemoveHzCurves(HorzCurve[] lns) // DEPRECATED
        {
            if (this.CurrentRoadString == null)
                return;

            bool removed = false;
            foreach (var ln in lns)
            {
                if (this.CurrentRoadString.HorzCurves.Remove(ln))
                    removed = true;
            }
            if (removed)
            {
                this.ResetAnalysisResult();
                this.ResetIPTableDefinition();
                this.CurrentRoadString.ResetIntermediateData(true, true);
                this.SetUndoPoint("Remove horizontal curves", true);
            }
        }

        /// <summary>
        /// Delegates to the road string with the configured default width; the undo point is
        /// recorded unconditionally, and analysis results are not reset here.
        /// </summary>
        public void PrepareRoadWidth(RoadString rs)
        {
            rs.PrepareRoadWidth(Parameter.RoadDesign.DefaultRoadWidth);

            this.SetUndoPoint("Added default road widths", true);
        }

        /// <summary>
        /// laneType selects which kind of offset is added, each spanning the string's full length
        /// from rs.GetLength(). A type matching none of the five IDs adds nothing, yet caches are
        /// still reset and an undo point is still recorded when setUndoPoint is true.
        /// </summary>
        public void AddRoadOffset(RoadString rs, string id, RoadOffsetDirection dir, double offset, string laneType, int subrowCount, bool setUndoPoint=true)
        {
            var t = laneType;
            if (t == RoadOffsetBaseEx.ShoulderID)  rs.RoadOffsets2.AddShoulder(dir, id, rs.GetLength(), offset, subrowCount);
            else if (t == RoadOffsetBaseEx.CarriageWayID)  rs.RoadOffsets2.AddCarriageway(dir, id, rs.GetLength(), offset, subrowCount);
            else if (t == RoadOffsetBaseEx.MedianID)  rs.RoadOffsets2.AddMedian(dir, id, rs.GetLength(), offset, subrowCount);
            else if (t == RoadOffsetBaseEx.VergeID)  rs.RoadOffsets2.AddVerge(dir, id, rs.GetLength(), offset, subrowCount);
            else if (t == RoadOffsetBaseEx.DrainReserveID)
                rs.RoadOffsets2.AddDrainReserve(dir, id, rs.GetLength(), offset, subrowCount);


            this.ResetAnalysisResult();
            // Only the road-width intermediate data is reset here, not the full
            // ResetIntermediateData used by the line edits.
            this.CurrentRoadString.ResetIntermediateData_RW();
            if (setUndoPoint)
                this.SetUndoPoint($"Add road offset {id}", true);
        }

        // returns true or false depending on whether the object was removed
        // if removed, there must be undo point
        public bool RemoveRoadOffset(RoadString rs, RoadOffsetBaseEx obj, int subrowidx, bool setUndoPoint=true)
        {
            // With a subrow index and more than one subrow, only that subrow goes and the offset
            // stays; otherwise the whole offset is removed. E.g. SubrowCount 3 with subrowidx 1
            // drops one subrow, while SubrowCount 1 or subrowidx -1 removes the offset itself.
            if(obj != null)
            {
                bool removed = false;
                if(subrowidx >= 0 && obj.SubrowCount > 1)
                {
                    obj.RemoveSubrow(subrowidx);
                    removed = true;
                }
                else
                {
                    removed = rs.RoadOffsets2.Remove(obj);
                }

                // Resets and undo happen only when something was removed; a null obj returns false
                // without touching anything.
                if (removed)
                {
                    this.ResetAnalysisResult();
                    this.CurrentRoadString.ResetIntermediateData_RW();

                    if(setUndoPoint)
                        this.SetUndoPoint($"Remove road offset { obj.ID }", true);
                }

                return removed;
            }

            return false;
        }

        /// <summary>
        /// propID is matched case-insensitively through ToLower. An unrecognised propID changes
        /// nothing and still returns true; false comes back only when a subrow property is
        /// addressed with a negative idx.
        /// </summary>
        public bool UpdateRoadOffsetProperty(RoadOffsetBaseEx roff, int idx, string propID, object value)
        {
            if (propID.ToLower() == "id")
            {
                // Every offset in the current string is checked, roff included, so a value equal
                // to any existing ID throws, roff's own current ID as well.
                if (this.CurrentRoadString.RoadOffsets2.ToList().Any(x => x.ID == value.ToString()))
                {
                    // must prevent duplicates
                    throw new RoadOffsetDuplicateIDValidationError();
                }
                roff.ID = value.ToString();

                this.ResetAnalysisResult();
                this.CurrentRoadString.ResetIntermediateData_RW();
                this.SetUndoPoint("Update road offset id to " + roff.ID, true);
            }
            else if (propID.ToLower() == "offsetstart")
            {
                if (idx < 0)
                    return false;

                // value must be a boxed double, since the unboxing cast throws
                // InvalidCastException for other boxed types such as int. Only the start changes;
                // the subrow's current end is passed back unchanged.
                roff.UpdateSubrowWidth(idx, (double)value, roff[idx].OffsetEnd);

                this.ResetAnalysisResult();
                this.CurrentRoadString.ResetIntermediateData_RW();   // IRI must fully update
                this.SetUndoPoint($"Update road offset [{roff.ID}] start offset to {roff[idx].OffsetStart.ToString()}", true);
            }
            else if (propID.ToLower() == "offsetend")
            {
                if (idx < 0)
                    return false;

                // Mirror of the start case: the subrow's start offset is kept and its end is
                // replaced.
                roff.UpdateSubrowWidth(idx, roff[idx].OffsetStart, (double)value);

                this.ResetAnalysisResult();
                this.CurrentRoadString.ResetIntermediateData_RW();   // IRI must fully update

                this.SetUndoPoint($"Update road offset [{roff.ID}] end offset to {roff[idx].OffsetEnd.ToString()}", true);
            }
            else if (propID.ToLower() == "chainagestart")
            {
                if (idx < 0)
                    return false;

                // Chainages follow the same pattern: the new start is paired with the subrow's
                // current end chainage.
                roff.UpdateSubrowChainage(idx, (double)value, roff[idx].ChainageEnd);

                this.ResetAnalysisResult();
                this.CurrentRoadString.ResetIntermediateData_RW();   // IRI must fully update
                this.SetUndoPoint($"Update road [{roff.ID}] start chainage to {roff[idx].ChainageStart.ToString()}", true);

            }
            else if (propID.ToLower() == "chainageend")
            {
                if (idx < 0)
                    return false;

                // The start chainage is kept and only the end is replaced; value again must unbox
                // as double.
                roff.UpdateSubrowChainage(idx, roff[idx].ChainageStart, (double)value);

                this.ResetAnalysisResult();
                this.CurrentRoadString.ResetIntermediateData_RW();   // IRI must fully update
                this.SetUndoPoint($"Update road [{roff.ID}] end chainage to {roff[idx].ChainageEnd.ToString()}", true);
            }
            else if (propID.ToLower() == "offsettype")
            {
                if (idx < 0)
                    return false;

                // The offset type is assigned directly on the subrow rather than through an update
                // method, and value must unbox as CurveOffsetType.
                roff[idx].offsetType = (CurveOffsetType)value;

                this.ResetAnalysisResult();
                this.CurrentRoadString.ResetIntermediateData_RW();   // IRI must fully update
                this.SetUndoPoint($"Update road offset type to {roff[idx].offsetType.ToString()}", true);
            }

            return true;
        }
    }
}
