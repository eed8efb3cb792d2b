namespace DALSARIO.MiTS.Common.Data.Async
{
    /// <summary>
    /// Work that runs under a progress display; it tells what it is doing through the context.
    /// </summary>
    public interface IProgressMonitored
    {
        void Execute(CalculationContext context);
    }
}
