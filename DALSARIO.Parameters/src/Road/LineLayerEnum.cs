namespace DALSARIO.Parameters.Road
{
    /// <summary>
    /// Starts at 1 and later members are numbered implicitly, so inserting a member shifts every
    /// value after it.
    /// </summary>
    public enum  LineLayerEnum
    {
        /// <summary>
        /// Table
        /// </summary>
        Table = 1, 
        /// <summary>
        /// For Slope, Grid, Boundaries
        /// </summary>
        LineInput,
        /// <summary>
        /// For Chainage
        /// </summary>
        Dimension,
        /// <summary>
        /// For Horizontal Curve , Vertical Curve
        /// </summary>
        RoadCurve,
        /// <summary>
        /// This member has no summary; the "For Chainage" note sits on Dimension instead.
        /// </summary>
        Chainage,
        /// <summary>
        /// For Ground level , Proposed Level
        /// </summary>
        Grid,
        /// <summary>
        /// For Platform Profile in Cross Section
        /// </summary>
        OGL,
        /// <summary>
        /// For connecting Horizontal alignment from multiple file
        /// </summary>
        LineConnect,
        /// <summary>
        /// For Super elevation centerline. 
        /// </summary>
        SuperElevation,
        /// <summary>
        /// For centerline of alignment.
        /// </summary>
        Centreline,
        /// <summary>
        /// For Carriageway.
        /// </summary>
        CwayLHS,
        /// <summary>
        /// CwayRHS and ShoulderSE have no summaries of their own; only CwayLHS is documented as
        /// carriageway.
        /// </summary>
        CwayRHS,
        ShoulderSE,
    }
}
