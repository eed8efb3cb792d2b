namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// Defines a road offset that tapering
    /// </summary>
    public interface IRoadOffset2 : IRoadOffset
    {
        /// <summary>
        /// Offsets at each end of the taper.
        /// </summary>
        double OffsetStart { get; set; }
        double OffsetEnd { get; set; }

        /// <summary>
        /// Chainages where the taper starts and ends.
        /// </summary>
        double ChainageStart { get; set; }
        double ChainageEnd { get; set; }

        /// <summary>
        /// Ratio for the tapered offset.
        /// </summary>
        double Ratio { get; }
       
        // return true if tapering
        bool IsTapered { get; }
    }
}
