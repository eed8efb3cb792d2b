namespace DALSARIO.RenviTra.Engine
{
    // Defines contract for component converted to cross-section.
    public interface ICrossSection
    {
        // Describes position in alignment
        string Mark { get; }

        /// <summary>
        /// Position of the section along the alignment.
        /// </summary>
        double Chainage { get; set; }

        /// <summary>
        /// Section extent on each side of the centreline.
        /// </summary>
        double LeftLength { get; set; }
        double RightLength { get; set; }
    }
}
