namespace DALSARIO.MiTS.Common.Data.ChangeMonitors
{
    /// <summary>
    /// An object whose change notices are held back while a batch of changes runs.
    /// </summary>
    public interface IUpdating
    {
        bool IsUpdating { get; }
    }
}
