namespace DALSARIO.PondCAD.Data.Entities.IDF
{
    /// <summary>A flow time (minutes) that makes up a time of concentration.</summary>
    public interface IFlowTime
    {
    }
}
