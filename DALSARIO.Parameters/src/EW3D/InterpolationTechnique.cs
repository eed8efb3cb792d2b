/*
 * Lists the EW3D interpolation technique choices, from nearest to Qgis.
 */
namespace DALSARIO.Parameters.EW3D
{
    public enum InterpolationTechnique
    {
        Nearest,
        Linear,
        Cubic,
        V4,
        Quadratic,
        Qgis,
    }
}
