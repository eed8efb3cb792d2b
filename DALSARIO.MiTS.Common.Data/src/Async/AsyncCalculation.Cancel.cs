namespace DALSARIO.MiTS.Common.Data.Async
{
    public abstract partial class AsyncCalculation<T>
    {
        /// <summary>Stops a running calculation; its result, if it still comes, is dropped.</summary>
        public void Cancel()
        {
            lock (_lock)
            {
                _running?.Cancel();
                _running = null;
            }
        }
    }
}
