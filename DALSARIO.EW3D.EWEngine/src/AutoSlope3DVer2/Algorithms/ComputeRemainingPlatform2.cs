/*
 * Computes the remaining platform area one platform at a time. Each platform is handed to
 * ComputeRemainingPlatform together with only its own sub-platforms, and the single entry that
 * comes back is collected into one dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3D;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms
{
    public class ComputeRemainingPlatform2<T> where T: ISubPlatform
    {

        public Dictionary<Platform, List<T>> PlatformWithSubPlatforms { get; private set; }

        public ComputeRemainingPlatform2(Dictionary<Platform, List<T>> platformWithSubPlatforms)
        {
            this.PlatformWithSubPlatforms = platformWithSubPlatforms;
        }

        public Dictionary<Platform, IEnumerable<Polygon3D>> Compute()
        {
            var result = new Dictionary<Platform, IEnumerable<Polygon3D>>();
            foreach (var item in PlatformWithSubPlatforms)
            {
                var toBeComputedPlat = new List<Platform> { item.Key };

                var toBeComputedSubPlat = item.Value;
                var computeRemainingPlat = new ComputeRemainingPlatform<T>(toBeComputedPlat, toBeComputedSubPlat);
                // Single throws unless the per-platform computation returns exactly one entry.
                var platformWithAreaCoefficient = computeRemainingPlat.Compute().Single();
                result.Add(platformWithAreaCoefficient.Key, platformWithAreaCoefficient.Value);
            }

            return result;
        }
    }
}
