/*
 * Splits each 3D line into parameter ranges that lie in cut or in fill. GetRanges takes
 * breakpoints along each line from the reflection point provider and tests the midpoint of every
 * segment between them against the terrain. Neighbouring segments of the same kind are merged.
 * CompositePlaneRange stores each result as a start and end parameter with a cut flag.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
    internal class CompositePlaneRange
    {
        public double tStart { get; set; }
        public double tEnd { get; set; }
        public bool IsCut { get; set; }

        public CompositePlaneRange(double start, double end, bool cut)
        {
            tStart = start;
            tEnd = end;
            IsCut = cut;
        }
    }
    internal class CutFillRangeCalculator : ICompositePlaneRangeCalculator
    {
        private readonly IReflectionPointProvider _collisionDomain;
        private readonly IZValueFinder _terrainZValueFinder;

        public CutFillRangeCalculator(IReflectionPointProvider collisionDomain, IZValueFinder terrainZValueFinder)
        {
            _collisionDomain = collisionDomain;
            _terrainZValueFinder = terrainZValueFinder;
        }

        public Dictionary<LineD, List<CompositePlaneRange>> GetRanges(List<Line3D> lines)
        {
            IDictionary<Line3D, IEnumerable<double>> lineReflectionPoints = _collisionDomain.GetReflectionPoints(lines);
            Dictionary<LineD, List<CompositePlaneRange>> ranges = new Dictionary<LineD, List<CompositePlaneRange>>();
            foreach (var item in lineReflectionPoints)
            {
                var line = (LineD)item.Key;
                var rp = item.Value;
                var zRange = new KeyValuePair<double, double>(item.Key.StartPoint.Z, item.Key.EndPoint.Z);
                var planeRanges = new List<CompositePlaneRange>();
                var zFinder = _terrainZValueFinder;
                double start = 0;
                // The segments run from 0 through each reflection parameter to 1. They only tile
                // the line when those parameters are ascending and lie within 0 and 1.
                foreach (double end in rp.Concat(new List<double>() { 1 }))
                {
                    // One sample per segment decides its type. For points {0.3, 0.7}, the
                    // midpoints are 0.15, 0.5 and 0.85.
                    var middle = (end + start) / 2;
                    if (zFinder != null)
                    {
                        // The segment is cut when the edge Z at the midpoint, taken from the
                        // line's end Zs, is below the terrain.
                        var cut = Utils.GetEdgeZValue(zRange, middle) - zFinder.FindZ(line.Interpolate(middle)) < 0;
                        // Extends the previous range instead of adding a new one. With cut, cut,
                        // fill this gives [0,0.7] cut and [0.7,1] fill.
                        if (planeRanges.Any() && planeRanges.Last().IsCut == cut)
                        {
                            CompositePlaneRange currentRange = planeRanges.Last();
                            planeRanges.Remove(planeRanges.Last());
                            planeRanges.Add(new CompositePlaneRange(currentRange.tStart, end, cut));
                        }
                        else
                        {
                            planeRanges.Add(new CompositePlaneRange(start, end, cut));
                        }
                    }
                    else
                        planeRanges.Add(new CompositePlaneRange(start, end, true));
                    start = end;
                }
                // Keys are the 2D projections, so Add throws if two lines project to an equal
                // LineD.
                ranges.Add(line, planeRanges);
            }
            return ranges;
        }
    }
}
