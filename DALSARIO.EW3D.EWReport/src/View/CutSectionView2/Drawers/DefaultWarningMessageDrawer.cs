/*
 * In Normal draw mode, yields one warning message when the first or last platform section has
 * platform lines and none of them overlaps the terrain line at the same index. Other modes, and
 * the case with no such section, yield nothing. Only the first and last sections are checked, so a
 * single section is checked twice; only the count of names matters.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    public class DefaultWarningMessageDrawer : WarningMessageDrawerBase, ICutSectionDrawer<DrawingContext>
    {
        public IEnumerable<VectorDrawUtilities.Entity.VGeometry> Draw(DrawingContext context)
        {
            if (context.DrawMode != DrawingMode.Normal) yield break;

            var platformTerrainSections = context.PlatformTerrainSections;

            if (DivergeTerrainProposed(platformTerrainSections).Count > 0)
                yield return ShowWarningMessage(context);

        }

        /// <summary>
        /// Collects the names of end sections whose platform and terrain never overlap; an empty
        /// list means no warning.
        /// </summary>
        private List<string> DivergeTerrainProposed(List<PlatformTerrainSection> platformTerrainSections)
        {
            var stringList = new List<string>();

            if (platformTerrainSections.Any())
            {
                CheckForDivergenceTerrainProposed(platformTerrainSections.First(), stringList);
                CheckForDivergenceTerrainProposed(platformTerrainSections.Last(), stringList);
            }

            return stringList;
        }

        private static void CheckForDivergenceTerrainProposed(PlatformTerrainSection platformTerrainSection, List<string> stringList)
        {
            var hasLinesOverlapping = false;

            for (var plfLinesIndex = 0; plfLinesIndex < platformTerrainSection.PlatformLines.Count; plfLinesIndex++)
            {
                var plfLine = platformTerrainSection.PlatformLines[plfLinesIndex];
                // Terrain lines are paired by index, so TerrainLines needs at least as many
                // entries as PlatformLines.
                var terrainLine = platformTerrainSection.TerrainLines[plfLinesIndex];

                // A single overlapping pair is enough to clear the section.
                if (!plfLine.IsLineOverlap(terrainLine))
                    continue;

                hasLinesOverlapping = true;
                break;
            }

            // Sections with no platform lines are never reported.
            if (!hasLinesOverlapping && platformTerrainSection.PlatformLines.Any())
                stringList.Add(platformTerrainSection.PlatformName);
        }
    }
}
