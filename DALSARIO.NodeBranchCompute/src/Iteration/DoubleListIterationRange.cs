/*
 * Walks through a fixed list of doubles, each step moving to the next entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.NodeBranchCompute.Iteration
{
    public class DoubleListIterationRange :
        IIterationRange<double>
    {
        public List<double> DoubleList { get; private set; }

        public DoubleListIterationRange(params double[] doubleList) :
            this(doubleList.ToList())
        {
        }

        public DoubleListIterationRange(List<double> doubleList)
        {
            DoubleList = doubleList;
        }

        public bool CanContinue(double currValue)
        {
            // Uses an exact equality lookup, so a value not in the list stops the walk; with
            // duplicates, the first occurrence decides the position.
            int currIndex = DoubleList.IndexOf(currValue);

            if (currIndex == -1)
            {
                return false;
            }

            if (currIndex >= DoubleList.Count - 1)
            {
                return false;
            }

            return true;
        }

        public double NextValue(double currValue)
        {
            int currIndex = DoubleList.IndexOf(currValue);

            // Meant to follow a true CanContinue; at the last entry the index runs past the list
            // and throws.
            return DoubleList[currIndex + 1];
        }
    }
}
