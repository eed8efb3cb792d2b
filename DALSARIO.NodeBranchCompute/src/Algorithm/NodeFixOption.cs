namespace DALSARIO.NodeBranchCompute.Algorithm
{
    /// <summary>
    /// How a node's invert levels are handled during optimisation.
    /// </summary>
    public enum NodeFixOption
    {
        /// <summary>
        /// Free to adjust the invert levels in the optimization process
        /// </summary>
        Free,
        /// <summary>
        /// The node's invert levels are hard fixed and those values will carry through to the results
        /// </summary>
        HardFix,
    }
}
