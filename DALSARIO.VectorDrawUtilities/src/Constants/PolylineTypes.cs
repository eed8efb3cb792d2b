/*
 * Codes whether a polyline is open or closed, and how its vertices shape the curve.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum PolylineFlagType : short { Open = 0, Closed = 1 };

	public enum PolylineSplineType 
				{
					Polyline = 0,
					FitToVertices = 1,
					ControlPoints = 2,
					Quadratic = 4
				};

}
