/*
 * Part of Project that builds T-junctions between road strings, serves ground elevations derived
 * from surveyor points, edits cross-sections and generates road platform polygons. A new junction
 * is built by asking JunctionManager whether two roads meet, extending an end of the minor road
 * onto the major road, and registering each new junction under an unused "J<n>" mark before
 * analysis results are reset and an undo point is recorded. Ground values are computed after a
 * delay: UpdateGroundValues marks them stale and arms a one-second timer whose callback
 * initialises zLocator, and lookups return 0 or null until that has run. GenPlatforms runs a fixed
 * pipeline of enumerate, arrange, snap-round, trim and merge into _platforms, and drops the whole
 * dictionary if any step throws.
 */
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine;
using MeshManipulator = DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Framework.Interface;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Junctions;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities.Logs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DALSARIO.BrivoVik
{
    public partial class Project : ObservableObject, IProject, IMESCopy<Project>, IMESSerialize
    {
        #region Functions
        #region Junction building

        /// <summary>
        /// Returns null when JunctionManager reports no junction or gives no hint; otherwise
        /// returns the list of junctions it built, which may be empty. Each minor end is tried only
        /// if Junctions has no entry for this minor road at that end, so calling twice for the same
        /// pair adds no second junction at an end already joined.
        /// </summary>
        public IEnumerable<IJunction> AddJunction(RoadString rMajor, RoadString rMinor)
        {
            if (rMajor == null || rMinor == null)
            {
                throw new ArgumentException();
            }
            if (!JunctionManager.HasJunction(rMajor, rMinor, Parameter.RoadDesign.DefaultRoadWidth, out JunctionHint hint))
            {
                return null;
            }
            if (hint == null)
            {
                return null;
            }
            var tj = new List<IJunction>();
            if (hint.Type != JunctionHintType.NoJunction)
            {
                // The major road's 2D points and the segments prepared from them are computed once
                // and shared by both end checks.
                IList<PointD> mjrGeometry = rMajor.GetGeometry(false).Get2DPoints(1);

                JunctionManager.PrepLineSegments(mjrGeometry, out IList<LineD> lsgms);
                var minorStart = rMinor.GetBeginEndLine();
                var minorEnd = rMinor.GetLastEndLine();
                if (!Junctions.Any(j => (j as JunctionT).MinorRoad == rMinor && (j as JunctionT).AtStartOfMinor))
                {
                    AddJunction(rMajor, rMinor, Parameter.RoadDesign.DefaultRoadWidth, mjrGeometry, lsgms, minorStart, tj, true);
                }
                if (!Junctions.Any(j => (j as JunctionT).MinorRoad == rMinor && !(j as JunctionT).AtStartOfMinor))
                {

                    AddJunction(rMajor, rMinor, Parameter.RoadDesign.DefaultRoadWidth, mjrGeometry, lsgms, minorEnd, tj, false);
                }
            }
            // Reset and undo run whenever anything was built, even if every built junction turned
            // out equal to an existing one and none was added; the returned list still holds those
            // duplicates, which have no mark assigned.
            if (tj.Count > 0)
            {
                foreach (JunctionT t in tj)
                {
                    if (t != null)
                    {
                        if (!isJunctionExist(t))
                        {
                            t.Mark = getLatestJunctionMark();
                            Junctions.Add(t);
                        }
                    }
                }
                ResetAnalysisResult();
                SetUndoPoint("Added junction", true);
            }
            return tj;
        }

        /// <summary>
        /// Returns the lowest free mark, not one above the highest: with marks J1 and J3 present,
        /// J1 is taken, J2 is free and is returned.
        /// </summary>
        private string getLatestJunctionMark()
        {
            var marks = Junctions.Select(j => j.Mark);
            int x = 1;
            string newMark = "J" + x;
            while (marks.Contains(newMark))
            {
                x++;
                newMark = "J" + x;
            }

            return newMark;
        }
        /// <summary>
        /// Matching relies on JunctionT.Equals, so what counts as an existing junction is whatever
        /// that override compares.
        /// </summary>
        bool isJunctionExist(JunctionT tj)
        {
            foreach (var j in Junctions)
            {
                if (j.Equals(tj))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The minor line's end point must lie on the major road within tol, which also yields the
        /// chainage and the side used for the junction. The minor road is then extended to an
        /// intersection with the major geometry, and that extension changes rMinor even before the
        /// junction is created.
        /// </summary>
        private static void AddJunction(RoadString rMajor, RoadString rMinor, double tol, IList<PointD> mjrGeometry, IList<LineD> lsgms, LineD minorLine, List<IJunction> tj, bool start)
        {
            double chainage = 0;
            RoadOffsetDirection relPos = default(RoadOffsetDirection);
            if (!rMajor.IsPointOnRoad(minorLine.EndPoint, tol, out chainage, out relPos))
            {
                return;
            }

            //determine intersection points between the minor boundary and major boundary
            var pts = new List<PointD>();
            var checkLines = new List<double>();
            var checkLPts = new List<double>();
            // Fills pts with the intersection points and checkLPts with one value per point; the
            // Zip below relies on both lists having matching order.
            mjrGeometry.IntersectsAnyMany(minorLine, pts, checkLines, checkLPts);

            // An end that tests as on the road but never crosses the major geometry produces no
            // junction and leaves the minor road unchanged.
            if (pts.Count == 0)
            {
                return;
            }

            //choose the point closest to minor boundary
            //extend or truncate
            PointD intercessPoint = pts.Zip(checkLPts).MinBy(pair => Math.Abs(1.0 - pair.Item2)).Item1;

            if (start)
            {
                rMinor.ExtendBegin(intercessPoint.X, intercessPoint.Y);
            }
            else
            {
                rMinor.ExtendEnd(intercessPoint.X, intercessPoint.Y);
            }


            // The junction is flagged as lying on the left only when IsPointOnRoad reported
            // RoadOffsetDirection.Left; any other side counts as not left.
            tj.Add(JunctionManager.CreateJunctionT(rMajor, rMinor, start, (relPos == RoadOffsetDirection.Left), chainage, intercessPoint, tol));
        }

        /// <summary>
        /// Nothing happens for a junction not in the list, so no undo point is recorded for it.
        /// </summary>
        public void RemoveJunction(IJunction j)
        {
            if (Junctions.Contains(j))
            {
                Junctions.Remove(j);
                ResetAnalysisResult();
                SetUndoPoint("Removed junction ", true);
            }
        }
        /// <summary>
        /// Unlike RemoveJunction, this neither resets analysis results nor records an undo point,
        /// so the caller must do so if needed.
        /// </summary>
        public void RemoveJunctions(IList<JunctionT> j)
        {
            for (int i = 0; i < j.Count; i++)
            {
                if (Junctions.Contains(j[i]))
                {
                    Junctions.Remove(j[i]);
                }
            }
        }
        /// <summary>
        /// Collects junctions where rs is either the major or the minor road and returns true when
        /// at least one matched; junc is always set, possibly to an empty list.
        /// </summary>
        public bool HasJunctions(RoadString rs, out IList<JunctionT> junc)
        {
            var j = new List<JunctionT>();
            foreach (JunctionT t in Junctions)
            {
                if (t.MajorRoad == rs || t.MinorRoad == rs)
                {
                    j.Add(t);
                }

            }
            junc = j;
            return (j.Count > 0);
        }
        #endregion Junction building

        #region Ground related
        /// <summary>
        /// Raised with false when a recompute is scheduled and with true once zLocator has been
        /// initialised; the true call comes from the timer's thread-pool thread, not from the
        /// caller's thread.
        /// </summary>
        public event Action<bool> OnGroundValuesUpdated;

        private void SetGroundValuesComputed(bool value)
        {
            _zValuesComputed = value;
            OnGroundValuesUpdated?.Invoke(value);
        }

        /// <summary>
        /// Each call pushes the one-shot timer back to a full second, so a burst of calls leads to
        /// a single computation: calls at 0 s and 0.5 s compute at about 1.5 s. Does nothing until
        /// the project is loaded.
        /// </summary>
        public void UpdateGroundValues()
        {
            if (!IsLoaded)
            {
                return;
            }

            lock (_groundValueTimerLock)
            {
                SetGroundValuesComputed(false);
                if (_groundValuesTimer == null)
                {
                    var callback = new TimerCallback(o => ComputeGroundValues());
                    _groundValuesTimer = new Timer(callback, null, 1000, 0);
                }

                _groundValuesTimer.Change(1000, 0);
            }
        }

        /// <summary>
        /// Holds the same lock as UpdateGroundValues and disposes the timer first, so the next
        /// update creates a fresh one.
        /// </summary>
        private void ComputeGroundValues()
        {
            lock (_groundValueTimerLock)
            {
                if (_groundValuesTimer != null)
                {
                    _groundValuesTimer.Dispose();
                    _groundValuesTimer = null;
                }

                List<SurveyorPoint> spoints;

                // Works on a copy of the non-null surveyor points; if reading the list throws, it
                // returns without initialising, leaving values flagged as not computed.
                try
                {
                    spoints = new List<SurveyorPoint>(SurveyorPoints.List.Where(p => p != null));
                }
                catch
                {
                    return;
                }

                zLocator.Init(spoints, Parameter.EW3DAnalysis);
                SetGroundValuesComputed(true);
            }
        }

        /// <summary>
        /// Returns 0 both before values are computed and when the lookup throws, so callers cannot
        /// tell these cases from a real elevation of 0.
        /// </summary>
        public double GetGroundValue(PointD pt)
        {
            if (!_zValuesComputed)
            {
                return 0;
            }

            // Return zero as the point is probably not on surface
            try
            {
                return ZValueLocator.FindZ(pt);
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Null signals that values are not yet computed or that the lookup failed;
        /// PregenGroundValue checks for it.
        /// </summary>
        public List<double> GetGroundValues(List<PointD> pts)
        {
            if (!_zValuesComputed)
            {
                return null;
            }

            try
            {
                return ZValueLocator.FindZ(pts);
            }
            catch
            {
                return null;
            }
        }

        [Obsolete]
        public int ContourInterval
        {
            get
            {
                // Scales the parameter by 0.001 and truncates to int; 5000 gives 5, while anything
                // under 1000 gives 0 and falls back to 5.
                var contourInterval = (int)(Parameter.EW3DAnalysis.ContourInterval * 0.001);
                if (contourInterval <= 0)
                {
                    contourInterval = 5;
                }

                return contourInterval;
            }
        }
        public void PregenGroundValue()
        {
            foreach (var rs in RoadStrings)
            {
                PregenGroundValue(rs);

            }
        }
        /// <summary>
        /// Samples the adjusted line at every contourInterval from 0 and then once at the exact
        /// length: length 12 with interval 5 gives 0, 5, 10 and 12; length 10 gives 0, 5 and 10
        /// with no duplicate.
        /// </summary>
        public void PregenGroundValue(RoadString rs)
        {
            // With no surveyor points no sampling happens and nothing is cached for rs.
            if (SurveyorPoints.Count == 0) return;

            //cache ground values for rs given every N ground interval
            var contourInterval = (int)(Parameter.EW3DAnalysis.ContourInterval * 0.001);
            if (contourInterval <= 0)
            {
                contourInterval = 5;
            }

            List<PointD> roadChaChainPts = new List<PointD>();

            double rsLength = rs.GetLength();
            for (int i = 0; i < rsLength; i += contourInterval)
            {
                var pt2d = rs.GetPointOnAdjustedLine(i);
                roadChaChainPts.Add(pt2d);
            }
            roadChaChainPts.Add(rs.GetPointOnAdjustedLine(rsLength));

            // The sampled points are scaled by 1000 before lookup; SetGroundValues receives the
            // interval and values in sampling order.
            var zValues = GetGroundValues(roadChaChainPts.Select(x => x * 1000).ToList());

            if (zValues != null)
            {
                //we have ground elevations for every contour interval along the road; cache them.
                rs.SetGroundValues(contourInterval, zValues);
            }
        }
        #endregion Ground related

        #region Cross-sections

        /// <summary>
        /// The chainage is turned into an absolute chainage before the section is added, while the
        /// undo message keeps the chainage as given.
        /// </summary>
        public void AddCrossSection(RoadString rs, double chainage, double leftOffset, double rightOffset)
        {
            rs.AddCrossSection(rs.GetAbsoluteChainage(chainage), leftOffset, rightOffset);
            SetUndoPoint("Added cross-section at " + chainage + " on " + rs.Mark, false);
        }
        /// <summary>
        /// The chainage is passed straight to the road without the absolute conversion used in
        /// AddCrossSection, and an undo point is recorded only on success.
        /// </summary>
        public bool RemoveCrossSection(RoadString rs, double chainage)
        {
            bool success = rs.RemoveCrossSection(chainage);
            if (success)
            {
                SetUndoPoint("Removed cross-section at " + chainage + " on " + rs.Mark, false);
            }
            return success;
        }
        /// <summary>
        /// Returns true if at least one section was removed; the undo message counts all requested
        /// sections, not just those actually removed.
        /// </summary>
        public bool RemoveCrossSections(RoadString rs, IList<ICrossSection> crossSections)
        {
            bool remCount = false;
            foreach (var cs in crossSections)
            {
                remCount |= rs.RemoveCrossSection(cs.Chainage) ? true : false;
            }
            if (remCount)
            {
                SetUndoPoint("Removed " + crossSections.Count + " cross-sections", false);
            }
            return remCount;
        }
        #endregion Cross-sections


        #region platform related
        /// <summary>
        ///  as the platforms property is not exposed, we need a checker this way to see if it is generated.
        /// </summary>
        public bool IsPlatformGenerated => _platforms != null;

        private void trimAlignPlatform(JunctionT jt, IDictionary<string, List<Polygon3D>> platforms)
        {
        }

        /// <summary>
        /// With recreate false and platforms already present, the existing dictionary is kept and
        /// mergePlatforms overwrites entries in it. The order matters: snap-rounding runs on the
        /// arranged lists before trimming, and merging needs the Ids from arranging.
        /// </summary>
        public void GenPlatforms(bool recreate)
        {
            if (recreate || _platforms == null)
            {
                _platforms = new Dictionary<string, List<RoadPlatform>>(RoadStrings.Count);
            }
            try
            {
                new ErrorLogger("GenPlatform - Case 2", true);
                new ErrorLogger("- Creating platforms", true);

                //3. for each road, do a platform generation
                enumerateBasicPlatforms();

                new ErrorLogger("- Arrange platforms according to sequence", true);

                //4. These platforms are in chainage order. Imagine their natural order which would be done to produce proper contours. arrange them
                arrangePlatforms(out List<List<RoadPlatform>> ordered, out List<string> Ids);

                SnapRoundPlatforms(ordered);

                new ErrorLogger("- Trim platforms", true);

                //5. de-overlap platforms from minor to major
                trimPlatforms(ordered, out List<List<RoadPlatform>> nonOverlappingPlatforms);

                new ErrorLogger("- Merge junctions to roads", true);

                mergePlatforms(nonOverlappingPlatforms, Ids);
            }
            catch (Exception e)
            {
                // The failure is logged and _platforms is cleared so IsPlatformGenerated turns
                // false, then the exception is rethrown to the caller.
                new ErrorLogger(e);

                _platforms = null;

                throw;
            }
        }

        /// <summary>
        /// Snap-rounds every platform outline in 2D against the boundaries, then restores heights.
        /// Each original 3D polygon is triangulated, and every snapped point takes its Z from the
        /// plane of the triangle containing it or, failing that, the triangle with the nearest
        /// edge. Result i is assumed to belong to allPlat[i].
        /// </summary>
        private void SnapRoundPlatforms(List<List<RoadPlatform>> allPlatforms)
        {
            //Construct a list of all platforms
            var allPlat = allPlatforms.SelectMany(l => l).ToList();
            var snapRoundResult = PlatformGenHelper.PerformSnapRounding(
                Parameter.EW3DAnalysis.PixelSize,
                allPlat.Select(plt => new PolygonD(
                    plt.Polygon.PtList.Select(pt => (PointD)pt).ToList()
                )).ToList(),
                Boundaries.List.Select(bound => bound.Poly).ToList()
            );
            //Fir the elevation of the snap round to colour/elevation mesh by
            for (int i = 0; i < snapRoundResult.SnappedPlatforms.Count; i++)
            {
                MeshManipulator.ConstructMeshCDT3DProjected2D d =
                    new MeshManipulator.ConstructMeshCDT3DProjected2D(new List<Polygon3D>() { allPlat[i].Polygon });
                d.Compute();
                List<Plane3D> sbPlane = d.ElementCoord.SurfaceList().Select(s => new Plane3D(s.PtList[0], s.PtList[1], s.PtList[2])).ToList();
                List<PolygonD> sbD = sbPlane.Select(pl => new PolygonD(pl.PointList.Select(pt => (PointD)pt).ToList())).ToList();
                List<Point3D> snapRoundPt3d = new List<Point3D>();
                foreach (var pt in snapRoundResult.SnappedPlatforms[i].PointList)
                {
                    var plant = sbD.FirstOrDefault(p => p.Contains(pt));
                    if (plant == null)
                    {
                        plant = sbD.MinBy(p => p.GetPolyLines().Min(l => l.DistToLineSegment(pt)));
                    }
                    var pp = sbD.IndexOf(plant);
                    var ptPlane = sbPlane[pp];
                    snapRoundPt3d.Add(new Point3D(pt, ptPlane.GetZ(pt)));
                }
                allPlat[i].Polygon = new Polygon3D(snapRoundPt3d);
            }
            foreach (var platlist in allPlatforms)
            {
                // Iterates a copy so platforms collapsed below three points can be removed from
                // the live list during the loop.
                foreach (var plat in platlist.ToList())
                {
                    if (plat.Polygon.PtList.Count < 3)
                    {
                        platlist.Remove(plat);
                    }
                }
            }
        }

        /// <summary>
        /// The first _platforms.Count ordered lists overwrite entries under the Id at the same
        /// index. Any further lists are added under junction marks, where Single throws if no
        /// junction, or more than one, carries that mark.
        /// </summary>
        private void mergePlatforms(List<List<RoadPlatform>> nonOverlappingPlatforms, List<string> Ids)
        {
            for (int i = 0; i < _platforms.Count; i++)
            {
                string key = Ids.ElementAt(i);
                var value = nonOverlappingPlatforms[i];
                _platforms[key] = value;
            }

            // Add rest to list
            if (nonOverlappingPlatforms.Count > _platforms.Count)
            {
                var rest = nonOverlappingPlatforms.Skip(_platforms.Count).ToList();
                var restIDs = Ids.Skip(_platforms.Count);
                int i = 0;
                foreach (var id in restIDs)
                {
                    var junction = Junctions.Single(x => x.Mark == id) as JunctionT;
                    _platforms.Add(junction.Mark, rest[i]);
                    i++;
                }
            }
        }

        /// <summary>
        /// Keeps the outer list shape, replacing each platform with one platform per clean piece
        /// and copying its type and thickness; a platform can vanish if all its pieces are too
        /// small.
        /// </summary>
        private List<List<RoadPlatform>> RemoveRedundantPoints(List<List<RoadPlatform>> polygonRaw)
        {
            var outList = new List<List<RoadPlatform>>();
            for (int i = 0; i < polygonRaw.Count; i++)
            {
                var platforms = new List<RoadPlatform>();
                for (int j = 0; j < polygonRaw[i].Count; j++)
                {
                    var poly = polygonRaw[i][j].Polygon;
                    var polygons = GetCleanPolies(poly);
                    foreach (var comparedPoly in polygons)
                    {
                        var platform = new RoadPlatform(comparedPoly, polygonRaw[i][j].PlatformType,
                            polygonRaw[i][j].Thickness);
                        platforms.Add(platform);
                    }
                }

                outList.Add(platforms);
            }

            return outList;
        }

        /// <summary>
        /// There are some polygon with redundant points that have a high likelihood of causing undefined behavior (infinity, NaN)
        /// in the StarSplitting mesher and creating a mesh containing usually only one triangle.
        /// The redundant points are for some reason almost duplicates. They lie relative to one another with maybe one thousandth of a millimetre in inaccuracy
        /// To produce good mesh, the polygon is divided into two polygons, one containing the points before the first encounter and the other containing the points
        /// after the second encounter.
        /// This approach is pretty quick and dirty
        /// </summary>
        private System.Collections.Generic.IEnumerable<Polygon3D> GetCleanPolies(Polygon3D input)
        {
            // On the first pair of near-equal points at i<j, splits into the points from i up to
            // j-1 and the rest joined around them. For example, A B C D B E splits into B C D and
            // A B E; each piece is cleaned recursively and pieces under three points are dropped.
            var pointComparer = new Point3D2DComparer(13);
            for (int i = 0; i < input.Count(); i++)
            {
                for (int j = i + 1; j < input.Count(); j++)
                {
                    // Check comparison
                    if (pointComparer.Equals(input[i], input[j]))
                    {
                        Polygon3D p1 = new Polygon3D(input.Skip(i).Take(j - i).ToList());
                        foreach (var poly in GetCleanPolies(p1))
                        {
                            yield return poly;
                        }
                        Polygon3D p2 = new Polygon3D(input.Take(i).Concat(input.Skip(j)).ToList());
                        foreach (var poly in GetCleanPolies(p2))
                        {
                            yield return poly;
                        }
                        yield break;
                    }
                }
            }

            //yield back the input

            if (input.Count() >= 3)
            {
                yield return input;
            }
        }

        #endregion platform related



        #endregion Functions
    }
}
