/*
 * Supplies a cut/fill value for any plan point by reading heights from surface elements through
 * ElementCoordZValueFinder. One provider subtracts two surfaces sampled at the same point; the
 * other samples a single difference mesh built from platform results. Both return NaN where a
 * surface has no height, which drawing skips, and otherwise divide the result by 1000.
 */
using DALSARIO.EW3D.EWEngine;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWReport
{
    public class CutFillDifferenceGridDataProvider : IGridDataProvider<PointD, double>
    {
        private readonly ElementCoordZValueFinder baseSurfaceElevationFinder;
        private readonly ElementCoordZValueFinder comparisonSurfaceElevationFinder;

        public CutFillDifferenceGridDataProvider(CGAPINet.ElementCoordinate3D baseSurface,
            CGAPINet.ElementCoordinate3D comparisonSurface)
        {
            this.baseSurfaceElevationFinder = new ElementCoordZValueFinder(baseSurface);
            this.comparisonSurfaceElevationFinder = new ElementCoordZValueFinder(comparisonSurface);
        }

        public double GetValue(PointD point)
        {
            var comparisonLevel = this.comparisonSurfaceElevationFinder.FindZ(point);
            var baseLevel = this.baseSurfaceElevationFinder.FindZ(point);

            // The comparison surface is checked first, so NaN from either surface yields NaN;
            // otherwise, e.g. base 5200 and comparison 3700 give (5200 - 3700) / 1000 = 1.5.
            if (double.IsNaN(comparisonLevel))
            {
                return comparisonLevel;
            }

            if (double.IsNaN(baseLevel))
            {
                return baseLevel;
            }
            return (baseLevel - comparisonLevel) / 1000;
        }
    }

    public class
        PlatformCutFillGridDataProvider<T> : IGridDataProvider<PointD,
        double> where T : EWData.IPlatform
    {
        private readonly ElementCoordZValueFinder _zFinder;

        public PlatformCutFillGridDataProvider(
            System.Collections.Generic.Dictionary<T, EWData.CondensedMeshWithPlatForm> platformResult) 
        {
            // The difference mesh is built once here, so each GetValue call is one lookup against
            // it.
            var diffMesh = EWEngine.Calc.CutFillDataTransform.CutFillDifferenceMesh(platformResult);
            _zFinder = new ElementCoordZValueFinder(diffMesh);
        }

        public double GetValue(PointD point)
        {
            var distance = _zFinder.FindZ(point);
            if (double.IsNaN(distance))
            {
                return distance;
            }
            return distance / 1000;
        }
    }
}
