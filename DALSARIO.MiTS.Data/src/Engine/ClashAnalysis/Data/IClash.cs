namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data
{
    /// <summary>
    /// An entity that takes part in clash checks (a pipe or a node); a collision object keeps it as
    /// its original object, and the checks cast it back to IPipeClash or INodeClash.
    /// </summary>
    public interface IClash
    {
    }
}
