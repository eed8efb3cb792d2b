/*
 * Turns terrain faces matched to design platforms into a mesh of terrain-minus-platform heights,
 * then splits that mesh at zero into cut and fill regions. The heights come from triangulating
 * each terrain face and subtracting the platform height at every vertex. The triangles from all
 * platforms are merged into one element mesh, contoured at level 0, and the resulting regions are
 * sorted into cut and fill groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWEngine.Contours;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.Calc
{
    public static class CutFillDataTransform
    {
        /// <summary>
        /// Returns the cached interpolator for the plane, creating and storing one on first
        /// request, so the lookup grows as new planes are seen.
        /// </summary>
        internal static PlaneInterpolation GetPlaneInterpolationEngine(Dictionary<Plane3D, PlaneInterpolation> planInterpolationLookup, Plane3D plan)
        {
            if (!planInterpolationLookup.ContainsKey(plan))
            {
                // The cache is shared across all platforms in one call, so each platform plane
                // builds its interpolator only once.
                planInterpolationLookup[plan] = new PlaneInterpolation(plan);
            }
            return planInterpolationLookup[plan];
        }

        public static Dictionary<T, List<Plane3D>> GenCutFillDifference<T>(Dictionary<T, CondensedMeshWithPlatForm> platformResult) where T : IPlatform
        {
            Dictionary<Plane3D, PlaneInterpolation> planeInterpolations = new Dictionary<Plane3D, PlaneInterpolation>();
            // The output keeps the input keys, and each platform maps to its own list of
            // difference triangles, while one interpolator cache serves every entry.
            return platformResult.ToDictionary(row => row.Key,
                row => GenCutFillDifference(planeInterpolations, row.Value));
        }
        
        /// <summary>
        /// Returns an empty list when no terrain face has three distinct points.
        /// </summary>
        private static List<Plane3D> GenCutFillDifference(Dictionary<Plane3D, PlaneInterpolation> planInterpolationLookup, CondensedMeshWithPlatForm meshWithPlatForms)
        {
            List<Plane3D> 
                triPlaneCollection = new List<Plane3D>();
                
            foreach (Polygon3D polygon3D in meshWithPlatForms.TerrainMesh.SurfaceList())
            {
                // Faces with fewer than three distinct points are skipped because they cannot form
                // a triangle.
                if (polygon3D.PtList.Distinct().Skip(2).Any())
                {
                    // The interpolator is fetched only once a face qualifies, so a platform whose
                    // faces are all skipped never creates one.
                    var cutFillPlaneInterpolate2 = GetPlaneInterpolationEngine(planInterpolationLookup, meshWithPlatForms.Platform);
                    foreach (Plane3D platform3DSub in polygon3D.BreakIntoTriangles())
                    {
                        // Each platform height is read at the triangle vertex's XY position, so
                        // the subtraction below compares both surfaces at the same plan location.
                        double num = cutFillPlaneInterpolate2.Interpolate3DPoint((PointD)platform3DSub.Pt1);
                        double num2 = cutFillPlaneInterpolate2.Interpolate3DPoint((PointD)platform3DSub.Pt2);
                        double num3 = cutFillPlaneInterpolate2.Interpolate3DPoint((PointD)platform3DSub.Pt3);

                        // Z becomes the terrain height minus the platform height, so a positive
                        // value is cut and a negative value is fill. For example, terrain at 12
                        // over a platform at 10 gives 2, which is cut.
                        Plane3D item = new Plane3D(new Point3D(platform3DSub.Pt1.X, platform3DSub.Pt1.Y, platform3DSub.Pt1.Z - num), new Point3D(platform3DSub.Pt2.X, platform3DSub.Pt2.Y, platform3DSub.Pt2.Z - num2), new Point3D(platform3DSub.Pt3.X, platform3DSub.Pt3.Y, platform3DSub.Pt3.Z - num3));
                        triPlaneCollection.Add(item);
                    }
                }
            }
            return triPlaneCollection;
        }

        /// <summary>
        /// Each returned tuple pairs a region with a flag that is true for cut, as the split level
        /// is tested against 0.
        /// </summary>
        private static IEnumerable<System.Tuple<PolyHoles, bool>> SplitIntoCutFill(ElementCoordinate3D result)
        {
            List<Point3D> coords = result.Coordinates;
            List<Element> elements = result.Elements;
            Contour polyHolesAndCutFill =
               new Contour(coords, elements, coords.Select(pt => { return pt.Z; }).ToList(), false);
            // The mesh is split at the zero level, and a region counts as cut only when its level
            // is above 0; everything else goes to fill.
            return polyHolesAndCutFill.GetContourSplitLevel(0).Select(singleRes =>
                new System.Tuple<PolyHoles, bool>(singleRes.Item1, singleRes.Item2 > 0)).ToList();
        }
        /// <summary>
        /// Runs the whole chain in order: build the difference mesh, contour it at zero, and group
        /// the regions, with the difference mesh also kept in the result.
        /// </summary>
        public static CutFillDataResult CutFillDifferenceMesh2<T>(Dictionary<T, CondensedMeshWithPlatForm> platformResult)
            where T : IPlatform
        {
              var cDataTransformed =
                CutFillDataTransform.CutFillDifferenceMesh(platformResult);
              var polyHolesAndCutFill = SplitIntoCutFill(cDataTransformed);
            var (cutAreas, fillAreas) =CutFillPolyHoles(polyHolesAndCutFill);
            return new CutFillDataResult(cDataTransformed, cutAreas, fillAreas);
        }

        public static ElementCoordinate3D CutFillDifferenceMesh<T>(Dictionary<T, CondensedMeshWithPlatForm> platformResult)
            where T : IPlatform
        {
            // Triangles from all platforms are flattened into one list, and any that IsDegenerate
            // reports are dropped before conversion to elements.
            return ElementCoordinate3D.ConvertToElemCoord2(
                GenCutFillDifference(platformResult).Values.SelectMany(row => row)
                    .Where(row => !row.IsDegenerate()).ToList());
        }

        /// <summary>
        /// Regions keep their input order within each group, and an empty input gives two empty
        /// groups.
        /// </summary>
        public static (CutFillPolyHoles, CutFillPolyHoles) CutFillPolyHoles(IEnumerable<Tuple<PolyHoles, bool>> cDataTransformed)
        {
            List<PolyHoles> cutPolyHolesList = new List<PolyHoles>();
            List<PolyHoles> fillPolyHolesList = new List<PolyHoles>();
            foreach (var row in cDataTransformed)
            {
                // Item2 is true for cut regions.
                if (row.Item2)
                {
                    cutPolyHolesList.Add(row.Item1);
                }
                else
                {
                    fillPolyHolesList.Add(row.Item1);
                }
            }

            // The boolean passed here marks the group as cut, and false marks fill.
            var cutPolyHoles = new CutFillPolyHoles(cutPolyHolesList, true);
            var fillPolyHoles = new CutFillPolyHoles(fillPolyHolesList, false);
            return (cutPolyHoles, fillPolyHoles);
            
        }
    }
}
