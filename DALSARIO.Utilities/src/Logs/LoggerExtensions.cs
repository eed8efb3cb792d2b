/*
 * Adds one-call helpers to ILogger for each severity; each helper builds a LogEntry and hands it
 * to logger.Log. Every LogCategory overload converts its category with Description() and forwards
 * to its string-category twin, so entries are only built in the string overloads. Exception
 * overloads without a message use exception.Message as the message and keep the exception on the
 * entry.
 */
using System;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.Utilities.Logs
{
    public static class LoggerExtensions
    {
        public static void Debug(this ILogger logger, LogCategory category, string message)
        {
            // The LogCategory overloads all follow this pattern: convert the category, then
            // forward.
            Debug(logger, category.Description(), message);
        }

        public static void Debug(this ILogger logger, string category, string message)
        {
            // Debug entries carry no exception and an empty description.
            logger.Log(new LogEntry(LogEntry.EntrySeverity.Debug, category, message));
        }

        public static void Warning(this ILogger logger, LogCategory category, string message)
        {
            Warning(logger, category.Description(), message);
        }

        public static void Warning(this ILogger logger, string category, string message)
        {
            logger.Log(new LogEntry(LogEntry.EntrySeverity.Warning, category, message));
        }

        public static void Warning(this ILogger logger, LogCategory category, Exception ex)
        {
            Warning(logger, category.Description(), ex);
        }

        public static void Warning(this ILogger logger, string category, Exception exception)
        {
            // A null exception throws NullReferenceException here, before anything is logged.
            Warning(logger, category, exception, exception.Message);
        }

        public static void Warning(this ILogger logger, LogCategory category, Exception exception, string message)
        {
            Warning(logger, category.Description(), exception, message);
        }

        /// <summary>
        /// The parameter order here is exception then message, while the LogEntry constructor takes
        /// message then exception.
        /// </summary>
        public static void Warning(this ILogger logger, string category, Exception exception, string message)
        {
            logger.Log(new LogEntry(LogEntry.EntrySeverity.Warning, category, message, exception));
        }

        public static void Error(this ILogger logger, LogCategory category, string message)
        {
            Error(logger, category.Description(), message);
        }

        public static void Error(this ILogger logger, string category, string message)
        {
            logger.Log(new LogEntry(LogEntry.EntrySeverity.Error, category, message));
        }

        public static void Error(this ILogger logger, LogCategory category, Exception exception)
        {
            Error(logger, category.Description(), exception);
        }

        public static void Error(this ILogger logger, string category, Exception exception)
        {
            // Forwards with the exception's own message, so the entry text is exception.Message.
            Error(logger, category, exception, exception.Message);
        }

        public static void Error(this ILogger logger, LogCategory logCategory, Exception exception, string message)
        {
            Error(logger, logCategory.Description(), exception, message);
        }

        public static void Error(this ILogger logger,  string category, Exception exception, string message)
        {
            // Error severity is passed, which LoupeLogger maps to its own error level.
            logger.Log(new LogEntry(LogEntry.EntrySeverity.Error, category, message, exception));
        }

        public static void Information(this ILogger logger, LogCategory category, string message)
        {
            Information(logger, category.Description(), message);
        }

        public static void Information(this ILogger logger, string category, string message)
        {
            // Information and Debug have only message overloads, with no exception overloads.
            logger.Log(new LogEntry(LogEntry.EntrySeverity.Information, category, message));
        }

        public static void Fatal(this ILogger logger, LogCategory category, string message)
        {
            Fatal(logger, category.Description(), message);
        }

        public static void Fatal(this ILogger logger, string category, string message)
        {
            logger.Log(new LogEntry(LogEntry.EntrySeverity.Fatal, category, message));
        }

        public static void Fatal(this ILogger logger, LogCategory category, Exception exception)
        {
            Fatal(logger, category.Description(), exception);
        }

        public static void Fatal(this ILogger logger, string category, Exception exception)
        {
            // Builds the entry directly instead of forwarding, still using the exception's message
            // as the text.
            logger.Log(new LogEntry(LogEntry.EntrySeverity.Fatal, category, exception.Message, exception));
        }
    }
}
