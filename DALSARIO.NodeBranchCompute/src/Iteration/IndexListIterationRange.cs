/*
 * Treats the current value as a position in IndexList and advances it by one.
 */
using System.Collections.Generic;

namespace DALSARIO.NodeBranchCompute.Iteration
{
    public class IndexListIterationRange : IIterationRange<double>
    {
        public List<int> IndexList { get; set; }

        public IndexListIterationRange(List<int> indexList)
        {
            IndexList = indexList;
        }

        public bool CanContinue(double currValue)
        {
            // The value is truncated first: with three entries, positions 0 and 1 may advance,
            // while 2 or any negative value stops.
            return (int) currValue < IndexList.Count - 1 && currValue >= 0;
        }

        public double NextValue(double currValue)
        {
            return currValue + 1;
        }
    }
}
