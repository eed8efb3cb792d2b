/*
 * Steps a double value by Size while the next value stays within Max.
 */
namespace DALSARIO.NodeBranchCompute.Iteration
{
    public struct DoubleIterationRange :
        IIterationRange<double>
    {
        public double Max;
        public double Min;
        public double Size;

        public DoubleIterationRange(double max, double min, double size)
        {
            Max = max;
            Min = min;
            Size = size;
        }

        public bool CanContinue(double currValue)
        {
            // Inclusive: with Max 10 and Size 2.5, the value 7.5 may step to 10, but 10 stops.
            return currValue + Size <= Max;
        }

        public double NextValue(double currValue)
        {
            return currValue + Size;
        }
    }
}
