/*
 * Runs a cut/fill calculation for each terrain polygon against one cut plane and gathers the
 * results into a single condensed mesh. Compute walks TerrainPolies in list order and skips any
 * polygon with a NaN elevation. It removes repeated vertices from each remaining polygon and
 * passes those with at least three distinct points to one CutFillAlgo instance, which is shared
 * across the whole loop. Polygons that shrink below three points, or for which the algorithm
 * returns null, add nothing to the result.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.PolyHedronCompute
{
    /// <summary>
    /// Calculate cut fill from terrain polygons and a cut plane
    /// </summary>
    class CutFillCompute
    {
        /// <summary>
        /// Polygons representing Terrain
        /// </summary>
        public List<Polygon3D> TerrainPolies { get; private set; }
        /// <summary>
        /// The plane to calculate cut and fill on
        /// </summary>
        public Plane3D CutPlane { get; private set; }

        public CutFillCompute(Plane3D cutPlane, List<Polygon3D> terrainPolies)
        {
            CutPlane = cutPlane;
            TerrainPolies = terrainPolies;
        }

        /// <summary>
        /// Returns false as soon as any vertex has a NaN Z; X and Y are not checked.
        /// </summary>
        static bool WellBehaveMesh(Polygon3D polygon3D)
        {
            if (polygon3D.Any(pt => double.IsNaN(pt.Z)))
            {
                return false;
            }
            return true;
        }

        public CondensedMeshWithPlatForm Compute()
        {
            var result = new List<MeshWithPlatForm>();
            var algo = new Calc.CutFillAlgo();
            
            for (int i = 0; i < TerrainPolies.Count; i++)
            {
                Polygon3D terrainFace = TerrainPolies[i];
                if (!WellBehaveMesh(terrainFace))
                {
                    continue;
                }
                // A null result means the polygon collapsed below three distinct points, so it is
                // left out of the condensed mesh.
                var polyhedro = CalculateCutFill(terrainFace, algo);
                if (polyhedro != null)
                {result.Add(polyhedro);
                }
            }
            return new CondensedMeshWithPlatForm(result);
        }

        private MeshWithPlatForm CalculateCutFill(Polygon3D tPoly, Calc.CutFillAlgo algo)
        {
            // Duplicates are removed before the count check, so a triangle with two coincident
            // vertices returns null instead of reaching the algorithm as a degenerate face.
            var uniquePoly = tPoly.Distinct(new Point3DEqualityComparer(0)).ToList();
            if (uniquePoly.Count >= 3)
            {
                return algo.CalCutFill(new Polygon3D(uniquePoly), CutPlane);
            }
            return null;
        }
    }
}
