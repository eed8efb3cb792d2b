/*
 * Reports an error for each boundary and platform pair whose snap-rounded outlines cross, judged
 * by platform vertices lying both strictly inside and strictly outside the boundary. The public
 * class wraps a private asynchronous calculation, listens to its property changes and rebuilds its
 * outputs from the calculation's value each time. The calculation reruns when the snap-rounding
 * data becomes available or when relevance changes, and yields no warnings unless the comparison
 * surface is the platform surface. Boundaries and platforms are paired by position with the
 * snap-rounded lists, so each pair of lists must share one order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.EW3D.Engine.Entities;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Utilities.Extension;
using Platform3D = DALSARIO.EW3D.EWData.Platform;

namespace DALSARIO.EW3D.Engine.Verifiers;

public class PlatformBoundaryIntersectionVerification : VerificationBase
{
    public PlatformBoundaryIntersectionVerification(
        AnalysisSurfaceProvider surfaces,
        IObservableList<Platform> platforms,
        SnapRoundDataCalc snapPlatform,
        IObservableList<Boundary> boundaries,
        IEntityDisplayFactory<Platform> displayFac,
        BackgroundTasksManager tskManager)
    {
        Calculation = new Calc(surfaces, platforms, snapPlatform, boundaries, displayFac, tskManager);
        // Every property change of the calculation, including a new value, funnels into
        // OnCalcChanged.
        Calculation.PropertyChanged += OnCalcChanged;
    }
    private Calc Calculation { get; }
    private void OnCalcChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Outputs are cleared first so each new value replaces the old warnings; while no value is
        // available the list stays empty.
        ClearOutputs();

        if (Calculation.TryGetValue(out IEnumerable<IVerificationOutput?>? result) && result is not null)
            foreach (IVerificationOutput? output in result)
                AddOutput(output, true);

        // IsComputing is derived from the calculation's availability, so it is raised here for
        // listeners to re-read it.
        RaisePropertyChanged(nameof(IsComputing));
    }
    public override bool IsComputing => !Calculation.IsValueAvailable;


    private class Calc : AsyncCalculation<IEnumerable<IVerificationOutput?>>
    {
        private readonly IEntityDisplayFactory<Platform> _displayFac;

        public Calc(
            AnalysisSurfaceProvider surfaces,
            IObservableList<Platform> platforms,
            SnapRoundDataCalc snapPlatform,
            IObservableList<Boundary> boundaries,
            IEntityDisplayFactory<Platform> displayFac,
            BackgroundTasksManager tskManager) : base("Platform containing in boundary verification...", tskManager)
        {
            _displayFac = displayFac;
            SnapPlatform = snapPlatform;
            RaisePropertyChanged(nameof(SnapPlatform));
            Platforms = platforms;
            RaisePropertyChanged(nameof(Platforms));
            Boundaries = boundaries;
            RaisePropertyChanged(nameof(Boundaries));
            Surfaces = surfaces;
            RaisePropertyChanged(nameof(Surfaces));
        }

        private SnapRoundDataCalc SnapPlatform { get; }

        private IObservableList<Platform> Platforms { get; }

        private IObservableList<Boundary> Boundaries { get; }

        private AnalysisSurfaceProvider Surfaces { get; }

        [Delegator(nameof(Surfaces), nameof(Surfaces.ComparisonSurface))]
        private bool IsRelevant =>
            Surfaces?.ComparisonSurface == nameof(Platform);

        /// <summary>
        /// Always returns null; only its name matters, matched in OnMyPropertyChanged, with the
        /// attribute tying it to SnapPlatform.IsValueAvailable.
        /// </summary>
        [Delegator(nameof(SnapPlatform), nameof(SnapPlatform.IsValueAvailable))]
        private object? Monitor => null;

        protected override void OnMyPropertyChanged(object? sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            // Recomputes once snap data is ready, or when irrelevant, since Calculate then returns
            // an empty list without reading the snap data and so clears stale warnings.
            if (args.PropertyName is nameof(Monitor) or nameof(IsRelevant))
                if (SnapPlatform.IsValueAvailable || !IsRelevant)
                    UpdateValueAsync();
        }

        protected override IEnumerable<IVerificationOutput> Calculate(CalculationContext context)
        {
            List<IVerificationOutput> warnings = [];
            // Relevance is a plain string comparison against the platform type name.
            if (!IsRelevant)
                return warnings;

            // The positions of the platforms don't change between the NotSnapRounded analysis surface and the SnapRounded analysis surface.
            // So we can use the SnapRounded analysis surface to get the platform positions
            List<PolygonD> snapRoundedBoundary = SnapPlatform.SnapRoundedBoundary();
            List<Platform3D> snapPlatforms = SnapPlatform.SnapRoundedPlatform(); // in original order

            // Zip pairs by index and stops at the shorter sequence.
            foreach (var tup1 in Boundaries.Zip(snapRoundedBoundary))
            {
                var boundary = tup1.Item2.ReturnCounterClockWise();

                // Each platform may sanitize into several pieces; pieces that come out clockwise
                // are skipped.
                foreach (var tup2 in Platforms.Zip(snapPlatforms).ToList())
                    foreach (var platform in PolygonSanitizer.Sanitize(tup2.Item2.PolyBound().ReturnCounterClockWise()))
                        if (platform.Direction == PolyDirection.CounterClockwise && IsIntersect(boundary, platform))
                        {
                            warnings.Add(new VerificationOutput(
                                "Boundary [" + tup1.Item1.Mark + "] intersects with platform [" + tup2.Item1.Mark + "].",
                                VerificationOutput.Level.Error,
                                _displayFac.Create(tup2.Item1),
                                "Make sure that boundary and platform aren't intersected"));
                            // The break leaves only the loop over sanitized pieces, so each
                            // boundary and platform pair gets at most one error while later
                            // platforms are still checked.
                            break; // we only need to add the warning once
                        }
            }

            return warnings;
        }

        /// <summary>
        /// Only platform vertices are tested: vertices on the boundary edge are ignored, and the
        /// result is true only with at least one strictly inside and one strictly outside. A square
        /// with two corners inside and two outside returns true; one with all corners inside, or
        /// with some on the edge and the rest inside, returns false.
        /// </summary>
        private bool IsIntersect(PolygonD boundary, PolygonD platform)
        {
            List<PointD> inPoints = [];
            List<PointD> outPoints = [];
            foreach (var platPoint in platform)
            {
                var isBorder = false;
                var isIn = boundary.Contains(platPoint, out isBorder);
                if (isBorder) continue;
                if (isIn) inPoints.Add(platPoint);
                else outPoints.Add(platPoint);
            }
            return inPoints.Count != 0 && outPoints.Count != 0;
        }
    }
}
