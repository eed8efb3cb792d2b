/*
 * Reports each pair of overlapping polygons in an observable collection and computes the overlaps
 * as a background calculation. OverlapCalculation takes snap-rounded polygons from a supplied
 * function and drops those with fewer than three points or that self-intersect. It then maps each
 * overlapping pair back to entities by original index. When a CalcMonitor change arrives, tied to
 * Calc.IsValueAvailable, outputs are rebuilt under a lock, and IsComputing stays true until a
 * value is available. Each OverlapVerificationOutput names both entities by mark and can show them
 * together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.Utilities.Extension;
using static DALSARIO.CGAPINet.CGAPIInteropWrapper;

namespace DALSARIO.MiTS.Common.Data.Verification
{
    // This verification is expensive to compute.
    public class PolygonOverlapVerification<T> : VerificationBase where T : IPolygonShape, INotifyPropertyChanged, IMarkedEntity
    {
        private OverlapCalculation Calc { get; }

        [Delegator(nameof(Calc), nameof(Calc.IsValueAvailable))]
        private object CalcMonitor => null;

        protected PolygonOverlapVerification(IObservableList<T> collection, Func<IEnumerable<PolygonD>> snapRounded, string name,
            bool doInitialize, VerificationOutput.Level level, BackgroundTasksManager tskManager, IEntityDisplayFactory<IEnumerable<T>> display = null)
        {
            // IsRelevant is passed as a lambda, so a derived override is evaluated each time
            // Calculate runs rather than during this constructor.
            Calc = new OverlapCalculation(collection, snapRounded, name, display, () => IsRelevant, level, tskManager);
            RaisePropertyChanged(nameof(Calc));
            // With doInitialize false no calculation starts here; a derived class starts one by
            // calling Update.
            if (doInitialize) Update();
        }

        /// <summary>
        /// Returning false makes Calculate yield an empty result, which clears all outputs once it
        /// arrives.
        /// </summary>
        protected virtual bool IsRelevant { get { return true; } }

        protected void Update()
        {
            Calc.UpdateValueAsync();
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(CalcMonitor))
            {
                // The lock keeps notifications handled on different threads from interleaving the
                // clear and the refill.
                lock (this)
                {
                    ClearOutputs();
                    if (Calc.IsValueAvailable)
                    {
                        using (BatchUpdate())
                        {
                            // A null value is treated as no overlaps.
                            foreach (var o in Calc.GetValue(null) ?? Enumerable.Empty<OverlapVerificationOutput>())
                            {
                                AddOutput(o, true);
                            }
                        }
                    }
                }

                // Raised after the outputs are rebuilt, because IsComputing is derived from the
                // same availability flag.
                RaisePropertyChanged(nameof(IsComputing));
            }
        }

        public override bool IsComputing
        {
            get { return !Calc.IsValueAvailable; }
        }

        internal class OverlapCalculation : AsyncCalculation<IEnumerable<OverlapVerificationOutput>>
        {
            private readonly IObservableList<T> entities;
            private readonly string name;
            private readonly IEntityDisplayFactory<IEnumerable<T>> display;
            private readonly Func<IEnumerable<PolygonD>> snapRounded;
            private readonly Func<bool> _isRelevant;
            private readonly VerificationOutput.Level _level;


            public OverlapCalculation(IObservableList<T> collection, Func<IEnumerable<PolygonD>> snapRounded, string name,
                IEntityDisplayFactory<IEnumerable<T>> display, Func<bool> isRelevant, VerificationOutput.Level level, BackgroundTasksManager tskManager)
                : base($"Checking overlap for the {name} collection", tskManager)
            {
                entities = collection;
                this.name = name;
                this.display = display;
                this.snapRounded = snapRounded;
                _isRelevant = isRelevant;
                _level = level;
            }

            /// <summary>
            /// Runs through the base calculation on the background task manager, not on the caller
            /// of Update.
            /// </summary>
            protected override IEnumerable<OverlapVerificationOutput> Calculate(CalculationContext context)
            {
                if (!_isRelevant())
                {
                    return Enumerable.Empty<OverlapVerificationOutput>();
                }

                // Index i of the snapped list must match entity i, because the kept index is later
                // used to look up entities.
                var snapped = snapRounded().ToList();

                // Each polygon keeps its original index. Example: p0 has two points, so only
                // (p1,1) and (p2,2) remain; an overlap pair (0,1) then maps to entities[1] and
                // entities[2].
                var boundaryPolygons = snapped
                    .Select((p, i) => Tuple.Create(p, i))
                    .Where(p => p.Item1.PointList.Count > 2)
                    .Where(p => !Epsilon.WithValue(1E-20, p.Item1.IsSelfIntersect))
                    .ToList();

                // Pairs indexing past the filtered list are dropped. ToList forces the work to run
                // inside Calculate instead of lazily later.
                return OverlappedPolygons(boundaryPolygons.Select(b => b.Item1).ToList())
                    .Where(p => p.Key < boundaryPolygons.Count && p.Value < boundaryPolygons.Count)
                    .Select(offending => new OverlapVerificationOutput(entities[boundaryPolygons[offending.Key].Item2],
                        entities[boundaryPolygons[offending.Value].Item2], name, display, _level)).ToList();
            }
        }


        public class OverlapVerificationOutput : ObservableObject, IVerificationOutput
        {
            private readonly string _name;
            private readonly IEntityDisplay display;

            public OverlapVerificationOutput(T item1, T item2, string name, IEntityDisplayFactory<IEnumerable<T>> displayFactory,
                VerificationOutput.Level level)
            {
                _name = name;
                // Without a factory no display is created, and Display does nothing.
                display = displayFactory?.Create(new[] {item1, item2});
                Type = level;
                Item1 = item1;
                Item2 = item2;
            }

            public T Item1 { get; }
            public T Item2 { get; }
            public VerificationOutput.Level Type { get; }

            [Delegator(nameof(Item1), nameof(Item1.Mark))]
            [Delegator(nameof(Item2), nameof(Item2.Mark))]
            public string Message
            {
                get
                {
                    // The name is recased, so "ZONE" with marks A and B reads: Zone "A" overlaps
                    // with zone "B".
                    return
                        $"{_name.Substring(0, 1).ToUpper() + _name.Substring(1).ToLower()} \"{Item1.Mark}\" overlaps" +
                        $" with {_name.ToLower()} \"{Item2.Mark}\"";
                }
            }

            /// <summary>
            /// Listed as depending on Message, because both read the same two marks.
            /// </summary>
            [Delegator(nameof(Message))]
            public string Suggestion
            {
                get
                {
                    return $"Make sure that {_name.Substring(0, 1).ToUpper() + _name.Substring(1).ToLower()} \"{Item1.Mark}\" does " +
                           $"not overlap with {_name.ToLower()} \"{Item2.Mark}\"";
                }
            }

            public void Display()
            {
                display?.Display(null);
            }
        }
    }
}
