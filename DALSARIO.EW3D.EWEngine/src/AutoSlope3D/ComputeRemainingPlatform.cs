/*
 * Works out, for each platform, the part of its outline not covered by sub-platforms that slope
 * inward with auto-slope on, and returns those leftovers as 3D polygons. Compute drives the flow:
 * FindRemains asks GetRemainPolyVer4 for 2D remnant polygons, then ComputePolygon3D lifts each one
 * onto the platform's plane. Every platform is checked against the whole SubPlatforms collection,
 * not a per-platform subset.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3D
{
    public class ComputeRemainingPlatform<T> where T : ISubPlatform
    {
        public IEnumerable<Platform> Platforms { get; private set; }
        public IEnumerable<T> SubPlatforms { get; private set; }

        public ComputeRemainingPlatform(params IPlatform[] platforms) : this(platforms.ToList())
        {
        }

        /// <summary>
        /// Splits one mixed list by runtime type, so an item that is neither a Platform nor a T is
        /// ignored.
        /// </summary>
        public ComputeRemainingPlatform(List<IPlatform> platforms)
        {
            Platforms = platforms.OfType<Platform>();
            SubPlatforms = platforms.OfType<T>();
        }

        public ComputeRemainingPlatform(List<Platform> platforms, List<T> subPlatforms)
        {
            Platforms = platforms;
            SubPlatforms = subPlatforms;
        }

        KeyValuePair<Platform, IEnumerable<Polygon3D>> FindRemains(Platform platform, IEnumerable<T> subPlatforms)
        {
            var remainLoops3D = GetRemainPolyVer4(platform, subPlatforms)
            .Select(p => ComputePolygon3D(platform, p));
            return new KeyValuePair<Platform, IEnumerable<Polygon3D>>(platform, remainLoops3D.Select(l => new Polygon3D(l)));
        }

        static IEnumerable<PolygonD> GetRemainPolyVer4(Platform platform,IEnumerable<T> subPlatforms)
        {
            // Only sub-platforms with an inward slope direction and auto-slope enabled are
            // subtracted. Each outline is split at self-crossings under a temporary epsilon of
            // 1e-20, then sanitized and turned counter-clockwise, so the difference operation gets
            // inputs that all share one orientation.
            var remainPolys = subPlatforms.Where(p=>p.CutFillOption.SlopeDirection == Direction.In && p.CutFillOption.AutoSlope == AutoSlope.Yes)
                .Select(p=>p.PolyBound())
                .SelectMany(p=>Epsilon.WithValue(1e-20, () => PolygonSanitizer.SplitOnSelfIntersections(p).ToList()))
                .SelectMany(p=>PolygonSanitizer.Sanitize(p))
                .Select(p=>p.ReturnCounterClockWise()).ToList();
            // If no sub-platform qualifies, the whole platform outline, made counter-clockwise, is
            // the remnant.
            if (!remainPolys.Any())
            {
                return new List<PolygonD>()
                   {
                       platform.PolyBound().ReturnCounterClockWise(),
                   };
            }
            else
            {
                // All qualifying outlines are subtracted in one batch. Only the Exterior ring of
                // each result is kept, and it is split at repeated points and sanitized again.
                return CGAPIInteropWrapper.BatchDifference(platform.PolyBound().ReturnCounterClockWise(),
                    remainPolys).SelectMany(p=>PolygonSanitizer.Sanitize(PolygonSanitizer.SplitOnDuplicatePoints(p.Exterior)));
            }
        }

        static List<Point3D> ComputePolygon3D(Platform platform, PolygonD remainPoly2)
        {
            List<Point3D> remainPoly3 = new List<Point3D>();
            Plane3D pl = platform.GetPlan();
            for (int i = 0; i < remainPoly2.PointList.Count; i++)
            {
                // X and Y are kept from the 2D point, and Z is read from the platform's plane at
                // that point.
                Point3D ptz = new Point3D(remainPoly2.PointList[i].X, remainPoly2.PointList[i].Y, pl.GetZ(remainPoly2.PointList[i]));
                remainPoly3.Add(ptz);
            }
            return remainPoly3;
        }

        public Dictionary<Platform, IEnumerable<Polygon3D>> Compute()
        {
            // ToList forces each lazy remnant sequence to be evaluated once when Compute runs.
            // ToDictionary throws if the same platform appears twice in Platforms.
            return Platforms.Select(platform => FindRemains(platform, SubPlatforms))
                .ToDictionary(keyValue => keyValue.Key, keyValue => keyValue.Value.ToList().AsEnumerable());
        }
    }
}
