/*
 * Holds a minimum and a maximum depth of cover as settable values.
 */
namespace DALSARIO.NodeBranchCompute.Data
{
    public class InvertLevelConstraint
    {
        public double MinDepthCover { get; set; }
        public double MaxDepthCover { get; set; }
    }
}
