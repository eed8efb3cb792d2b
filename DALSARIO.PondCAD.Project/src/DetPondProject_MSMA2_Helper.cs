/*
 * Looks up, in an inflow hydrograph's critical-inflow map, the entry for a given time of
 * concentration.
 */
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using DALSARIO.PondCAD.Engine.IDF;
using System;
using System.Collections.Generic;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.Converter;
using static DALSARIO.PondCAD.Engine.DetPond_MSMA2.InflowHydrograph;

namespace DALSARIO.PondCAD.Project
{
    public static class DetPondProject_MSMA2_Helper
    {
        public static MaxTcInflowMap GetCriticalInflowResult2(InflowHydrograph infgraph, double tc)
        {
            IDictionary<double, MaxTcInflowMap> mMaxTcInflowMap = infgraph.GetCriticalInflows2();
            if (mMaxTcInflowMap == null)
            {
                return default(MaxTcInflowMap);
            }
            // Tc is rounded to 2 decimals before lookup, so 23.456 matches key 23.46. A key that
            // is absent throws from the indexer.
            return mMaxTcInflowMap[Math.Round(tc, 2)];
        }
    }
}
