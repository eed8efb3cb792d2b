/*
 * Holds one comparison run: the options it came from, plus the cut/fill meshes keyed by platform
 * and by subplatform, which only this assembly's calculators set.
 */
using DALSARIO.EW3D.EWData;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Engine.Volume
{
    public class DtmComparisonResult
    {

        public DtmComparisonResult(IDtmComparisonOption option)
        {
            Input = option;
        }

        public IDtmComparisonOption Input { get; }
        public Dictionary<Platform, CondensedMeshWithPlatForm> Platforms { get; internal set; }
        public Dictionary<ISubPlatform, CondensedMeshWithPlatForm> SubPlatforms { get; internal set; }
    }
}
