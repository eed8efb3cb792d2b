// Stand-in for the LumenWorks CSV reader (LumenWorks.Framework.IO.Csv.CsvReader): the members that
// the callers use, reading records through CsvHelper's parser.
using System;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// Forward-only reader of delimited text. Blank lines are skipped and unquoted values are
    /// trimmed. The field count is that of the first record (the header row when there is one).
    /// Disposing the reader closes the text reader.
    /// </summary>
    public class CsvReader : IDisposable
    {
        private readonly CsvParser _parser;
        private readonly bool _hasHeaders;
        private bool _initialized;
        private string[] _headers;
        private string[] _pending;
        private string[] _record;
        private int _fieldCount;

        public CsvReader(TextReader reader, bool hasHeaders) : this(reader, hasHeaders, ',')
        {
        }

        public CsvReader(TextReader reader, bool hasHeaders, char delimiter)
        {
            var configuration = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Delimiter = delimiter.ToString(),
                IgnoreBlankLines = true,
                TrimOptions = TrimOptions.Trim,
                BadDataFound = null,
            };
            _parser = new CsvParser(reader, configuration);
            _hasHeaders = hasHeaders;
        }

        /// <summary>
        /// Reads the first record, if it has not been read yet, to count its fields.
        /// </summary>
        public int FieldCount
        {
            get
            {
                EnsureInitialized();
                return _fieldCount;
            }
        }

        /// <summary>
        /// The header row, or an empty array when the reader was made without headers.
        /// </summary>
        public string[] GetFieldHeaders()
        {
            EnsureInitialized();
            return _headers;
        }

        public bool ReadNextRecord()
        {
            EnsureInitialized();
            if (_pending != null)
            {
                _record = _pending;
                _pending = null;
                return true;
            }
            _record = _parser.Read() ? _parser.Record : null;
            return _record != null;
        }

        /// <summary>
        /// A field of the current record.
        /// </summary>
        public string this[int field]
        {
            get
            {
                if (_record == null)
                    throw new InvalidOperationException("No current record: call ReadNextRecord first.");
                if (field < 0 || field >= _record.Length)
                    throw new ArgumentOutOfRangeException(nameof(field), field, "The record has " + _record.Length + " fields.");
                return _record[field];
            }
        }

        public void Dispose()
        {
            _parser.Dispose();
        }

        private void EnsureInitialized()
        {
            if (_initialized)
                return;
            _initialized = true;
            string[] first = _parser.Read() ? _parser.Record : null;
            _fieldCount = first?.Length ?? 0;
            if (_hasHeaders)
            {
                _headers = first ?? new string[0];
            }
            else
            {
                _headers = new string[0];
                _pending = first;
            }
        }
    }
}
