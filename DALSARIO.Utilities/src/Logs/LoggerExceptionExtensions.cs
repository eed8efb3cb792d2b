using System;

namespace DALSARIO.Utilities.Logs
{
    public static class LoggerExceptionExtensions
    {
        /// <summary>
        /// Logs the exception as a warning in the Error category.
        /// </summary>
        public static void Warning(this ILogger logger, Exception exception)
        {
            logger.Warning(LogCategory.Error, exception);
        }
    }
}
