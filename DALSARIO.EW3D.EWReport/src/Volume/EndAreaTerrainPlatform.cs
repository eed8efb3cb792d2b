using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.CutSection2;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWReport.Volume
{
    /// <summary>
    /// Use endarea method to calculate cut/fill by using vertical section cut and calculate cross-section area
    /// </summary>
    public class EndAreaTerrainPlatform : EndAreaMethodBase
    {
        /// <summary>
        /// Built lazily the first time a terrain level is missing, then reused for every later
        /// section this instance handles.
        /// </summary>
        private readonly ElementCoordinate3D terrainMesh;
        private ElementCoordZValueFinder terrainZFinder;

        /// <summary>
        /// One run of consecutive platform segments along a cut line that share the same platform,
        /// with that platform's stripping depths.
        /// </summary>
        protected class Group
        {
            public Group(string boundaryMarks, double topSoilDepth, double pavementDepth, SortedList<double, double[]> terrainPlatformHeight)
            {
                this.BoundaryMarks = boundaryMarks;
                this.TopSoilDepth = topSoilDepth;
                this.PavementDepth = pavementDepth;
                this.TerrainPlatformHeight = terrainPlatformHeight;
            }

            public string BoundaryMarks { get; }
            /// <summary>
            /// Level difference between top soil and ogl
            /// </summary>
            public double TopSoilDepth { get; }
            /// <summary>
            /// Level difference between pavement and top soil
            /// </summary>
            public double PavementDepth { get; }
            /// <summary>
            /// key: position t;
            /// value: 2 value contains terrain height and top platform height (in cutline direction), 
            /// which also represents the lines inside the cross section going down from terrain, representing a cross width area of toposoil,
            /// and another cross width area of pavement based on toposoil
            /// </summary>
            public SortedList<double, double[]> TerrainPlatformHeight { get; }
        }

        public EndAreaTerrainPlatform(ElementCoordinate3D terrainMesh,
                                      Dictionary<Platform, List<SubPlatform2>> platformWithSubplatforms,
                                      Data.Platforms platforms,
                                      List<BoundaryPoly3DInfo> boundaries,
                                      OglArea oglArea) : base(new GenCutSection2(platformWithSubplatforms, terrainMesh, platforms), boundaries, oglArea)
        {
            this.terrainMesh = terrainMesh;
        }

        protected override DrawingMode DrawMode => DrawingMode.Normal;

        /// <summary>
        /// Yields one segment per pair of neighbouring positions in each group, so a group with n
        /// positions gives n-1 segments and a group with one position gives none.
        /// </summary>
        public override IEnumerable<EndAreaSegmentInfo> GetSegments(CutSectionResult section)
        {
            var groups = GroupResultByPlatforms(section);
            foreach (var group in groups)
            {
                var terrainPlatformHeight = group.TerrainPlatformHeight;

                // SortedList enumerates in ascending key order, so each pair is two neighbouring
                // positions along the cut line.
                var enumerator = terrainPlatformHeight.GetEnumerator();
                enumerator.MoveNext();

                for (int i = 0; i < terrainPlatformHeight.Count - 1; i++)
                {
                    var first = enumerator.Current;
                    enumerator.MoveNext();
                    var second = enumerator.Current;

                    // (X,Y) -> (CutLine distance in mm, Height)
                    var topSoil_Start = new PointD(first.Key, first.Value[1] - group.TopSoilDepth);
                    // The stripped ground line is offset from value[1] and the platform line from
                    // value[0]. With value[1]=50, TopSoilDepth=0.3 the stripped level is 49.7.
                    var pavement_Start = new PointD(first.Key, first.Value[0] - group.PavementDepth);
                    var topSoil_End = new PointD(second.Key, second.Value[1] - group.TopSoilDepth);
                    var pavement_End = new PointD(second.Key, second.Value[0] - group.PavementDepth);
                    // Convert from (CutLine distance in mm, Height) to 3D coordinate point
                    var topSoil_Pt_Start = section.CutLine.Interpolate(topSoil_Start.X);
                    var pavement_Pt_Start = section.CutLine.Interpolate(pavement_Start.X);
                    var topSoil_Pt_End = section.CutLine.Interpolate(topSoil_End.X);
                    var pavement_Pt_End = section.CutLine.Interpolate(pavement_End.X);

                    var segmentTopSoil = new Line3D(topSoil_Pt_Start, topSoil_Start.Y, topSoil_Pt_End, topSoil_End.Y);
                    var segmentPavement = new Line3D(pavement_Pt_Start, pavement_Start.Y, pavement_Pt_End, pavement_End.Y);

                    yield return new EndAreaSegmentInfo
                    {
                        PlatformSegments = segmentPavement,
                        StrippedOGLSegments = segmentTopSoil,
                        BoundaryMarks = group.BoundaryMarks
                    };
                }
            }
        }

        /// <summary>
        /// Splits the section's platform levels into groups wherever the platform changes between
        /// consecutive entries. Each group maps position t to {platform z, terrain z}. An empty
        /// PlatformLevel gives an empty list.
        /// </summary>
        protected List<Group> GroupResultByPlatforms(CutSectionResult result)
        {
            var groups = new List<Group>();

            if (result.PlatformLevel.Count == 0)
                return groups;

            // key: position t along the cut line
            // value: array of 2 values representing the z-coordinate of level of platform info and level of terrain info
            // initialized with double.Nan
            var terrainPlatformDifference = new SortedList<double, double[]>();

            // Set true for every platform segment, then cleared when the next segment belongs to
            // the same platform, so a group closes only on a platform change or on the last
            // segment.
            bool endPlatformSegment = false;


            var start = result;
            // Kept across groups so terrain segments already passed are not scanned again for
            // later platforms. This relies on TerrainLevel being ordered by t.
            var currentTerrainIndex = 0;
            // Receives the overlap measure from Overlap. Only the returned bool is used here.
            double overlapResult = 0;

            for (int i = 0; i < start.PlatformLevel.Count; i++)
            {
                var seg = start.PlatformLevel[i];
                var platform = seg.Platform;

                endPlatformSegment = true;

                // Initialize the array with 2 doubles each containing Nan
                if (!terrainPlatformDifference.ContainsKey(seg.startPos.t))
                    terrainPlatformDifference[seg.startPos.t] = new double[] { double.NaN, double.NaN };
                if (!terrainPlatformDifference.ContainsKey(seg.endPos.t))
                    terrainPlatformDifference[seg.endPos.t] = new double[] { double.NaN, double.NaN };

                // index 0 represents the top platform height seg, which we set with the platform level recorded in CutSectionResult.
                terrainPlatformDifference[seg.startPos.t][0] = seg.startPos.z;
                terrainPlatformDifference[seg.endPos.t][0] = seg.endPos.z;

                // If last platform segment OR there's changes off platform in the cut line
                if (i + 1 < start.PlatformLevel.Count)
                    endPlatformSegment &= platform != start.PlatformLevel[i + 1].Platform;

                // The terrain pass below runs once per group, after all of that platform's
                // segments have been added.
                if (endPlatformSegment)
                {
                    var endPos = seg.endPos.t;
                    var prevPlatform = platform;

                    /**
                     * 
                     * subplatform or vertical partition were created.
                     * Terrain Level is the original terrain height profile before platform design height profile was applied
                     * Therefore in the first Terrain segment, content of which would look like:
                     *     ----------------------------------------  TERRAIN
                     *        Startpos       ||          Endpos
                     *     Z: 50m, T: 0         Z: 50m, T: 50
                     *     
                     *     So only the endpos will be applied to calculate FILL
                     *     
                     *     The last terrain segment would look something like:
                     *       -----------------------------------------  TERRAIN
                     *         Startpos     ||       Endpos
                     *     Z: 50m, T: 150        Z: 50m, T: 200
                     *     
                     *     Therefore only the startpos will be applied to calculate FILL
                     */
                    for (int t_index = currentTerrainIndex; t_index < start.TerrainLevel.Count; t_index++)
                    {
                        var terrain = start.TerrainLevel[t_index];

                        var terrainZ = terrain.startPos.z;

                        // Terrain line does not overlap with platform line startPos and endPos
                        if (terrain.startPos.t > endPos)
                        {
                            // Reset current terrain index
                            currentTerrainIndex = t_index;
                            break;
                        }

                        // Terrain points at or before the group's first position are skipped, so
                        // the group never extends to the left of the platform start.
                        if (terrain.startPos.t > terrainPlatformDifference.First().Key)
                        {
                            /*
                             * First segment:
                             * Terrain start colliding with new segment of platform height profile (e.g. slant cut),
                             * but it also means that the terrain is still above the platform height profile.
                             * Also, this should only apply to the top platform (TopSoil Level)
                             */
                            if (!terrainPlatformDifference.ContainsKey(terrain.startPos.t))
                            {
                                // Generate a new PointD (x,y) -> (CutLine.Interpolate(start.Platform height profile startPos/terrain.startPos?), 0) for getting z
                                var startPt = start.CutLine.Interpolate(terrain.startPos.t);
                                terrainPlatformDifference[terrain.startPos.t] = new double[] { double.NaN, double.NaN };
                                // A terrain break with no platform vertex at that t gets its
                                // platform height from the platform surface at the matching plan
                                // point.
                                terrainPlatformDifference[terrain.startPos.t][0] = prevPlatform.GetZ(startPt);
                            }

                            terrainPlatformDifference[terrain.startPos.t][1] = terrainZ;
                        }

                        // Terrain ends past the platform end are left out. That position gets its
                        // terrain height from the mesh below instead.
                        if (terrain.endPos.t <= endPos)
                        {
                            /*
                             * Last segment:
                             * Similar to the first segment but if terrain profile is not the last one,
                             * then, the start of next segment of platform design height profile the same as the endpos
                             */
                            if (terrain.endPos.t > terrainPlatformDifference.First().Key)
                            {
                                if (!terrainPlatformDifference.ContainsKey(terrain.endPos.t))
                                {
                                    // Generate a new PointD (x,y) -> (CutLine.Interpolate(prev platform height profile endpos), 0) for getting z
                                    var endPt = start.CutLine.Interpolate(terrain.endPos.t);
                                    terrainPlatformDifference[terrain.endPos.t] = new double[] { double.NaN, double.NaN };
                                    terrainPlatformDifference[terrain.endPos.t][0] = prevPlatform.GetZ(endPt);
                                }

                                terrainPlatformDifference[terrain.endPos.t][1] = terrain.endPos.z;
                            }
                        }
                    }

                    // For the platform height profile change, if terrain height at that position has not been set yet (i.e. remains as double.Nan) then interpolate their value
                    for (int index = 0; index < terrainPlatformDifference.Count; index++)
                    {
                        var ld = terrainPlatformDifference.ElementAt(index);
                        if (double.IsNaN(ld.Value[1]))
                        {
                            if (terrainZFinder == null)
                                terrainZFinder = new ElementCoordZValueFinder(terrainMesh);

                            var pt = start.CutLine.Interpolate(ld.Key);

                            ld.Value[1] = terrainZFinder.FindZ(pt);
                        }
                    }

                    // Both polygons are put counter-clockwise before Overlap so their winding
                    // order cannot affect the test.
                    var bound = platform.PolyBound().ReturnCounterClockWise();
                    var topSoil = 0.0;

                    string boundaryMarks = null;

                    // Get topSoil and boundary mark of the platform
                    foreach (var bp in Boundaries)
                    {
                        var overlap = bp.Boundary.ReturnCounterClockWise().Overlap(bound, 0.01, out overlapResult);
                        if (overlap)
                        {
                            boundaryMarks = bp.Mark;
                            topSoil = bp.TopSoil;
                            break;
                        }
                    }

                    var pavementDepth = 0.0;
                    // If platform is not the outter bound
                    if (platform is Platform vdlevelPad)
                        pavementDepth = vdlevelPad.PavementThickness;

                    groups.Add(new Group(boundaryMarks, topSoil, pavementDepth, terrainPlatformDifference));

                    // Start new group
                    terrainPlatformDifference = new SortedList<double, double[]>();
                }
            }

            return groups;
        }
    }
}
