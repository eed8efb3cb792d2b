/*
 * Interpolation choices with fixed values 0 to 2, separate from InterpolationTechnique.
 */
namespace DALSARIO.Parameters.EW3D
{
	public enum InterpolationTechniqueCGAPI
	{
		Nearest = 0,
		Linear = 1,
		Quadratic = 2,
	}
}
