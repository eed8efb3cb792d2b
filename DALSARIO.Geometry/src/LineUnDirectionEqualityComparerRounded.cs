/*
 * Two equality comparers for LineD that ignore direction, so a line and its reverse count as
 * equal. One compares endpoints after Point.Round with a fixed count; the other compares them as
 * they are. Each hash XORs the two endpoint hashes, so swapping the ends gives the same value, as
 * hash-based collections need.
 */
using System.Collections.Generic;
namespace DALSARIO.Geometry
{
    public class LineUnDirectionEqualityComparerRounded : IEqualityComparer<LineD>
    {
       /// <summary>
       /// Public and mutable; changing it while the comparer is in use by a hash set leaves stored
       /// hashes stale.
       /// </summary>
       public int Round;
        public static LineUnDirectionEqualityComparerRounded Create(int roundNumber)
        {
            return new LineUnDirectionEqualityComparerRounded(roundNumber);
        }
        public LineUnDirectionEqualityComparerRounded(int rNumber)
        {
            Round = rNumber;
        }
        public bool Equals(LineD x, LineD y)
        {
            if (x.StartPoint.Round(Round) == y.StartPoint.Round(Round) && x.EndPoint.Round(Round) == y.EndPoint.Round(Round))
                return true;
            else if (x.StartPoint.Round(Round) == y.EndPoint.Round(Round) && x.EndPoint.Round(Round) == y.StartPoint.Round(Round))
                return true;
            else
                return false;
        }

        public int GetHashCode(LineD obj)
        {
            // Rounds the endpoints exactly as Equals does, so lines it treats as equal hash alike.
            return obj.StartPoint.Round(Round).GetHashCode() ^ obj.EndPoint.Round(Round).GetHashCode();
        }
    }

    public class LineUnDirectionEqualityComparer : IEqualityComparer<LineD>
    {
        public static LineUnDirectionEqualityComparer Create()
        {
            return new LineUnDirectionEqualityComparer();
        }
        public bool Equals(LineD x, LineD y)
        {
            if (x.StartPoint == y.StartPoint && x.EndPoint == y.EndPoint)
                return true;
            else if (x.StartPoint == y.EndPoint && x.EndPoint == y.StartPoint)
                return true;
            else
                return false;
        }

        public int GetHashCode(LineD obj)
        {
            return obj.StartPoint.GetHashCode() ^ obj.EndPoint.GetHashCode();
        }
    }
}
