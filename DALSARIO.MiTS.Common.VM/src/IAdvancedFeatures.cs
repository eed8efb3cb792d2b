namespace DALSARIO.MiTS.Common.VM
{
    /// <summary>
    /// The values are implicit from zero, so inserting a member renumbers the ones after it. This
    /// matters if the numbers are stored.
    /// </summary>
    public enum AdvancedFeatureList
    {
        DTMEnhancements,
        SUDrain,
        Others,
        PeakFactor
    }

    /// <summary>
    ///     this interface is to define allowing some advanced features to developers
    /// </summary>
    public interface IAdvancedFeatures
    {
        /// <summary>
        ///     check if the feature is enabled
        /// </summary>
        /// <param name="currentFeature">A specific feature defined in the AdvancedFeatureList.</param>
        /// <returns>true if the feature is enabled; otherwise false</returns>
        bool IsEnabled(AdvancedFeatureList currentFeature);
    }
}
