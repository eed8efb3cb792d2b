/*
 * Interpolation choices; Quadratic is first, so it is the default value.
 */
namespace DALSARIO.EW3D.Data.Parameters.Design
{
    public enum InterpolationTechnique
    {
        Quadratic,

        Linear,

        Nearest,
        Cubic,
    }
}
