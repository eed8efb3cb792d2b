/*
 * Answers height queries from the platforms being entered, through the quad-tree index in
 * PlatformDetection. It forwards that index's Updated event as UpdateRequested, again through a
 * weak handler. A query collects every platform whose shape contains the point, optionally leaving
 * one out, and combines their Z values through a HeightGetter. It also records the type of the
 * last platform tried, which the interface's PlatformType exposes.
 */
using System;
using System.Linq;
using System.Windows;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Engine.Entities;
using DALSARIO.Geometry;
using Platform = DALSARIO.EW3D.Data.Entities.Platform;

namespace DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;

public class PlatformInputZValueProvider : IPlatformZValueProvider
{
    private PlatformDetection Platforms { get; }

    public event EventHandler? UpdateRequested;

    public PlatformInputZValueProvider(PlatformDetection platforms)
    {
        this.Platforms = platforms;

        WeakEventManager<PlatformDetection, EventArgs>.AddHandler(platforms,
            nameof(PlatformDetection.Updated),
            this.OnUpdated);
    }

    private void OnUpdated(object? sender, EventArgs e)
    {
        this.UpdateRequested?.Invoke(this, e);
    }

    public string Key => "PL";
    public bool IsAvailable => true;

    private PlatformType PlatformTypeOld { get; set; }

    /// <summary>
    /// Maps the data-layer platform type onto the EWData enum; Other and any unlisted value become
    /// Others.
    /// </summary>
    EW3D.EWData.PlatformType IPlatformZValueProvider.PlatformType => this.PlatformTypeOld switch
    {
        PlatformType.Other => EWData.PlatformType.Others,
        PlatformType.Residential => EWData.PlatformType.Residential,
        PlatformType.OptimizationSetting => EWData.PlatformType.OptimizationSetting,
        PlatformType.Road => EWData.PlatformType.Road,
        PlatformType.Pond => EWData.PlatformType.Pond,
        _ => EWData.PlatformType.Others
    };

    public bool TryGetZ(PointD location, out double z, HeightPreference preference, Platform excludedPlatform)
    {
        // The platform to leave out is compared with != against each candidate.
        return this.TryGetZ(
            pt => pt != excludedPlatform, 
            location, out z, preference);
    }

    private bool TryGetZ(Func<Platform, bool> isIncludeFunc, PointD location, out double z, HeightPreference preference)
    {
        if (this.Platforms == null)
        {
            z = double.NaN;
            return false;
        }

        var valueFound = false;
        var heightGetter = HeightGetter.Create(preference);

        // Candidates come from a 0.01 search radius around the point and are kept only if their
        // shape contains it.
        var filteredPlatforms = this.Platforms.EntitiesNear(location, 0.01).Where(option => option.Shape.Contains(location));
        // Optimization-setting platforms count only when nothing else covers the point. With a
        // road and an optimization setting both present, only the road is used; with the
        // optimization setting alone, it is used.
        if (filteredPlatforms.Any(p => p.Type != PlatformType.OptimizationSetting))
        {
            filteredPlatforms = filteredPlatforms.Where(p => p.Type != PlatformType.OptimizationSetting);
        }

        foreach (var platform in filteredPlatforms)
        {
            if (isIncludeFunc(platform) == false)
            {
                continue;
            }

            try
            {
                // Set before GetZ, so it records the last platform tried even if that platform's
                // GetZ then throws.
                this.PlatformTypeOld = platform.Type;
                // A platform whose GetZ throws is skipped, and the remaining platforms are still
                // tried.
                z = platform.GetZ(location);
                heightGetter.Update(z);
                valueFound = true;
            }
            catch
            {
                // skip it
            }
        }

        // Returns NaN with false when no platform gave a Z, so the getter's starting value is
        // never returned.
        z = valueFound ? heightGetter.Value : double.NaN;
        return valueFound;
    }

    public bool TryGetZ(PointD location, out double z, HeightPreference preference)
    {
        return this.TryGetZ(plt => true, 
            location, out z, preference);
    }
}
