namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// Direction of road offset
    /// </summary>
    public enum RoadOffsetDirection
    {
        /// <summary>
        /// Left to the centreline of road
        /// </summary>
        Left,
        /// <summary>
        /// Right to the centreline of road
        /// </summary>
        Right
    }
}
