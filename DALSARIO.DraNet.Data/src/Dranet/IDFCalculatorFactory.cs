using DALSARIO.DraNet.Data;
using DALSARIO.Parameters.DraNet;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF;
using IDF_MSMA2 = DALSARIO.PondCAD.Engine.IDF_MSMA2;

namespace DALSARIO.Dranet.Data
{
    public static class IDFCalculatorFactory
    {
        /// <summary>
        /// The 1st edition uses the calculator built from the 2P24h value of Location. Every other
        /// edition uses the IDF_MSMA2 calculator, indexed by Location2 and honouring the
        /// climate-change setting.
        /// </summary>
        public static IIDFCalculator IDFCalculator(Project projectRef, ARIValues idfCalcARI)
        {
            var parameter = projectRef.Parameter.DraNetDesign;
            IIDFCalculator idfCalc = null;

            if (parameter.Edition == MSMA._1st_Edition)
            {
                idfCalc = new IDFCalculator(parameter.IncludeArealReductor)
                {
                    TwoP24h = projectRef.Location.Value2P24H,
                    ARI = idfCalcARI,
                    Location = FC4UrbanCentre.Instance.GetIndex(projectRef.Location),
                };
            }
            else
            {
                idfCalc = new IDF_MSMA2.IDFCalculator(parameter.IncludeArealReductor, projectRef.Parameter.PondCADIDF.IncludeCCF)
                {
                    Location = IDF_MSMA2.FC4UrbanCentre.Instance.GetIndex(projectRef.Location2),
                    ARI = idfCalcARI
                };
            }
            return idfCalc;
        }
    }
}
