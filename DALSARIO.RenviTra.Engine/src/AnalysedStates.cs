namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// The analysis steps done on a road: the bit index of each flag in RoadString's state array
    /// (its IsAnalysed... properties), in the order the analysis runs.
    /// </summary>
    public enum AnalysedStates
    {
        Horizontal,
        RW,
        SuperE,
        Vertical
    }
}
