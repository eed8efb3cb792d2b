/*
 * Merges nested groups of 3D polygons into one flat list and snap-rounds them together to a grid
 * of the given pixel size through PlatformGenHelper.PerformSnapRounding. It then cuts the snapped
 * result back into groups of the original sizes. The cut uses cumulative end offsets and assumes
 * the snapped list keeps the input's count and order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

using DALSARIO.Geometry;

namespace DALSARIO.BrivoVik
{
    internal class SnapRoundingWithOp
    {
        public List<List<Polygon3D>> InitialPolygon { get; private set; }

        public SnapRoundingWithOp(List<List<Polygon3D>> initPolygon)
        {
            InitialPolygon = initPolygon;
        }


        public List<List<PolygonD>> Compute(double pixelSize)
        {
            // Each entry holds the running end offset of its group. For example, groups of 3 and 2
            // polygons give {3, 5}.
            int[] startIndex = new int[InitialPolygon.Count];
            int stepCount = 0;
            for (int i = 0; i < InitialPolygon.Count; ++i)
            {
                startIndex[i] = InitialPolygon[i].Count + stepCount;
                stepCount = startIndex[i];
            }

            var _polygon3Ds = InitialPolygon.SelectMany((polys) => 
            {
                return polys;
            }).ToList();

            var snappedPlatforms = PlatformGenHelper.PerformSnapRounding(pixelSize, _polygon3Ds.Select(pol3D => (PolygonD)pol3D).ToList(), new System.Collections.Generic.List<PolygonD>{ });
            var returnPartedPolygon = new List<List<PolygonD>>();

            for (int i = 0; i < startIndex.Count(); ++i)
            {
                // With {3, 5}, group 1 starts at 3 and takes 5 - 3 = 2 polygons. Group 0 always
                // starts at 0.
                int firstIndex = ((i == 0) ? 0 : startIndex[i - 1]);
                int stepCountLocal = startIndex[i] - firstIndex;


                var local = snappedPlatforms.SnappedPlatforms.Skip(firstIndex).Take(stepCountLocal).ToList();

                returnPartedPolygon.Add(local);
            }

            return returnPartedPolygon;
        }
    }
}
