namespace DALSARIO.Utilities.Logs
{
    /// <summary>
    /// Logs named checkpoints of a timed run.
    /// </summary>
    public interface ITimingLogger
    {
        void Start(string tag);

        void Update(string message);

        void Stop();

        void Reset();
    }
}
