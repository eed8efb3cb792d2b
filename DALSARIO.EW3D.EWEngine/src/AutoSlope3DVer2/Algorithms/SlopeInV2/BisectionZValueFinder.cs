/*
 * Gives the Z value halfway between two surfaces at a point by asking both IGetZer sources for
 * their Z there. The list overloads apply the single-point version to each point in order.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeInV2
{
    /// <summary>
    /// 二分法尋找規範面的Z值，這個的前提是：傳入的first與second是需要可以取得中間值
    /// </summary>
    public class BisectionZValueFinder : IZValueFinder
    {
        /// <summary>
        /// These are the two surfaces whose Z values are averaged. Swapping them gives the same
        /// midpoint.
        /// </summary>
        private readonly IGetZer first;
        private readonly IGetZer second;

        public BisectionZValueFinder(IGetZer first, IGetZer second)
        {
            this.first = first;
            this.second = second;
        }

        public List<double> FindZ(params PointD[] pointDs)
        {
            return FindZ(pointDs.ToList());
        }

        public List<double> FindZ(List<PointD> pointList)
        {
            return pointList.Select(FindZ).ToList();
        }

        #region IZValueFinder Members

        public double FindZ(PointD pt, out int triangleIndex)
        {
            // No triangle is involved, so the reported index is always -1.
            triangleIndex = -1;

            var z1 = first.GetZ(pt);
            var z2 = second.GetZ(pt);

            // This is the midpoint written as z1 + (z2 - z1) / 2. For example, z1 = 10 and z2 = 14
            // give 10 + 4 / 2 = 12.
            return z1 + (z2 - z1) / 2;
        }

        public double FindZ(PointD pt)
        {
            return FindZ(pt, out _);
        }

        #endregion
    }
}
