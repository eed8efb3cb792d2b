using System;
using System.Collections.Generic;
using System.IO;
using DALSARIO.Utilities.Logs;
using Loupe.Configuration;
using Xunit;

namespace DALSARIO.Utilities.Tests
{
    /// <summary>
    /// One class, so the tests that share the static log folders run one after another.
    /// </summary>
    public class LoggingTests : IDisposable
    {
        /// <summary>
        /// The GUID gives every test-class instance its own folder, so runs never share leftover
        /// files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "DALSARIO.Utilities.Tests." + Guid.NewGuid().ToString("N"));

        public LoggingTests()
        {
            Directory.CreateDirectory(folder);
            // The environment variable is process-wide and is set before any LoupeLogger exists,
            // so Loupe writes into the temporary folder.
            Environment.SetEnvironmentVariable("LOUPE_LOG_FOLDER", Path.Combine(folder, "loupe"));
        }

        public void Dispose()
        {
            // The variable is cleared before the folder is deleted, so no later logger points into
            // a removed path.
            Environment.SetEnvironmentVariable("LOUPE_LOG_FOLDER", null);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Keeps entries in memory so tests can inspect messages and categories. The other members
        /// do nothing.
        /// </summary>
        private class RecordingLogger : ILogger
        {
            public readonly List<LogEntry> Entries = new List<LogEntry>();
            public void BeginLogging() { }
            public void SaveToFile(string filePath) { }
            public void Log(LogEntry entry) => Entries.Add(entry);
            public void EndLogging(LogEndReason reason) { }
        }

        private static AgentConfiguration Product(string name)
        {
            var configuration = new AgentConfiguration();
            configuration.Publisher.ProductName = name;
            configuration.Publisher.ApplicationName = name;
            return configuration;
        }

        [Fact]
        public void LoupeLoggerWritesEntriesToTheSavedLogFile()
        {
            var logger = new LoupeLogger();
            logger.BeginLogging(Product("Suite"));
            logger.Information(LogCategory.General, "opened project");
            // Debug is expected to appear as Verbose, and Fatal as Critical with the exception
            // type and message.
            logger.Debug("Trace", "step");
            logger.Fatal("Crash", new InvalidOperationException("broken"));
            logger.EndLogging(new LogEndReason(LogEndReason.EndStatus.Crashed, "stopped"));

            var file = Path.Combine(folder, "saved.log");
            logger.SaveToFile(file);

            var lines = File.ReadAllLines(file);
            Assert.Contains(lines, l => l.Contains("Information\tGeneral\topened project"));
            Assert.Contains(lines, l => l.Contains("Verbose\tTrace\tstep"));
            Assert.Contains(lines, l => l.Contains("Critical\tCrash\tbroken") && l.Contains("InvalidOperationException"));
            // The end line starts with "End" and finishes with the end status and reason,
            // separated by tabs.
            Assert.Contains(lines, l => l.StartsWith("End\t") && l.EndsWith("\tCrashed\tstopped"));
        }

        [Fact]
        public void FilePackagingExportsOnlyThisProductsSessionsWithErrors()
        {
            var logger = new LoupeLogger();
            logger.BeginLogging(Product("Suite"));
            logger.Warning(LogCategory.General, "only a warning");
            logger.EndLogging(new LogEndReason("done"));
            logger.BeginLogging(Product("Suite"));
            logger.Error(LogCategory.Error, new IOException("disk"), "save failed");
            logger.EndLogging(new LogEndReason("done"));
            logger.BeginLogging(Product("Other"));
            logger.Error("Other", "other product");
            logger.EndLogging(new LogEndReason("done"));

            var file = Path.Combine(folder, "package.log");
            // Of the three sessions, only the "Suite" session that logged an error is packaged.
            // The warning-only session and the other product's session are left out.
            new LoupeLogManager().Package(new LoupeFilePackagingMethod("Suite", () => file));

            var text = File.ReadAllText(file);
            Assert.Contains("save failed", text);
            Assert.DoesNotContain("only a warning", text);
            Assert.DoesNotContain("other product", text);
        }

        [Fact]
        public void FilePackagingLeavesOutSessionsEndedBeforeTheStartDate()
        {
            var logger = new LoupeLogger();
            logger.BeginLogging(Product("Suite"));
            logger.Error("General", "old error");
            logger.EndLogging(new LogEndReason("done"));

            var file = Path.Combine(folder, "package.log");
            // A start date one day ahead excludes every session ended today. The file is still
            // written, but empty.
            var method = new LoupeFilePackagingMethod("Suite", () => file) { StartIncludedDate = DateTime.Now.AddDays(1) };
            method.Package();

            Assert.Equal(string.Empty, File.ReadAllText(file));
        }

        [Fact]
        public void ExceptionShortcutsNeedAnException()
        {
            // The exception shortcut dereferences its argument, so a null exception throws rather
            // than logging.
            Assert.Throws<NullReferenceException>(() => new RecordingLogger().Error("General", (Exception)null));
        }

        [Fact]
        public void TimingLoggerLogsIntervalsAndTotal()
        {
            var recorder = new RecordingLogger();
            var timing = new TimingLogger(recorder);
            timing.Start("load");
            timing.Update("read");
            timing.Stop();

            // Expected order: Begin, then one entry per Update with the interval in parentheses,
            // then End with the total, all in the "Timing" category.
            Assert.Equal("load: Begin", recorder.Entries[0].Message);
            Assert.StartsWith("load: read (", recorder.Entries[1].Message);
            Assert.StartsWith("load: End, Total ", recorder.Entries[2].Message);
            Assert.All(recorder.Entries, e => Assert.Equal("Timing", e.Category));
        }

        [Fact]
        public void ErrorAndTimerLogsAppendLinesInTheSharedFolder()
        {
            // OutputDirectory is static and shared. RefreshLog runs before the writes, so the
            // single-line check only sees this test's entries.
            ErrorLogger.OutputDirectory = folder;
            ErrorLogger.RefreshLog();
            new ErrorLogger(new ArgumentException("bad value"));
            // With false, this message is expected to stay out of the error file.
            new ErrorLogger("hidden", false);
            TimerLogger.WriteLine("took 5 ms");

            var errors = File.ReadAllLines(ErrorLogger.FullFilePath);
            Assert.Single(errors);
            Assert.Contains("<System.ArgumentException>: System.ArgumentException: bad value", errors[0]);
            Assert.EndsWith(">: took 5 ms", File.ReadAllText(Path.Combine(folder, TimerLogger.OutputFileName)).TrimEnd());
        }

        [Fact]
        public void ComputationErrorLogFramesTheCallersText()
        {
            ErrorLogger.OutputDirectory = folder;
            ComputationErrorLog.OutputToLog("compute.log", sw => sw.WriteLine("pipe 3 failed"), false);
            ComputationErrorLog.OutputToLog("compute.log", sw => sw.WriteLine("pipe 4 failed"), false);

            var lines = File.ReadAllLines(Path.Combine(folder, "Error", "compute.log"));
            Assert.Equal("pipe 4 failed", lines[4]);
            Assert.DoesNotContain("pipe 3 failed", lines);
            Assert.StartsWith("DALSARIO.Utilities.Tests", lines[2]);
        }
    }
}
