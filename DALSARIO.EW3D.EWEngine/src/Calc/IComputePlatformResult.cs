/*
 * Declares computing a condensed mesh for each platform, keyed by that platform.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.Calc
{
    internal interface IComputePlatformResult<T> where T:IPlatform
    {
        Dictionary<T, CondensedMeshWithPlatForm> Compute();
    }
}
