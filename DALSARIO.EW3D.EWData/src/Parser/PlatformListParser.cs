/*
 * Reads and writes platform outlines as CSV rows of index, X, Y, Z and name, with a header line.
 * Each row with index 1 starts a new Platform named from column 4. Every row's point is appended
 * to the most recent platform, so a platform's points must follow its first row in order. Saving
 * writes the header and then, for every platform, its points numbered from 1, followed by a blank
 * line.
 */
using LumenWorks.Framework.IO.Csv;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace DALSARIO.EW3D.EWData.Parser {
	public class PlatformListParser : IASCIIReadParse<List<Platform>> {
		public char Delimiter => ',';
		private static List<Platform> GetPlatForm(List<string[]> data) {
			var platformList = new List<Platform>();
			for (int i = 0; i < data.Count; i++) {
				var curRow = data[i];
				// Coordinates are parsed with the invariant culture, so the decimal separator never
				// clashes with the comma delimiter.
				var pt = new Point3D(double.Parse(curRow[1], CultureInfo.InvariantCulture), double.Parse(curRow[2], CultureInfo.InvariantCulture), double.Parse(curRow[3], CultureInfo.InvariantCulture));
				// Only the value 1 matters here; unlike the coordinates, this index is parsed with
				// the current culture. Rows before the first index-1 row have no platform to join,
				// so the data must begin with index 1.
				var platformIndex = double.Parse(curRow[0]);
				if (platformIndex == 1) {
					platformList.Add(new Platform() { Name = curRow[4] });
				}
				platformList[platformList.Count - 1].PtList.Add(pt);
			}
			return platformList;
		}

		public List<Platform> Parse(string filePath) {
			using (CsvReader csv = new CsvReader(new StreamReader(filePath), true)) {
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
				return PlatformListParser.GetPlatForm(rows);
			}
		}

		public void Save(string filePath, List<Platform> list) {
			using (StreamWriter textWriter = new StreamWriter(filePath)) {
				this.Save(textWriter, list);
			}
		}

		public void Save(StreamWriter textWriter, List<Platform> list) {
			textWriter.Write("Index");
			textWriter.Write(this.Delimiter);
			textWriter.Write("X");
			textWriter.Write(this.Delimiter);
			textWriter.Write("Y");
			textWriter.Write(this.Delimiter);
			textWriter.Write("Z");
			textWriter.Write(this.Delimiter);
			textWriter.Write("Platform name");
			textWriter.WriteLine();
			foreach (var pl in list) {
				for (int i = 0; i < pl.PtList.Count; i++) {
					// The index restarts at 1 for each platform, which is what GetPlatForm uses to
					// split platforms when reading back. Example: two platforms of 3 points write
					// the indices 1,2,3,1,2,3.
					textWriter.Write(i + 1);
					textWriter.Write(this.Delimiter);
					textWriter.Write(string.Format(CultureInfo.InvariantCulture, "{0}", pl.PtList[i].X));
					textWriter.Write(this.Delimiter);
					textWriter.Write(string.Format(CultureInfo.InvariantCulture, "{0}", pl.PtList[i].Y));
					textWriter.Write(this.Delimiter);
					textWriter.Write(string.Format(CultureInfo.InvariantCulture, "{0}", pl.PtList[i].Z));
					textWriter.Write(this.Delimiter);
					// The name is always quoted, with inner quotes doubled, and a null name is
					// written as empty quotes.
					textWriter.Write("\"" + (pl.Name ?? string.Empty).Replace("\"", "\"\"") + "\"");
					textWriter.WriteLine();
				}
				textWriter.WriteLine();
			}
		}
	}
}
