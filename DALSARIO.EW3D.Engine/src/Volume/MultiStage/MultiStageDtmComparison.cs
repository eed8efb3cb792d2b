/*
 * Computes the cut and fill for staged design with MultiStageCutFill, using the intermediate
 * platform shapes and the top-level platforms. The list of intermediate shapes is fixed when the
 * object is built. Only the keys of PlatformsWithSubPlatforms are used. No zone grouping or
 * topsoil offset is applied, and the subplatform result is always an empty dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWReport;
using DALSARIO.Geometry;
using Platform = DALSARIO.EW3D.EWData.Platform;

namespace DALSARIO.EW3D.Engine.Volume.MultiStage
{
    public class MultiStageDtmComparison : IVolumeCalculation
    {

        public DtmComparisonResult Result { get; private set; }
        private readonly IMultiDtmComparisonOption option;
        private readonly List<Polygon3D> intermediatePlatforms;
        public MultiStageDtmComparison(IMultiDtmComparisonOption option)
        {
            this.option = option;
            intermediatePlatforms = option.IntermediatePlatforms.Select(plat => plat.Shape3D).ToList();
        }
        public void Compute()
        {
            Result = new DtmComparisonResult(option)
            {
                Platforms = ComputePlatforms(),
                SubPlatforms = new Dictionary<ISubPlatform, CondensedMeshWithPlatForm>()//Do not need subplatform for multistage
            };
        }

        Dictionary<Platform, CondensedMeshWithPlatForm> ComputePlatforms()
        {
            var algorithm = new MultiStageCutFill(option.Terrain);
            return algorithm.Difference(intermediatePlatforms, option.PlatformsWithSubPlatforms.Keys.ToList());
        }
    }
}
