/*
 * Carries the status and text that end a logging session; LoupeLogger.EndLogging reads both.
 */
namespace DALSARIO.Utilities.Logs
{
    public class LogEndReason
    {
        /// <summary>
        /// Status is left at its default, Normal (0).
        /// </summary>
        public LogEndReason(string reason)
        {
            this.Reason = reason;
        }

        public LogEndReason(EndStatus status)
        {
            this.Status = status;
            // With this constructor Reason is empty rather than null.
            this.Reason = string.Empty;
        }

        public LogEndReason(EndStatus status, string reason)
        {
            this.Status = status;
            this.Reason = reason;
        }

        public EndStatus Status { get; private set; }

        public string Reason { get; private set; }

        public enum EndStatus
        {
            Normal = 0,
            Running = 1,
            Crashed = 2,
            Unknown = 3,
        }
    }
}
