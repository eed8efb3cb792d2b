/*
 * Cuts two terrain meshes with the same set of lines and pairs the results line by line. Each mesh
 * gets its own z-value finder at construction. Both meshes then go through the shared terrain
 * routine with the de-duplicated lines. The two per-line segment lists are read back by line, so
 * the output keeps the caller's order and any repeats.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    public class ComputeTerrainTerrainIntersection:IComputeZoneIntersection
    {
        public ElementCoordinate3D TerrainElements1 { get; set; }
        public ElementCoordinate3D TerrainElements2 { get; set; }
        /// <summary>
        /// These finders are built once per mesh in the constructor and reused on every
        /// ComputeIntersection call. Assigning TerrainElements1 or TerrainElements2 through its
        /// setter later leaves the finders on the old meshes.
        /// </summary>
        private ElementCoordZValueFinder terrainZvalFinder1;
        private ElementCoordZValueFinder terrainZvalFinder2;

        public ComputeTerrainTerrainIntersection(ElementCoordinate3D terrainElements1,ElementCoordinate3D terrainElements2)
        {
            TerrainElements1 = terrainElements1;
            TerrainElements2 = terrainElements2;
            terrainZvalFinder1 = new ElementCoordZValueFinder(TerrainElements1);
            terrainZvalFinder2 = new ElementCoordZValueFinder(TerrainElements2);
        }

       


        public List<CutSectionResult> ComputeIntersection(LineD[] cutLines)
        {
            return ComputeIntersection(cutLines.ToList());
        }

        public List<CutSectionResult> ComputeIntersection(List<LineD> cutLines)
        {
            var distinctCutLines = cutLines.Distinct().ToList();
            var TerrainIntersect1 = ZoneIntersectionHelper.ComputeForTerrain(TerrainElements1, terrainZvalFinder1,
                distinctCutLines);
            var TerrainIntersect2 = ZoneIntersectionHelper.ComputeForTerrain(TerrainElements2, terrainZvalFinder2,
                distinctCutLines);
            List<CutSectionResult> res = new List<CutSectionResult>();
            // ComputeForTerrain adds each line as a dictionary key, so it receives each line once;
            // a repeated line still gets its own result here.
            foreach (var lineD in cutLines)
            {
                var line1Terrain1 = TerrainIntersect1[lineD];
                var line1Terrain2 = TerrainIntersect2[lineD];
                // The second mesh is reported as PlatformLevel and the first as TerrainLevel.
                res.Add(new CutSectionResult()
                {
                    CutLine = lineD,
                    PlatformLevel = line1Terrain2,
                    TerrainLevel = line1Terrain1
                });
            }

            return res;
        }
    }
}
