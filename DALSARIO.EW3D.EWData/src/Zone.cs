/*
 * Holds a site zone: scattered 3D points, platforms, and boundary polygons with per-boundary
 * offsets and marks, serialized in versioned binary form. AllPlatforms keeps every platform as
 * read, while Platforms serves a lazily built cache of the valid ones. Assigning Platforms writes
 * each entry back into AllPlatforms at its InputIndexReference. Serialization writes version 4,
 * which chains the earlier layouts: points and platforms, then boundaries, offsets and marks.
 * Reading accepts versions 1 to 4 through the same chain.
 */
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Utilities.Extension;


namespace DALSARIO.EW3D.EWData {
	public class Zone : IMESSerialize, IMESCopy<Zone> {
		private List<Platform> validPlatforms;

		internal int Version => 4;
		public Zone() : this(new List<Point3D>(), new List<Platform>(), new List<PolygonD>(), new List<double>(), new List<string>()) { }
		/// <summary>
		/// Offsets default to 0.0, one per boundary.
		/// </summary>
		public Zone(List<Point3D> scattteredPoints, List<Platform> platforms, List<PolygonD> boundaries, List<string> boundaryMarks) : this(scattteredPoints, platforms, boundaries, Enumerable.Repeat(0.0, boundaries.Count).ToList(), boundaryMarks) { }
		
		public Zone(List<Point3D> scattteredPoints, List<Platform> platforms, List<PolygonD> boundaries, List<double> offset, List<string> boundaryMarks) {
			this.Offset = offset;
			this.ScatteredPoints = scattteredPoints;

			this.AllPlatforms = platforms;
			this.Boundaries = boundaries;
			this.BoundaryMarks = boundaryMarks;
		}

		/// <summary>
		/// Returns the first valid platform with the given name, or null if none matches.
		/// </summary>
		public Platform GetPlatform(string mark) => this.AllPlatforms.FirstOrDefault(p => p.Name == mark && p.IsValid);

		public List<Platform> Platforms {
			get {
				// The cache is rebuilt when it is absent, or when it is empty although platforms
				// exist. An empty list assigned through the setter is therefore replaced by the
				// valid platforms on the next read.
				if ((this.validPlatforms == null) || (this.AllPlatforms.Count > 0 && this.validPlatforms.Count == 0)) {
					this.validPlatforms = this.AllPlatforms.Where(p => p.IsValid).ToList();
				}
				return this.validPlatforms;
			}
			set {
				this.validPlatforms = value;
				this.UpdateAllPlatforms();
			}
		}

		public List<Platform> AllPlatforms { get; private set; }

		private void UpdateAllPlatforms() {
			for (int i = 0; i < this.validPlatforms.Count; i++) {
				// Each platform's InputIndexReference must be a valid index into AllPlatforms. The
				// entry replaces whatever platform was in that slot, so AllPlatforms keeps its
				// count.
				this.AllPlatforms[this.validPlatforms[i].InputIndexReference] = this.validPlatforms[i];
			}
		}
		public List<Point3D> ScatteredPoints { get; private set; }
		public List<PolygonD> Boundaries { get; set; }
		public List<double> Offset { get; private set; }
		public List<string> BoundaryMarks { get; private set; }

		#region serialization	

		/// <summary>
		/// Serialize a zone grid
		/// </summary>
		/// <param name="writer"></param>
		public void Serialize(BinaryWriter writer) {
			writer.Write(this.Version);
			// Version is fixed at 4, so only case 4 runs on write.
			switch (Version) {
				case 1:
					this.SerializeVer1(writer);
					break;
				case 2:
					this.SerializeVer2(writer);
					break;
				case 3:
					this.SerializeVer3(writer);
					break;
				case 4:
					this.SerializeVer4(writer);
					break;
				default:
					throw new SerializeVersionNotFound(Version);
			}
		}

		/// <summary>
		/// Each version writes the previous version's fields first and then one more list, matching
		/// the Deserialize chain field for field.
		/// </summary>
		private void SerializeVer4(BinaryWriter writer) {
			this.SerializeVer3(writer);
			SerializeHelper.SerializeWithTypesString(this.BoundaryMarks, writer);
		}

		private void SerializeVer3(BinaryWriter writer) {
			this.SerializeVer2(writer);
			SerializeHelper.SerializeWithTypesDouble(this.Offset, writer);
		}

		private void SerializeVer2(BinaryWriter writer) {
			SerializeVer1(writer);
			SerializeHelper.SerializeWithTypes(this.Boundaries, writer);
		}

		private void SerializeVer1(BinaryWriter writer) {
			SerializeHelper.SerializeWithTypes(this.ScatteredPoints, writer);
			SerializeHelper.SerializeWithTypes(this.AllPlatforms, writer);
		}

		/// <summary>
		/// Deserialize a zone grid
		/// </summary>
		/// <param name="reader"></param>
		public void Deserialize(BinaryReader reader) {
			int version = reader.ReadInt32();
			switch (version) {
				case 1:
					// Version 1 data carries only points and platforms, so Boundaries, Offset and
					// BoundaryMarks keep whatever this instance held before.
					this.deserialize1(reader);
					break;
				case 2:
					this.Deserialize2(reader);
					break;
				case 3:
					this.Deserialize3(reader);
					break;
				case 4:
					this.Deserialize4(reader);
					break;
				default:
					throw new SerializeVersionNotFound(version);
			}
		}

		private void Deserialize4(BinaryReader reader) {
			Deserialize3(reader);
			this.BoundaryMarks = SerializeHelper.DeserializeWithTypesString(reader);
		}

		private void Deserialize3(BinaryReader reader) {
			Deserialize2(reader);
			this.Offset = SerializeHelper.DeserializeWithTypesDouble(reader);
		}

		private void Deserialize2(BinaryReader reader) {
			this.deserialize1(reader);
			this.Boundaries = SerializeHelper.DeserializeListWithTypes<PolygonD>(reader);
			// Version 2 data has no offsets, so a zero offset is set for each boundary; versions 3
			// and 4 then overwrite it with the stored list.
			this.Offset = Enumerable.Repeat(0.0, this.Boundaries.Count).ToList();
		}

		private void deserialize1(BinaryReader reader) {
			this.ScatteredPoints = SerializeHelper.DeserializeListWithTypes<Point3D>(reader);
			// The validPlatforms cache is reset here.
			this.AllPlatforms = SerializeHelper.DeserializeListWithTypes<Platform>(reader);
			// Without this reset, Platforms would keep returning the valid platforms of the
			// previous contents.
			this.validPlatforms = null;
		}
		#endregion

		/// <summary>
		/// Both directions delegate to Copy.CopyObject and differ only in which zone is the source
		/// and which is the target.
		/// </summary>
		public void CopyTo(Zone target) => Copy.CopyObject(this, target);
		public void CopyFrom(Zone source) => Copy.CopyObject(source, this);
	}
}
