namespace DALSARIO.GraphAlgorithm
{
    /// <summary>
    /// A pair of current and previous indices.
    /// </summary>
    internal struct aux
    {
        public int curr;
        public int prev;
    }
}
