/*
 * Finds heights along a pond's boundary. It first asks the input platforms, other than the pond
 * itself, for the highest Z, and then falls back to the base terrain surface. The platform
 * provider is found among the children of composite providers built over IPlatformZValueProvider,
 * and the terrain provider is found by its exact type.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Geometry;
using Platform = DALSARIO.EW3D.Data.Entities.Platform;

namespace DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;

public class PondBoundaryZSelector
{
    private readonly IEnumerable<IZValueProvider> _providers;

    private readonly Platform _pondPlatform;

    /// <summary>
    /// Matches only providers that implement exactly
    /// ICompositeZValueProvider&lt;IPlatformZValueProvider&gt;, then flattens their children into
    /// one sequence.
    /// </summary>
    private IEnumerable<IPlatformZValueProvider> PlatformProviders => this._providers.Where(
            provider => provider.GetType().GetInterfaces().Contains(typeof(ICompositeZValueProvider<IPlatformZValueProvider>)))
        .Cast<ICompositeZValueProvider<IPlatformZValueProvider>>()
        .SelectMany(provider => provider.ChildZProviders());

    /// <summary>
    /// Subclasses of BaseSurfaceZValueProvider are not matched, and two matches make
    /// SingleOrDefault throw.
    /// </summary>
    private IZValueProvider? TerrainProvider => this._providers.SingleOrDefault(provider => provider.GetType() == typeof(BaseSurfaceZValueProvider));

    public PondBoundaryZSelector(IEnumerable<IZValueProvider> providers, Platform pondPlatform)
    {
        this._providers = providers;
        this._pondPlatform = pondPlatform;
    }

    public bool IsAvailable => this._providers.All(p => p.IsAvailable);
    public string Key { get; }

    /// <summary>
    /// Points without a height are dropped, so the list can be shorter than pts. For three points
    /// whose middle one has no Z, two values come back and the indexes no longer line up.
    /// </summary>
    public List<double> GetZs(List<PointD> pts)
    {
        var zs = new List<double>();
        foreach (var location in pts)
        {
            var z = 0.0;
            if (this.TryGetZ(location, out z))
            {
                zs.Add(z);
            }
        }
        return zs;
    }

    public bool TryGetZ(PointD location, out double z)
    {
        z = double.NaN;
        var retZ = false;

        // Single throws unless exactly one PlatformInputZValueProvider is among the platform
        // children.
        var platformProvider = this.PlatformProviders.OfType<PlatformInputZValueProvider>().Single();
        if (platformProvider.TryGetZ(location, out z, HeightPreference.Highest, this._pondPlatform))
        {
            retZ = true;
            var type = ((IPlatformZValueProvider)platformProvider).PlatformType;
        }
        if (retZ) return true;

        // Reached only when no other platform covers the point.
        if (this.TerrainProvider.TryGetZ(location, out z, HeightPreference.Highest))
        {
            return true;
        }
        return false;
    }
}
