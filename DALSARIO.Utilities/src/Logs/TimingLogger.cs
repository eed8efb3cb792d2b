/*
 * Reports the timed stages of one tagged operation as Information entries in the Timing category
 * of the wrapped logger. Start logs a Begin line and starts the stopwatch. Each Update logs the
 * time since the previous Update or since Start, and Stop logs the total of those intervals.
 */
using System;
using System.Diagnostics;

namespace DALSARIO.Utilities.Logs
{
    public class TimingLogger : ITimingLogger
    {
        private string id;

        private const string MessageCategory = "Timing";

        /// <summary>
        /// Only Reset clears this, so without Reset between runs the totals carry over.
        /// </summary>
        private long sum;

        private long lastElapsedMilliseconds;

        private readonly ILogger logger;

        private readonly Stopwatch stopwatch;

        public TimingLogger(ILogger logger)
        {
            this.logger = logger;
            this.stopwatch = new Stopwatch();
        }

        public void Start(string tag)
        {
            this.id = tag;
            // The stopwatch is not reset here, so without Reset it resumes from its previous
            // elapsed time.
            this.lastElapsedMilliseconds = 0;
            this.logger.Information(MessageCategory, String.Format("{0}: Begin", id));
            this.stopwatch.Start();
        }

        public void Update(string message)
        {
            var elapsedMilliseconds = this.stopwatch.ElapsedMilliseconds;
            // Example: Updates at 120 ms and 300 ms log 120 and 180, and sum becomes 300. Time
            // after the last Update never enters the sum.
            var newInterval = elapsedMilliseconds - this.lastElapsedMilliseconds;
            this.logger.Information(MessageCategory,
                String.Format("{0}: {1} ({2} ms)", this.id, message, newInterval));
            this.lastElapsedMilliseconds = elapsedMilliseconds;
            this.sum += newInterval;
        }

        public void Stop()
        {
            this.stopwatch.Stop();
            this.logger.Information(MessageCategory, String.Format("{0}: End, Total {1}ms", this.id, this.sum));
        }

        public void Reset()
        {
            stopwatch.Reset();
            // id and lastElapsedMilliseconds are kept; the next Start replaces both.
            sum = 0;
        }
    }
}
