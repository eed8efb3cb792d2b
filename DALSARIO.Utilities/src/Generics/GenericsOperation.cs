/*
 * Exchanges the values of two variables of any type through their references.
 */
namespace DALSARIO.Utilities.Generics
{
    public static class GenericsOperation
    {
        public static void Swap<T>(ref T lhs, ref T rhs)
        {
            T temp = lhs;
            lhs = rhs;
            rhs = temp;
        }
    }
}
