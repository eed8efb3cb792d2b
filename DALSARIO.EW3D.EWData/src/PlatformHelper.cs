/*
 * Builds edge-keyed dictionaries for a polygon. Edge i runs from vertex i to vertex (i+1) mod
 * PCount and gets entry i of the given list, so each list needs at least one entry per vertex.
 * Example: a four-vertex outline maps edges 0-1, 1-2, 2-3 and 3-0 to entries 0 to 3. Two edges
 * that the key comparer treats as equal make Dictionary.Add throw.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWData
{
    public static class PlatformHelper
    {
        public static Dictionary<LineD, StartEndWallHeight> WallHeightDict(PolygonD polygon,
            IList<StartEndWallHeight> wallHeighList)
        {
            Dictionary<LineD, StartEndWallHeight> slopeDesignDict =
                new Dictionary<LineD, StartEndWallHeight>(LineUnDirectionEqualityComparer.Create());

            for (int i = 0; i < polygon.Count(); i++)
            {
                PointD pt1 = polygon[i];
                PointD pt2 = polygon[(i + 1) % polygon.PCount];
                LineD line = new LineD(pt1, pt2);
                slopeDesignDict.Add(line, wallHeighList[i]);
            }

            return slopeDesignDict;
        }
        public static Dictionary<LineD, AutoSlopeLimitingInfo> MapEdgeSlopeDesign(PolygonD polygon, IList<AutoSlopeLimitingInfo> slopeDesigns)
        {
            Dictionary<LineD, AutoSlopeLimitingInfo> slopeDesignDict =
                new Dictionary<LineD, AutoSlopeLimitingInfo>(LineUnDirectionEqualityComparer.Create());

            for (int i = 0; i < polygon.Count(); i++)
            {
                PointD pt1 = polygon[i];
                PointD pt2 = polygon[(i + 1) % polygon.PCount];
                LineD line = new LineD(pt1, pt2);
                slopeDesignDict.Add(line, slopeDesigns[i]);
            }

            return slopeDesignDict;
        }

        public static Dictionary<LineD, CutFillRatio> SetCutFillRatioDic(PolygonD poly, List<CutFillRatio> CutFillRatios)
        {
            Dictionary<LineD, CutFillRatio> cutFillDic =
                new Dictionary<LineD, CutFillRatio>(LineUnDirectionEqualityComparer.Create());

            for (int i = 0; i < poly.Count(); i++)
            {
                PointD pt1 = poly[i];
                PointD pt2 = poly[(i + 1) % poly.PCount];
                LineD line = new LineD(pt1, pt2);
                cutFillDic.Add(line, CutFillRatios[i]);
            }

            return cutFillDic;
        }

        
    }
}
