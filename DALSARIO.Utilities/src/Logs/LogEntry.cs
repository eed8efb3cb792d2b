/*
 * Holds one read-only log record: a severity, a category, a message, an optional description and
 * an optional exception. ILogger implementations such as LoupeLogger consume these records.
 * Constructors that omit parts fill in an empty description and a null exception.
 */
using System;
using System.ComponentModel;
namespace DALSARIO.Utilities.Logs
{
    public class LogEntry
    {
        /// <summary>
        /// The numeric values do not follow seriousness: Information (3) is above Warning (2), and
        /// Error (5) is above Fatal (4). Map by name, not by comparing numbers.
        /// </summary>
        public enum EntrySeverity
        {
            [Description("Unknown")]
            None = 0,
            [Description("Debugging trace")]
            Debug = 1,
            [Description("Noncritical problem")]
            Warning = 2,
            [Description("Informational message")]
            Information = 3,
            [Description("Fatal error or application crash/nonrecoverable error")]
            Fatal = 4,
            [Description("Recoverable error")]
            Error = 5
        }

        public readonly EntrySeverity Severity;

        public readonly Exception Exception;

        public readonly string Message;

        public readonly string Description;

        public readonly string Category;

        public LogEntry(EntrySeverity severity, string category, string message, Exception exception)
        {
            this.Severity = severity;
            this.Message = message;
            this.Category = category;
            this.Exception = exception;
            this.Description = string.Empty;
        }

        /// <summary>
        /// Casting null to Exception selects the four-argument overload that takes an exception,
        /// not the one that takes a description string.
        /// </summary>
        public LogEntry(EntrySeverity severity, string category, string message)
            :this(severity, category, message, (Exception)null)
        {
        }

        public LogEntry(EntrySeverity severity,
            string category,
            string message,
            string description,
            Exception exception)
        {
            this.Severity = severity;
            this.Message = message;
            this.Category = category;
            this.Exception = exception;
            this.Description = description;
        }

        public LogEntry(EntrySeverity severity,
              string category,
              string message,
              string description)
            : this(severity, category, message, description, null)
        {
        }
    }
}
