/*
 * Extension helpers over lists of platform/terrain cross-sections. Two of them find the lowest and
 * highest elevation across every platform and terrain line endpoint. GetLowerZ picks the lower of
 * the platform and terrain elevations at one vertex of one section. At a section's first vertex it
 * also looks back at the previous section's last endpoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    internal static class PresenterExtension
    {
        /// <summary>
        /// Returns 0 for an empty list or for sections with no lines, not an error or infinity.
        /// </summary>
        public static double MinimumZ(this List<PlatformTerrainSection> platformTerrainSections)
        {
            var points = GetAllPoints(platformTerrainSections);
            if (!points.Any())
            {
                return 0;
            }
            return points.Min(pt => pt.Z);
        }

        public static double MaximumZ(this List<PlatformTerrainSection> platformTerrainSections)
        {
            var points = GetAllPoints(platformTerrainSections);
            if (!points.Any())
            {
                return 0;
            }
            return points.Max(pt => pt.Z);
        }

        /// <summary>
        /// Each line contributes both endpoints, so shared vertices appear twice; this does not
        /// change a min or max. The sequence is lazy and is enumerated once by Any and again by Min
        /// or Max.
        /// </summary>
        private static IEnumerable<Point3D> GetAllPoints(List<PlatformTerrainSection> platformTerrainSections)
        {
            return platformTerrainSections.SelectMany(s =>
                       s.PlatformLines.SelectMany(l => new List<Point3D>{l.StartPoint, l.EndPoint}).Concat(
                           s.TerrainLines.SelectMany(l => new List<Point3D> { l.StartPoint, l.EndPoint })));
        }

        /// <summary>
        /// index selects the section and j the vertex. Both lists of section index must have more
        /// than j lines. At j == 0 with index &gt; 0, section index - 1 must exist and have at
        /// least one terrain line.
        /// </summary>
        public static double GetLowerZ(this List<PlatformTerrainSection> platformTerrainSections, int index, int j)
        {
            // The very first vertex of the first section has no predecessor, so the section's own
            // GetLowerLine(0) supplies the start Z.
            if (index == 0 && j == 0)
            {
                return platformTerrainSections[0].GetLowerLine(j).StartPoint.Z;
            }
            if (j == 0)
            {
                // At a section boundary the lowest of four values wins: this section's first
                // platform and terrain start Z, and the previous section's last platform and
                // terrain end Z.
                var minTerrain = Math.Min(platformTerrainSections[index]
                                          .FirstPlatformLine.StartPoint.Z, platformTerrainSections[index]
                                          .FirstTerrianLine.StartPoint.Z);

                var minPlatform = Math.Min(platformTerrainSections[index - 1]
                                          .LastPlatformLine.EndPoint.Z, platformTerrainSections[index - 1]
                                          .TerrainLines.Last().EndPoint.Z);

                if (minTerrain < minPlatform)
                {
                    return minTerrain;
                }
                else
                {
                    return minPlatform;
                }
            }
            // Example: platform start Z 12.0 and terrain start Z 10.5 return 10.5. On a tie the
            // terrain value is returned.
            if (platformTerrainSections[index].PlatformLines[j].StartPoint.Z
                < platformTerrainSections[index].TerrainLines[j].StartPoint.Z)
            {
                return platformTerrainSections[index].PlatformLines[j].StartPoint.Z;
            }
            return platformTerrainSections[index].TerrainLines[j].StartPoint.Z;
        }
    }
}
