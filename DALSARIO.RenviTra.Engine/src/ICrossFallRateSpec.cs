namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// Allows customization of default cross fall rate for left and right
    /// </summary>
    public interface ICrossFallRateSpec
    {
        /// <summary>
        /// Cross-fall rates for each side, replacing the default.
        /// </summary>
        double CrossfallRateLeft { get; set; }
        double CrossfallRateRight { get; set; }
    }
}
