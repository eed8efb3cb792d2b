namespace DALSARIO.SewNet.Data
{
    /// <summary>
    /// The older project model that the analysis works on, and the check that runs before it.
    /// </summary>
    public partial class Analysis
    {
        private readonly Compatibility.Project _legacyProject;

        /// <summary>
        /// The older model's network check; the text is empty when the network passes. warningOnly
        /// is set when the only finding is a sewer smaller than the one upstream of it.
        /// </summary>
        private string Verify(out bool warningOnly)
        {
            warningOnly = false;
            return Compatibility.Verification.Verify(_legacyProject, ref warningOnly);
        }
    }
}
