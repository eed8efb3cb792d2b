/*
 * Advances several iteration ranges together like an odometer, with the last position changing
 * fastest. Iterate finds the rightmost range that can still step and steps it. It then resets
 * every position to its right to the initial value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DALSARIO.NodeBranchCompute.Iteration
{
    public class Iterator<T>
    {
        public List<IIterationRange<T>> IteratorMachine { get; private set; }
        public List<T> InitValues { get; private set; }

        public Iterator(List<IIterationRange<T>> iteratorMachine, List<T> initValues)
        {
            InitValues = initValues;
            IteratorMachine = iteratorMachine;
        }

        // from right to left
        public List<T> Iterate(List<T> currValues)
        {
            if (IteratorMachine.Count != currValues.Count)
            {
                throw new TargetParameterCountException(
                    "The argument mismatch between iterators and currValues");
            }

            // Works on a copy, so the caller's list is left unchanged and the checks below keep
            // reading the old values.
            List<T> newValues = currValues.Select(cur => cur).ToList();

            // With init [0,0] and two ranges stepping from 0 to 2, [0,2] becomes [1,0]. If no
            // range can step, an unchanged copy is returned.
            for (var iter = IteratorMachine.Count - 1; iter >= 0; iter--)
            {
                // break if there is one within current max iterator chain
                if (IteratorMachine[iter].CanContinue(currValues[iter]))
                {
                    newValues[iter] = IteratorMachine[iter].NextValue(currValues[iter]);

                    // renew the lower order values
                    for (var i2 = iter + 1; i2 < IteratorMachine.Count; i2++)
                    {
                        // InitValues must hold a value for every position for this reset to work.
                        newValues[i2] = InitValues[i2];
                    }

                    break;
                }
            }

            return newValues;
        }

        public bool CanContinue(List<T> currValues)
        {
            if (IteratorMachine.Count != currValues.Count)
            {
                throw new TargetParameterCountException(
                    "The argument mismatch between iterators and currValues");
            }

            // True when at least one position can still step, which is exactly when Iterate would
            // change something.
            return IteratorMachine.Where((t, i) => t.CanContinue(currValues[i])).Any();
        }
    }
}
