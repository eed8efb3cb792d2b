/*
 * Steps a value by an integer Size while the next value stays strictly below Max.
 */
namespace DALSARIO.NodeBranchCompute.Iteration
{
    public struct IntIterationRange :
        IIterationRange<double>
    {
        public int Max;
        public int Min;
        public int Size;

        public IntIterationRange(int max, int min, int size)
        {
            Max = max;
            Min = min;
            Size = size;
        }

        public bool CanContinue(double currValue)
        {
            // Unlike the double range, Max itself is never reached: with Max 10 and Size 2,
            // stepping stops at 8.
            return currValue + Size < Max;
        }

        public double NextValue(double currValue)
        {
            return currValue + Size;
        }
    }
}
