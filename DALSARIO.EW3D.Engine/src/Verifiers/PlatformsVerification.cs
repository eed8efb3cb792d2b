/*
 * Checks each snap-rounded platform polygon for three problems in priority order: fewer than three
 * points, self-intersection and duplicated points, reporting at most one error per platform.
 * Checks rerun when the results' SnapRounded property changes or when the comparison surface
 * changes, and apply only while that surface is the platform surface. The i-th snap-rounded
 * polygon is reported against the i-th platform in the list, so both must share order and length.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Verification;
using Platform = DALSARIO.EW3D.Data.Entities.Platform;

namespace DALSARIO.EW3D.Engine.Verifiers;

public class PlatformsVerification : VerificationBase
{
    private readonly Func<IEnumerable<PolygonD>?> _snapRounded;
    private readonly IEntityDisplayFactory<IEnumerable<Platform>>? _display;
    private AnalysisSurfaceProvider Surfaces { get; }
    private readonly IObservableList<Platform> _platforms;
    private readonly IEW3DResults _results;
    public PlatformsVerification(AnalysisSurfaceProvider surfaces, IObservableList<Platform> platforms, IEW3DResults results,
        Func<IEnumerable<PolygonD>?> snapRounded,
        IEntityDisplayFactory<IEnumerable<Platform>>? display = null)
    {
        _results = results;
        _platforms = platforms;
        Surfaces = surfaces;
        _snapRounded = snapRounded;
        _display = display;
        // PropertyChangedEventManager subscribes weakly and filters by property name, so only
        // these two properties trigger the handlers.
        PropertyChangedEventManager.AddHandler(results, OnSnapRoundedChanged, nameof(IEW3DResults.SnapRounded));
        PropertyChangedEventManager.AddHandler(surfaces, OnComparisonSurfaceChanged, nameof(AnalysisSurfaceProvider.ComparisonSurface));
    }
    private void OnSnapRoundedChanged(object? sender, PropertyChangedEventArgs e)
    {
        Update();
    }

    private void Update()
    {
        // Returning before ClearOutputs keeps earlier outputs while snap-rounding is unavailable.
        if (!_results.SnapRounded.IsAvailable || !IsRelevant)
            return;
        ClearOutputs();
        // The null-forgiving call relies on SnapRounded being available, checked above.
        List<PolygonD> snapRounded = _snapRounded()!.ToList();
        for (int i = 0; i < snapRounded.Count; i++)
        {
            PolygonD platform = snapRounded[i];
            // The else-if chain yields one output per platform; a two-point polygon is reported as
            // incomplete and not checked further.
            if (!IsPlatformComplete(platform))
                AddOutput(new PlatformVerificationOutput(_display, _platforms[i], "Platform " + _platforms[i].Mark + " is incomplete  after snap rounding, perhaps it's just too small and can be deleted without affecting anything",
                    "delete and reinput the platform"), false);
            else if (IsPlatformSelfIntersected(platform))
                AddOutput(new PlatformVerificationOutput(_display, _platforms[i], "Platform " + _platforms[i].Mark + " is not a simple polygon",
                    "Break the platform into simple polygons, and also submit a feature request for the software to support this kind of polygon topology"), false);
            else if (IsPlatformHasDuplicatePoints(platform))
                AddOutput(new PlatformDuplicationOutput(_display, _platforms[i], "Platform " + _platforms[i].Mark + " has duplicated points after snap rounding, perhaps it's just too small and can be deleted without affecting anything",
                    "delete and reinput the platform"), true);
        }

        // Listeners are notified once, after all outputs are added.
        NotifyUpdate();
    }

    private void OnComparisonSurfaceChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Unlike Update, leaving relevance clears the outputs instead of keeping them.
        if (!IsRelevant)
        {
            ClearOutputs();
            return;
        }
        Update();
    }

    private bool IsRelevant =>
        Surfaces?.ComparisonSurface == nameof(Platform);
    public bool IsPlatformComplete(PolygonD Platform)
    {
        // Three points, a triangle, is the smallest polygon that passes.
        return Platform.PCount > 2;
    }

    public bool IsPlatformSelfIntersected(PolygonD Platform)
    {
        return Platform.IsSelfIntersect();
    }

    public bool IsPlatformHasDuplicatePoints(PolygonD Platform)
    {
        var points = Platform.ToList();
        // Distinct uses PointD equality; for points A, B, A the counts are 3 and 2, so the result
        // is true.
        return points.Count != points.Select(p => p).Distinct().Count();
    }

    /// <summary>
    /// Always reports at Error level; the display is built once at construction from a one-element
    /// array, and with no factory Display does nothing.
    /// </summary>
    internal class PlatformVerificationOutput : ObservableObject, IVerificationOutput
    {
        private readonly IEntityDisplay? display;
        public PlatformVerificationOutput(IEntityDisplayFactory<IEnumerable<Platform>>? displayFactory
           , Platform platform
           , string message
           , string? suggestion = null)
        {
            Message = message;
            Suggestion = suggestion;
            display = displayFactory?.Create(new Platform[] { platform });
        }
        public string Message { get; }
        public string? Suggestion { get; }
        public VerificationOutput.Level Type => VerificationOutput.Level.Error;
        public void Display()
        {
            display?.Display();
        }
    }

    /// <summary>
    /// Adds no members; it differs from its base only in type.
    /// </summary>
    internal class PlatformDuplicationOutput : PlatformVerificationOutput
    {
        public PlatformDuplicationOutput(IEntityDisplayFactory<IEnumerable<Platform>>? displayFactory
            , Platform platform
            , string message
            , string? suggestion = null) : base(displayFactory, platform, message, suggestion)
        {
        }
    }
}
