namespace DALSARIO.Utilities.Logs
{
    /// <summary>
    /// A log that is begun, takes entries, is exported to a file and is ended with a reason.
    /// </summary>
    public interface ILogger
    {
        void BeginLogging();

        void SaveToFile(string filePath);

        void Log(LogEntry entry);

        void EndLogging(LogEndReason reason);
    }
}
