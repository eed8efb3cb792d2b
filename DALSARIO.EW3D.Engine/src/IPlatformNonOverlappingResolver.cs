/*
 * Declares one operation that resolves platform overlaps, returning driven, new and orphaned
 * platform lists together.
 */
using DALSARIO.EW3D.Data.Entities;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Engine
{
    public interface IPlatformNonOverlappingResolver
    {
        /// <returns>Platform successfully resolved, unresolvable, and intact.</returns>
        (List<Platform> Driven, List<Platform> NewPlatform, List<Platform> OrphanedPlatform) Resolve();
    }
}
