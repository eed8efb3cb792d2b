/*
 * Builds a SewerDesignConstraint from a Design parameter set. Depths and cover are multiplied by
 * 1000, velocities are copied unchanged, and H2 takes the force-main MinEndIncrement.
 */
using DALSARIO.Parameters.SewNet;
using DALSARIO.SewNet.SewNetEngine.ForceMain;

namespace DALSARIO.SewNet.SewNetEngine
{
    public static class SewnetConvertor
    {
        public static SewerDesignConstraint ConvertDesignParameter(Design paraDesign)
        {
             // Gradients are reciprocals of the inverse values, so a MinInverseGradient of 200
             // gives 0.005. An inverse of zero yields infinity rather than throwing, because
             // double division does not throw.
             var sewerDesign = new SewerDesignConstraint ()
            {
                MaxDepth = paraDesign.MaxDepth * 1000,
                MinDepth = paraDesign.MinDepth * 1000,
                MaxSewerDepth = paraDesign.MaxSewerDepth * 1000,
                MinSewerDepth = paraDesign.MinSewerDepth * 1000,
                MinGradientValue = 1.0 / paraDesign.MinInverseGradient,
                MaxGradientValue = 1.0 / paraDesign.MaxInverseGradient,
                MinVelocity = paraDesign.MinVelocity,
                MaxVelocity = paraDesign.MaxVelocity,
                MinCoverValue = paraDesign.MinCover*1000,
                H2 = paraDesign.ForceMain.MinEndIncrement,
            };
          
            return sewerDesign;
        }
    }
}
