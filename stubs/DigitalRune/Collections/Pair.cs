// Stand-in for DigitalRune.Collections.Pair<T>: two items handed to a pair filter.
namespace DigitalRune.Collections
{
    public struct Pair<T>
    {
        public Pair(T first, T second)
        {
            First = first;
            Second = second;
        }

        public T First { get; }

        public T Second { get; }
    }
}
