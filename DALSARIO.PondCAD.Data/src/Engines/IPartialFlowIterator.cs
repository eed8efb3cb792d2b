namespace DALSARIO.PondCAD.Data.Engines
{
    /// <summary>Part-full flow in one barrel shape, as depth, flow and velocity ratios.</summary>
    public interface IPartialFlowIterator
    {
        double ComputeYRatio(double qRatio);
        double ComputeVf(double yRatio);
    }
}
