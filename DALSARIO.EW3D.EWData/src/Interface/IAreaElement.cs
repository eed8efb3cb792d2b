using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWData.Interface {
	/// <summary>
	/// The polygon area element interface
	/// </summary>
	public interface IAreaElement {
		/// <summary>
		/// The bound of the region
		/// </summary>
		PolygonD Bound { get; }
		/// <summary>
		/// the mark (name) of the region
		/// </summary>
		string Mark { get; }
	}
}
