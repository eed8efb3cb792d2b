/*
 * Reads and writes elements as delimited text, with one element per row of integer node indices.
 * Parsing copies the input into a fresh memory stream and reads every record with CsvReader, with
 * no header row. It then converts the first three fields of each row into an Element. Saving
 * writes each element's nodes joined by the delimiter, one element per line.
 */
using LumenWorks.Framework.IO.Csv;
using DALSARIO.CGAPINet;
using DALSARIO.Utilities.Interface;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.EW3D.EWData.Parser {
	public class ElementParse : IASCIIReadParse<List<Element>> {
		public char Delimiter { get; private set; }

		public ElementParse() : this(',') { }

		public ElementParse(char delimiter) {
			this.Delimiter = delimiter;
		}
		public List<Element> Parse(string filePath) {
			MemoryStream ms = new MemoryStream();
			using (FileStream file = File.OpenRead(filePath)) {
				file.CopyTo(ms);
			}
			return this.Parse(ms);
		}

		/// <summary>
		/// Works on a copy of the buffer made with ToArray, so the caller's stream position does
		/// not matter and the caller's stream is left open.
		/// </summary>
		public List<Element> Parse(MemoryStream ms) {
			using (MemoryStream fsData = new MemoryStream(ms.ToArray())) {
				using (var csv = new CsvReader(new StreamReader(fsData), false, this.Delimiter)) {
					int fieldCount = csv.FieldCount;
					string[] headers = csv.GetFieldHeaders();
					List<string[]> rows = new List<string[]>();
					while (csv.ReadNextRecord()) {
						string[] arrayRow = new string[fieldCount];
						for (int i = 0; i < fieldCount; i++) {
							arrayRow[i] = (csv[i]);
						}
						rows.Add(arrayRow);
					}
					return this.ConvertoElement(rows);
				}
			}
		}

		List<Element> ConvertoElement(List<string[]> data) {
			var elementsList = new List<Element>();
			for (int i = 0; i < data.Count; i++) {
				var curRow = data[i];
				// Only columns 0 to 2 are read, so extra columns are ignored and input with fewer
				// than three fields per row throws; int.Parse uses the current culture.
				var values = new List<int>() {
					int.Parse(curRow[0]),
					int.Parse(curRow[1]),
					int.Parse(curRow[2]) };
				elementsList.Add(new Element(values));
			}
			return elementsList;
		}

		public void Save(string filePath, params Element[] list) {
			this.Save(filePath, list.ToList());
		}

		public void Save(string filePath, List<Element> list) {
			MemoryStream ms = new MemoryStream();
			this.Save(ms, list);
			using (MemoryStream fsData = new MemoryStream(ms.ToArray())) {
				using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write)) {
					fsData.WriteTo(fs);
				}
			}
		}

		/// <summary>
		/// Disposing the StreamWriter flushes it and also closes memoryStream; ToArray still works
		/// on a closed MemoryStream, which Save(string, ...) relies on.
		/// </summary>
		public void Save(MemoryStream memoryStream, List<Element> list) {
			using (StreamWriter textWriter = new StreamWriter(memoryStream)) {
				this.Save(textWriter, list);
			}
		}

		public void Save(StreamWriter textWriter, List<Element> list) {
			foreach (var element in list) {
				for (int i = 0; i < element.NodeList.Count; i++) {
					textWriter.Write(element[i]);
					// The delimiter goes between nodes only, never after the last one, so a
					// three-node element writes as "4,7,9".
					if (i != element.NodeList.Count - 1) {
						textWriter.Write(this.Delimiter);
					}
				}
				textWriter.WriteLine();
			}
		}
	}
}
