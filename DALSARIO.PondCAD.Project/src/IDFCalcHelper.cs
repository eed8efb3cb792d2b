/*
 * Builds an IDFCalculator for a project and ARI. The IDFParam areal-reduction and CCF flags go to
 * the constructor. The object initializer then sets the ARI, the location index and the catchment
 * area in km2.
 */
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;

namespace DALSARIO.PondCAD.Project
{
    public static class IDFCalcHelper
    {
        public static IDFCalculator CreateCalculator(IDetPond_MSMA2 proj, ARIValues ari)
        {
            return new IDFCalculator(proj.IDFParam.IncludeArealReductor, proj.IDFParam.IncludeCCF)
            {
                ARI = ari,
                Location = proj.LocationIndex,
                CatchmentArea = proj.CatchmentAreaKm2
            };
        }
    }
}
