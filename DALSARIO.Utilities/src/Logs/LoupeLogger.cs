/*
 * Adapts ILogger to the Loupe agent, Gibraltar.Agent.Log. Sessions are started and ended through
 * the agent, and each entry is written with a translated severity. SaveToFile packages sessions
 * into a file. EndLogging maps LogEndReason statuses to SessionStatus, and Log maps entry
 * severities to LogMessageSeverity.
 */
using Gibraltar.Agent;
using Loupe.Extensibility.Data;

namespace DALSARIO.Utilities.Logs
{
    public class LoupeLogger : ILogger
    {
        public void BeginLogging()
        {
            Gibraltar.Agent.Log.StartSession();
        }

        public void BeginLogging(Loupe.Configuration.AgentConfiguration config)
        {
            Gibraltar.Agent.Log.StartSession(config);
        }

        public void SaveToFile(string filePath)
        {
            using (var packager = new Packager())
            {
                // SessionCriteria.AllSessions selects every session the packager finds, not only
                // the current one.
                packager.SendToFile(SessionCriteria.AllSessions, false, filePath);
            }
        }

        public void EndLogging(LogEndReason reason)
        {
            // Unknown remains for any status value outside the four named cases.
            SessionStatus status = SessionStatus.Unknown;

            switch (reason.Status)
            {
                case LogEndReason.EndStatus.Normal:
                    status = SessionStatus.Normal;
                    break;
                case LogEndReason.EndStatus.Running:
                    status = SessionStatus.Running;
                    break;
                case LogEndReason.EndStatus.Crashed:
                    status = SessionStatus.Crashed;
                    break;
                case LogEndReason.EndStatus.Unknown:
                    status = SessionStatus.Unknown;
                    break;
            }

            // The end text is reason.Reason, which is empty when the status-only LogEndReason
            // constructor was used.
            Gibraltar.Agent.Log.EndSession(status, reason.Reason);
        }

        public void Log(LogEntry entry)
        {
            // Severities without a case stay Information. None also maps to Information, Debug
            // maps to Verbose and Fatal maps to Critical.
            LogMessageSeverity severity = LogMessageSeverity.Information;

            switch (entry.Severity)
            {
                case LogEntry.EntrySeverity.None: severity = LogMessageSeverity.Information; break;
                case LogEntry.EntrySeverity.Debug: severity = LogMessageSeverity.Verbose; break;
                case LogEntry.EntrySeverity.Warning: severity = LogMessageSeverity.Warning; break;
                case LogEntry.EntrySeverity.Information: severity = LogMessageSeverity.Information; break;
                case LogEntry.EntrySeverity.Fatal: severity = LogMessageSeverity.Critical; break;
                case LogEntry.EntrySeverity.Error: severity = LogMessageSeverity.Error; break;
            }
            // After the exception come the entry's category, message and description, in that
            // order.
            Gibraltar.Agent.Log.Write(severity, string.Empty, 2, entry.Exception, LogWriteMode.Queued, null, entry.Category, entry.Message, entry.Description);
        }
    }
}
