// Stand-in for Xbim.Ifc's IfcStore and XbimEditorCredentials: an in-memory model that is saved as
// an IFC STEP physical file (ISO 10303-21).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xbim.Common;
using Xbim.Common.Step21;
using Xbim.IO;

namespace Xbim.Ifc
{
    /// <summary>
    /// Who wrote the file; the names go into the FILE_NAME line of the header.
    /// </summary>
    public class XbimEditorCredentials
    {
        public string ApplicationDevelopersName { get; set; }
        public string ApplicationFullName { get; set; }
        public string ApplicationIdentifier { get; set; }
        public string ApplicationVersion { get; set; }
        public string EditorsFamilyName { get; set; }
        public string EditorsGivenName { get; set; }
        public string EditorsOrganisationName { get; set; }
    }

    public class IfcStore : IDisposable
    {
        private readonly XbimEditorCredentials _credentials;

        private IfcStore(XbimEditorCredentials credentials, XbimSchemaVersion schema)
        {
            _credentials = credentials ?? new XbimEditorCredentials();
            SchemaVersion = schema;
            Instances = new EntityCollection();
        }

        public static IfcStore Create(XbimEditorCredentials credentials, XbimSchemaVersion schema, XbimStoreType storeType)
            => new IfcStore(credentials, schema);

        public XbimSchemaVersion SchemaVersion { get; }

        public EntityCollection Instances { get; }

        public ITransaction BeginTransaction(string name) => new Transaction();

        /// <summary>
        /// This stub ignores storageType and always writes STEP text, whereas Xbim's SaveAs also
        /// writes ifcXML and zipped files.
        /// </summary>
        public void SaveAs(string fileName, StorageType storageType)
        {
            using (var writer = new StreamWriter(fileName, false, new UTF8Encoding(false)))
                StepFile.Write(writer, this, Path.GetFileName(fileName), _credentials);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Commit and Dispose do nothing in this stub, so edits stay even without Commit, whereas
        /// in Xbim, disposing a transaction that was not committed rolls its changes back.
        /// </summary>
        private class Transaction : ITransaction
        {
            public void Commit()
            {
            }

            public void Dispose()
            {
            }
        }
    }

    /// <summary>
    /// Writes the header and one DATA line per entity: #label=IFCNAME(attributes);
    /// </summary>
    internal static class StepFile
    {
        /// <summary>Stands for a derived attribute, written as *.</summary>
        internal static readonly object Derived = new object();

        /// <summary>Stands for the logical UNKNOWN, written as .U.</summary>
        internal static readonly object Unknown = new object();

        internal static void Write(TextWriter w, IfcStore model, string name, XbimEditorCredentials c)
        {
            w.NewLine = "\n";
            w.WriteLine("ISO-10303-21;");
            w.WriteLine("HEADER;");
            w.WriteLine("FILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');");
            var author = $"{c.EditorsGivenName} {c.EditorsFamilyName}".Trim();
            var system = $"{c.ApplicationFullName} {c.ApplicationVersion}".Trim();
            w.WriteLine($"FILE_NAME({Value(name)},{Value(DateTime.Now.ToString("s", CultureInfo.InvariantCulture))}," +
                        $"({Value(author)}),({Value(c.EditorsOrganisationName ?? "")}),'',{Value(system)},'');");
            w.WriteLine($"FILE_SCHEMA(('{model.SchemaVersion.ToString().ToUpperInvariant()}'));");
            w.WriteLine("ENDSEC;");
            w.WriteLine("DATA;");
            foreach (PersistEntity e in model.Instances)
                w.WriteLine($"#{e.EntityLabel}={e.GetType().Name.ToUpperInvariant()}({string.Join(",", e.StepAttributes.Select(Value))});");
            w.WriteLine("ENDSEC;");
            w.WriteLine("END-ISO-10303-21;");
        }

        private static string Value(object v)
        {
            switch (v)
            {
                case null: return "$";
                case PersistEntity e: return "#" + e.EntityLabel;
                case string s: return "'" + Escape(s) + "'";
                case bool b: return b ? ".T." : ".F.";
                case Enum en: return "." + en + ".";
                case double d: return Real(d);
                case int i: return i.ToString(CultureInfo.InvariantCulture);
                case IEnumerable list: return "(" + string.Join(",", list.Cast<object>().Select(Value)) + ")";
            }

            if (v == Derived) return "*";
            if (v == Unknown) return ".U.";
            throw new NotSupportedException(v.GetType().Name);
        }

        /// <summary>
        /// A STEP real always has a decimal point: 1 is written "1.", 1E-05 "1.E-05".
        /// </summary>
        private static string Real(double d)
        {
            var s = d.ToString("R", CultureInfo.InvariantCulture);
            if (s.Contains('.')) return s;
            var e = s.IndexOf('E');
            return e < 0 ? s + "." : s.Insert(e, ".");
        }

        /// <summary>
        /// Quotes and backslashes are doubled; characters outside printable ASCII are written as
        /// \X2\hhhh\X0\.
        /// </summary>
        private static string Escape(string s)
        {
            var sb = new StringBuilder();
            foreach (var ch in s)
            {
                if (ch == '\'' || ch == '\\') sb.Append(ch).Append(ch);
                else if (ch < 32 || ch > 126) sb.Append("\\X2\\").Append(((int)ch).ToString("X4")).Append("\\X0\\");
                else sb.Append(ch);
            }
            return sb.ToString();
        }
    }
}
