// Stand-in for the Gibraltar/Loupe agent's Packager: copies the session files that Log wrote, one
// after another, into a single file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Loupe.Extensibility.Data;

namespace Gibraltar.Agent
{
    public enum SessionCriteria
    {
        AllSessions,
        ForCurrentSession,
    }

    /// <summary>
    /// What a stored session file tells: who wrote it, when it ended and how many errors it holds.
    /// A session that is still running ends at the file's last write.
    /// </summary>
    public class SessionSummary
    {
        internal string File { get; private set; }

        internal string Product { get; private set; }

        public string Application { get; private set; }

        public DateTimeOffset EndDateTime { get; private set; }

        public int ErrorCount { get; private set; }

        public int CriticalCount { get; private set; }

        internal static SessionSummary Read(string file, string text)
        {
            var lines = text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            var header = lines.Length > 0 ? lines[0].Split('\t') : new string[0];
            if (header.Length < 3 || header[0] != Log.SessionMark) return null;

            var summary = new SessionSummary
            {
                File = file,
                Product = header[1],
                Application = header[2],
                EndDateTime = new DateTimeOffset(System.IO.File.GetLastWriteTime(file)),
            };
            foreach (var fields in lines.Skip(1).Select(line => line.Split('\t')))
            {
                if (fields[0] == Log.EndMark)
                {
                    summary.EndDateTime = DateTimeOffset.Parse(fields[1], CultureInfo.InvariantCulture);
                }
                else if (fields.Length > 1 && fields[1] == LogMessageSeverity.Error.ToString())
                {
                    summary.ErrorCount++;
                }
                else if (fields.Length > 1 && fields[1] == LogMessageSeverity.Critical.ToString())
                {
                    summary.CriticalCount++;
                }
            }
            return summary;
        }
    }

    /// <summary>
    /// Takes the sessions of one product (and application, when named), or of every product when
    /// none is named.
    /// </summary>
    public sealed class Packager : IDisposable
    {
        private readonly string productName;

        private readonly string applicationName;

        public Packager()
            : this(null, null)
        {
        }

        public Packager(string productName, string applicationName)
        {
            this.productName = productName;
            this.applicationName = applicationName;
        }

        public void SendToFile(SessionCriteria criteria, bool markAsRead, string fullFileNamePath)
        {
            var current = Log.CurrentSessionFile;
            SendToFile(summary => criteria == SessionCriteria.AllSessions || summary.File == current, markAsRead, fullFileNamePath);
        }

        /// <summary>
        /// Writes the matching sessions, oldest first, to the file (an empty file when none
        /// match). The stand-in keeps no read marks, so markAsRead changes nothing.
        /// </summary>
        public void SendToFile(Predicate<SessionSummary> sessionMatchPredicate, bool markAsRead, string fullFileNamePath)
        {
            var package = new StringBuilder();
            foreach (var file in StoredSessionFiles())
            {
                var text = ReadShared(file);
                var summary = SessionSummary.Read(file, text);
                if (summary != null
                    && (productName == null || summary.Product == productName)
                    && (applicationName == null || summary.Application == applicationName)
                    && sessionMatchPredicate(summary))
                {
                    package.Append(text);
                }
            }
            File.WriteAllText(fullFileNamePath, package.ToString());
        }

        public void Dispose()
        {
        }

        private static IEnumerable<string> StoredSessionFiles()
        {
            return Directory.Exists(Log.Folder)
                ? Directory.GetFiles(Log.Folder, "*.log").OrderBy(file => file, StringComparer.Ordinal)
                : Enumerable.Empty<string>();
        }

        private static string ReadShared(string file)
        {
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
