/*
 * Holds the boundaries used as balance zones, fixed at construction, and a settable comparison
 * option for an auto-balance volume run.
 */
using System.Collections.Generic;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Result.Volume;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWEngine.Contours;
using DALSARIO.EW3D.EWEngine.PolyHedronCompute;

namespace DALSARIO.EW3D.Engine.Volume
{
    public class AutoBalanceOptions
    {
        public AutoBalanceOptions(IEnumerable<Boundary> boundaries)
        {
            BalanceZones = boundaries;
        }

        public IDtmComparisonOption AnalysisOptions { get; set; }
        public IEnumerable<Boundary> BalanceZones { get; }
    }
}
