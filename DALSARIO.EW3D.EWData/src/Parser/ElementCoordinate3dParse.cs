using DALSARIO.CGAPINet;
using DALSARIO.Geometry.Parser;
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.EW3D.EWData.Parser {
	/// <summary>
	/// Reads and writes a mesh as two CSV files: element node indices and X/Y/Z coordinates in mm.
	/// </summary>
	public class ElementCoordinate3DParse {
		private readonly ElementParse _elementParser;
		private readonly Point3DListParseHeader _coordinate3DParse;

		/// <summary>
		/// Default constructor
		/// </summary>
		public ElementCoordinate3DParse() {
			this._elementParser = new ElementParse();
			this._coordinate3DParse = new Point3DListParseHeader(',', new[] { "X (mm)", "Y (mm)", "Z (mm)" });
		}
		/// <summary>
		/// Parse from file
		/// </summary>
		/// <param name="elementFile">The element file</param>
		/// <param name="coordinateFile">The point 3d coordinate file</param>
		/// <returns></returns>
		public ElementCoordinate3D Parse(string elementFile, string coordinateFile) {
			// Both files are read fully into memory before parsing, so the file handles are closed
			// before any parse error.
			MemoryStream ms = new MemoryStream();
			MemoryStream coor = new MemoryStream();
			using (FileStream file = File.OpenRead(elementFile)) {
				file.CopyTo(ms);
			}
			using (FileStream file = File.OpenRead(coordinateFile)) {
				file.CopyTo(coor);
			}
			return this.Parse(ms, coor);
		}

		/// <summary>
		/// Parse from a stream
		/// </summary>
		/// <param name="element"></param>
		/// <param name="coor"></param>
		/// <returns></returns>
		public ElementCoordinate3D Parse(MemoryStream element, MemoryStream coor) {

			var elementList = this._elementParser.Parse(element);
			var coordinateList = this._coordinate3DParse.Parse(coor);
			var elementCor = new ElementCoordinate3D() { Elements = elementList, Coordinates = coordinateList };
			return elementCor;
		}

		/// <summary>
		/// save to a file
		/// </summary>
		/// <param name="elementFile"></param>
		/// <param name="coordinateFile"></param>
		/// <param name="list"></param>
		public void Save(string elementFile, string coordinateFile, ElementCoordinate3D list) {
			MemoryStream ms = new MemoryStream();
			MemoryStream coor = new MemoryStream();
			// Both streams are filled in memory first, so a failure while formatting leaves the
			// target files untouched.
			this.Save(ms, coor, list);
			using (MemoryStream fsData = new MemoryStream(ms.ToArray())) {
				using (var fs = new FileStream(elementFile, FileMode.Create, FileAccess.Write)) {
					fsData.WriteTo(fs);
				}
			}
			using (MemoryStream fsData = new MemoryStream(coor.ToArray())) {
				using (var fs = new FileStream(coordinateFile, FileMode.Create, FileAccess.Write)) {
					fsData.WriteTo(fs);
				}
			}
		}

		/// <summary>
		/// Save to a Stream
		/// </summary>
		/// <param name="elementMS"></param>
		/// <param name="coordinateMS"></param>
		/// <param name="list"></param>
		public void Save(MemoryStream elementMS, MemoryStream coordinateMS, ElementCoordinate3D list) {
			this._elementParser.Save(elementMS, list.Elements);
			this._coordinate3DParse.Save(coordinateMS, list.Coordinates);
		}
	}
}
