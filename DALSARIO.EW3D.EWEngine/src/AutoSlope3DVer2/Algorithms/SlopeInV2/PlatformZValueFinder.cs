/*
 * Answers Z queries from one Platform by passing every point, singly or in lists, to
 * Platform.GetZ. No triangle index is ever reported, so it is always -1.
 */
using DALSARIO.EW3D.EWData;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeInV2
{
    using AdvancedGeometry;
    using Geometry;
    using System.Collections.Generic;
    using System.Linq;

    public class PlatformZValueFinder : IZValueFinder
    {
        /// <summary>
        /// Set only by the constructor and read-only from outside.
        /// </summary>
        public Platform Platform { get; private set; }

        public PlatformZValueFinder(Platform platform)
        {
            Platform = platform;
        }

        public List<double> FindZ(params PointD[] pointDs)
        {
            return FindZ(pointDs.ToList());
        }

        public List<double> FindZ(List<PointD> pointList)
        {
            return pointList.Select(pt => Platform.GetZ(pt)).ToList();
        }

        #region IZValueFinder Members

        public double FindZ(PointD pt, out int triangleIndex)
        {
            triangleIndex = -1;

            return Platform.GetZ(pt);
        }

        public double FindZ(PointD pt)
        {
            return FindZ(pt, out _);
        }

        #endregion
    }
}
