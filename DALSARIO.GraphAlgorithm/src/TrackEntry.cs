/*
 * Plain value struct holding two ints, curr and prev.
 */
namespace DALSARIO.GraphAlgorithm
{
    internal struct TrackEntry
    {
        public int curr;
        public int prev;
    }
}
