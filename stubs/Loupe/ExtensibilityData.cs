// Stand-in for Loupe's extensibility data types: message severities and how a session ended.
namespace Loupe.Extensibility.Data
{
    public enum LogMessageSeverity
    {
        Critical,
        Error,
        Warning,
        Information,
        Verbose,
    }

    public enum SessionStatus
    {
        Unknown,
        Running,
        Normal,
        Crashed,
    }
}
