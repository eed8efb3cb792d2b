/*
 * Checks platforms for overlaps by reusing the generic polygon overlap verification, passing it
 * the platform collection, results, snap-rounded polygons, background task manager and display
 * factory. This subclass adds only the rule that the check applies when the comparison surface is
 * the platform surface, and reruns the base Update whenever that relevance changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using Platform = DALSARIO.EW3D.Data.Entities.Platform;

namespace DALSARIO.EW3D.Engine.Verifiers;

public class PlatformOverlapVerification : EWPolygonOverlapVerification<Platform>
{
    private AnalysisSurfaceProvider Surfaces { get; }
    public PlatformOverlapVerification(AnalysisSurfaceProvider surfaces
                                       , IObservableList<Platform> collection
                                       , IEW3DResults results
                                       , Func<IEnumerable<PolygonD>?> snapRounded
                                       , BackgroundTasksManager tksManager
                                       , IEntityDisplayFactory<IEnumerable<Platform>>? display = null)
        : base(collection, results, snapRounded, nameof(Platform), false, tksManager, display)
    {
        Surfaces = surfaces;
        // Raised after assignment because IsRelevant reads Surfaces and is tied to its
        // ComparisonSurface through the attribute.
        RaisePropertyChanged(nameof(Surfaces));
    }

    [Delegator(nameof(Surfaces), nameof(Surfaces.ComparisonSurface))]
    protected override bool IsRelevant =>
        Surfaces?.ComparisonSurface == nameof(Platform);

    protected override void OnMyPropertyChanged(object? sender, PropertyChangedEventArgs args)
    {
        base.OnMyPropertyChanged(sender, args);

        // Only relevance changes trigger an extra Update here; all other handling is left to the
        // base class.
        if (args.PropertyName == nameof(IsRelevant))
        {
            Update();
        }
    }
}
