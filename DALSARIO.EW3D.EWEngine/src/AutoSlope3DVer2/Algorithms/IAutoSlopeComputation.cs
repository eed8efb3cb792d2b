using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms
{
    /// <summary>
    /// Provide custom method for used to compute the subPlatform information and determine whether is IViewable or IToleranceAdjustable
    /// </summary>
    internal interface IAutoSlopeComputation<T> where T : ISubPlatform
    {
        /// <summary>
        /// Generate the Subplatform provided the original platform of the auto slope
        /// </summary>
        Dictionary<Platform, List<T>> GenerateSubPlatform();
    }
}
