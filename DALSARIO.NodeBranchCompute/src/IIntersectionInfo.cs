namespace DALSARIO.NodeBranchCompute
{
    /// <summary>
    /// Where a side branch meets a main branch: a single crossing (IntersectPoint) or an overlap
    /// (IntersectOverlay), as fractions of the branch lengths.
    /// </summary>
    public interface IIntersectionInfo
    {
    }
}
