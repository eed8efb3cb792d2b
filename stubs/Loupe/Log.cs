// Stand-in for the Gibraltar/Loupe agent's Log: a session is one text file in the log folder
// (LOUPE_LOG_FOLDER, else LocalApplicationData/Loupe), a header line, one line per message and an
// end line, fields separated by tabs.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Loupe.Configuration;
using Loupe.Extensibility.Data;

namespace Gibraltar.Agent
{
    /// <summary>
    /// Queued writes are written at once; the stand-in has no queue.
    /// </summary>
    public enum LogWriteMode
    {
        Queued,
    }

    public static class Log
    {
        internal const string SessionMark = "Session";
        internal const string EndMark = "End";

        private static readonly object Sync = new object();

        private static string currentSessionFile;

        internal static string Folder =>
            Environment.GetEnvironmentVariable("LOUPE_LOG_FOLDER")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Loupe");

        internal static string CurrentSessionFile
        {
            get { lock (Sync) { return currentSessionFile; } }
        }

        public static void StartSession()
        {
            StartSession(new AgentConfiguration());
        }

        /// <summary>
        /// Does nothing while a session is running.
        /// </summary>
        public static void StartSession(AgentConfiguration configuration)
        {
            lock (Sync)
            {
                if (currentSessionFile != null) return;

                var publisher = configuration.Publisher;
                var entry = Assembly.GetEntryAssembly();
                var product = publisher.ProductName
                    ?? entry?.GetCustomAttribute<AssemblyProductAttribute>()?.Product
                    ?? entry?.GetName().Name
                    ?? AppDomain.CurrentDomain.FriendlyName;
                var application = publisher.ApplicationName ?? product;
                var version = publisher.ApplicationVersion ?? entry?.GetName().Version;

                Directory.CreateDirectory(Folder);
                var start = DateTimeOffset.Now;
                currentSessionFile = Path.Combine(Folder, start.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture) + "-" + Guid.NewGuid().ToString("N") + ".log");
                WriteLine(SessionMark, product, application, version?.ToString(), Stamp(start));
            }
        }

        public static void EndSession(SessionStatus status, string reason)
        {
            lock (Sync)
            {
                if (currentSessionFile == null) return;
                WriteLine(EndMark, Stamp(DateTimeOffset.Now), status.ToString(), reason);
                currentSessionFile = null;
            }
        }

        /// <summary>
        /// Starts a session first when none is running. The description is formatted with args
        /// when any are given; logSystem, skipFrames and detailsXml are not recorded.
        /// </summary>
        public static void Write(LogMessageSeverity severity, string logSystem, int skipFrames, Exception exception,
            LogWriteMode writeMode, string detailsXml, string category, string caption, string description, params object[] args)
        {
            lock (Sync)
            {
                if (currentSessionFile == null) StartSession();
                var text = args != null && args.Length > 0 ? string.Format(description, args) : description;
                WriteLine(Stamp(DateTimeOffset.Now), severity.ToString(), category, caption, text, exception?.ToString());
            }
        }

        internal static string Stamp(DateTimeOffset time) => time.ToString("o", CultureInfo.InvariantCulture);

        private static void WriteLine(params string[] fields)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i] = (fields[i] ?? string.Empty).Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
            }
            File.AppendAllText(currentSessionFile, string.Join("\t", fields) + Environment.NewLine);
        }
    }
}
