/*
 * Extends the terrain-model comparison inputs with a settable collection of intermediate
 * platforms.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data.Compatibility;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Engine.Volume.MultiStage
{
    public interface IMultiDtmComparisonOption : IDtmComparisonOption
    {
        IntermediatePlatformCollection IntermediatePlatforms { get; set; }
    }
}
