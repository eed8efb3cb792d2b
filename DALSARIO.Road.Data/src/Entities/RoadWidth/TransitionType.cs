namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    /// <summary>
    /// The ways in which a road width can change between two points.
    /// </summary>
    public enum TransitionType
    {
        /// <summary>
        /// The width stays constant.
        /// </summary>
        Constant = 0,

        /// <summary>
        /// The width changes linearly.
        /// </summary>
        Linear = 1,

        /// <summary>
        /// The width changes along a reverse cubic curve.
        /// </summary>
        CubicReverse = 2
    }
}
