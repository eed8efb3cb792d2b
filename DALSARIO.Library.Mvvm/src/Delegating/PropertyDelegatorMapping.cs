/*
 * Pair of property names, In and Out, for a delegation mapping.
 */
namespace DALSARIO.Library.Mvvm.Delegating
{
    public interface PropertyDelegatorMapping
    {
        string In { get; }
        string Out { get; }
    }
}
