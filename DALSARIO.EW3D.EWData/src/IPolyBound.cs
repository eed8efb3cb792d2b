/*
 * A single-member contract for anything that can report its 2D boundary polygon.
 */
namespace DALSARIO.EW3D.EWData {
	public interface IPolyBound {
		DALSARIO.Geometry.PolygonD PolyBound();
	}
}
