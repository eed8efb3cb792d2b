using System;
using System.Collections.Generic;
using DALSARIO.Geometry.Extension;
namespace DALSARIO.Geometry
{
    /// <summary>
    /// PointD IEquality Comparer Class With Truncation: Truncate PointD at desired Decimal Place and Comapre.
    /// </summary>
    public class PointDEqualityTruncateComparer : IEqualityComparer<PointD>
    {
        /// <summary>
        /// Changing this after the comparer has been used by a dictionary or set breaks the hashing
        /// of existing entries.
        /// </summary>
        public int RoundNumber { get; set; }
        public PointDEqualityTruncateComparer(int roundNumber)
        {
            RoundNumber = roundNumber;
        }

        #region IEqualityComparer<PointD> Members

        public bool Equals(PointD x, PointD y)
        {
            PointD xT = x.Truncate(RoundNumber);
            PointD yT = y.Truncate(RoundNumber);

            // Exact comparison after truncation. Values just either side of a cut-off, such as
            // 1.2999 and 1.3000 at one decimal place, are treated as different.
            return (xT.X == yT.X && xT.Y == yT.Y);
        }

        public int GetHashCode(PointD obj)
        {
            return obj.Truncate(RoundNumber).GetHashCode();
        }
        #endregion
    }
    /// <summary>
    /// PointD IEquality Comparer Class With Rounding: Round PointD at desired Decimal Place and Comapre.
    /// </summary>
    public class PointDEqualityComparer : IEqualityComparer<PointD>
    {
        public int RoundNumber { get; set; }
        public PointDEqualityComparer(int roundNumber)
        {
            RoundNumber = roundNumber;
        }

        #region IEqualityComparer<PointD> Members

        public bool Equals(PointD x, PointD y)
        {
            PointD xT = x.Round(RoundNumber);
            PointD yT = y.Round(RoundNumber);

            // Rounding has the same boundary effect at the rounding midpoints.
            return (xT.X == yT.X && xT.Y == yT.Y);
        }

        public int GetHashCode(PointD obj)
        {
            return obj.Round(RoundNumber).GetHashCode();
        }
        #endregion
    }
}
