/*
 * Groups platforms by the boundary polygon that contains each platform's bounding polygon, and
 * returns a dictionary keyed by the boundary's position in Boundaries. ComputeGroup gives every
 * boundary index an entry, even an empty one, and puts platforms that fall inside no boundary
 * under key -1.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.Calc
{
    public class GroupPlatformByZone<T> where T : IPlatform
    {
        public List<PolygonD> Boundaries { get; private set; }
        public List<T> Platforms { get; private set; }


        public GroupPlatformByZone(List<T> platforms, List<PolygonD> boundaries)
        {
            Platforms = platforms;
            Boundaries = boundaries;
        }

        private static bool IsContainInBoundary(PolygonD boundary, PolygonD platform)
        {
            return boundary.Contains(platform);
        }

        public Dictionary<int, List<T>> ComputeGroup()
        {
            Dictionary<int, List<T>> groupResult = new Dictionary<int, List<T>>();

            foreach (var platform in Platforms)
            {
                // FindIndex returns the first boundary that contains the platform, so a platform
                // inside several overlapping boundaries goes only to the lowest index. It returns
                // -1 when no boundary contains it.
                int indexStartingZero = Boundaries.FindIndex(pol => IsContainInBoundary(pol, platform.PolyBound()));
                if (indexStartingZero < 0)
                {
                    continue;//not fall into any boundary
                }
                if (!groupResult.ContainsKey(indexStartingZero))
                {
                    groupResult[indexStartingZero] = new List<T>();
                }

                groupResult[indexStartingZero].Add(platform);
            }

            //initial empty list
            for (int i = 0; i < Boundaries.Count; i++)
            {
                // Boundaries that received no platform still get an empty list, so callers can
                // index every boundary without checking for the key.
                if (!groupResult.ContainsKey(i))
                {
                    groupResult[i] = new List<T>();
                }
            }

            //find all the platform that didn't belong to any boundary
            var missingPlatform = Platforms.Except(groupResult.Values.SelectMany(ptList=>ptList)).ToList();
            // Except compares by T's default equality and drops duplicates. Key -1 cannot clash
            // with boundary indices, which start at zero.
            groupResult[-1] = missingPlatform;

            return groupResult;
        }
    }
}
