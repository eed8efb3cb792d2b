/*
 * Advances a value with NextValue for as long as CanContinue allows.
 */
namespace DALSARIO.NodeBranchCompute.Iteration
{
    public interface IIterationRange<T>
    {
        bool CanContinue(T currValue);
        T NextValue(T currValue);
    }
}
