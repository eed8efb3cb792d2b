using System;
using System.IO;

namespace DALSARIO.EW3D.EWData.Parser {
	/// <summary>
	/// Writes a rectangular string table as CSV with '\n' row endings.
	/// </summary>
	public class CsvWriter {
		/// <summary>
		/// writes a table of strings to csv
		/// </summary>
		/// <param name="filePath">path to write file to</param>
		/// <param name="table">table of rows and columns</param>
		public static void WriteToFile(string filePath, string[,] table) {
			using (TextWriter stream = new StreamWriter(filePath)) {
				WriteToStream(stream, table);
			}
		}

		public static void WriteToStream(TextWriter stream, string[,] table) {
			for (int i = 0; i < table.GetLength(0); i++) {
				for (int j = 0; j < table.GetLength(1); j++) {
					// Null cells come out as empty fields, so a row always keeps its column count.
					WriteItem(stream, table[i, j], false);
					if (j < table.GetLength(1) - 1) {
						stream.Write(',');
					} else {
						stream.Write('\n');
					}
				}
			}
		}

		/// <summary>
		/// writes a single item of any type to the stream
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="item"></param>
		/// <param name="quoteall"></param>
		private static void WriteItem(TextWriter stream, object item, bool quoteall) {
			if (item == null) {
				return;
			}
			string s = item.ToString();
			// Values with a quote, comma or line break are quoted, and inner quotes doubled: a"b
			// is written as "a""b".
			if (quoteall || s.IndexOfAny("\",\n\r".ToCharArray()) > -1) {
				stream.Write("\"" + s.Replace("\"", "\"\"") + "\"");
			} else {
				stream.Write(s);
			}
		}
	}
}
