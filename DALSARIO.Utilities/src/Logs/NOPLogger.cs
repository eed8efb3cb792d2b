/*
 * Implements ILogger with empty methods, so code can log through it and every call is discarded.
 */
namespace DALSARIO.Utilities.Logs
{
    public class NOPLogger : ILogger
    {
        public void BeginLogging()
        {
        }

        public void SaveToFile(string filePath)
        {
        }

        public void Log(LogEntry entry)
        {
        }

        public void EndLogging(LogEndReason reason)
        {
        }

    }
}
