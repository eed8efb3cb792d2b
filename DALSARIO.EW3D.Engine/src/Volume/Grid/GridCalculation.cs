/*
 * Computes grid cut/fill data by sampling the base and comparison surfaces once at every distinct
 * corner of the grid's area-element bounds. It then gathers, per area element, the sampled corners
 * in its polygon's vertex order. Corner sampling runs in parallel, and a shared Monitor counts one
 * step per corner and one per area element to show percentage progress in the context description.
 */
using DALSARIO.EW3D.Data.Result.Volume;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.MiTS.Common.Data.Async;
using System;
using System.Linq;

namespace DALSARIO.EW3D.Engine.Volume.Grid
{
    public class GridCalculation : IProgressMonitored
    {
        private readonly GridSystem _grid;
        private readonly EarthworksZValueFinder _base;
        private readonly EWEngine.AdvancedGeometry.IZValueFinder _comparison;

        public GridResult Result { get; private set; }

        public GridCalculation(GridSystem grid, EarthworksZValueFinder baseSurface, EWEngine.AdvancedGeometry.IZValueFinder comparisonSurface)
        {
            _grid = grid;
            _base = baseSurface;
            _comparison = comparisonSurface;
        }

        public void Execute(CalculationContext context)
        {
            // The same comparer removes duplicate corners and keys the sample dictionary, so each
            // polygon vertex finds the one sample taken for it.
            var comparer = new Geometry.PointDEqualityComparer(0);
            var polies = _grid.AreaElements.ToDictionary(ae => ae, ae => _grid.GetBounds(ae));

            var points = polies.Values.SelectMany<Geometry.PolygonD, Geometry.PointD>(p => p).Distinct(comparer).ToList();
            var monitor = new Monitor(context, points.Count() + _grid.AreaElements.Count);

            // AsParallel makes GenPointOglpl1, and so NotifyProgress, run on several threads at
            // once.
            var pts = points.AsParallel().Select(p => Tuple.Create(p, GenPointOglpl1(p, monitor))).ToDictionary(kv => kv.Item1, kv => kv.Item2, comparer);

            // Select is deferred, so this lambda and its progress steps run only when GridResult
            // or a later reader enumerates areas.
            var areas = _grid.AreaElements.Select(ae =>
            {
                var ret = new AreaOglpl { AreaMark = ae.Mark };
                foreach (var net in polies[ae].Select(p => pts[p]))
                {
                    ret.Add(net);
                }
                monitor.NotifyProgress();
                return ret;
            });

            Result = new GridResult(areas);
        }

        private PointOglplEx GenPointOglpl1(Geometry.PointD pt, Monitor monitor)
        {
            var soilInfo = _base.FindSoilInformation(pt);
            var z = _comparison.FindZ(pt);
            // Where the comparison surface gives NaN, as PlatformSlopeZValueFinder does outside
            // every platform, the comparison height is set to the stripped ground level.
            if (double.IsNaN(z)) z = soilInfo.StrippedGL;

            monitor.NotifyProgress();
            return new PointOglplEx(pt, soilInfo.StrippedGL, soilInfo.TopSoil, soilInfo.Depths, z);
        }

        class Monitor
        {
            readonly CalculationContext _context;
            readonly int _totalCount;
            int _current;
            int _currentPrecentage;

            public Monitor(CalculationContext context, int totalCount)
            {
                _context = context;
                _totalCount = totalCount;
                context.Description = $"Calculating grid cut/fill volume... [{_currentPrecentage}%]";
            }

            /// <summary>
            /// Locked because corners report from parallel threads. Progress is an integer
            /// percentage, e.g. 3 of 200 steps gives 300/200 = 1, and the description is rewritten
            /// only when that whole percentage rises.
            /// </summary>
            public void NotifyProgress()
            {
                lock (this)
                {
                    _current++;
                    var perc = (_current * 100) / _totalCount;
                    if (perc > _currentPrecentage)
                    {
                        _currentPrecentage = perc;
                        _context.Description = $"Calculating grid cut/fill volume... [{_currentPrecentage}%]";
                    }
                }
            }
        }
    }
}
