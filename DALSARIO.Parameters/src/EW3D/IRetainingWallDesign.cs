/*
 * Exposes a retaining wall design's name and its array of dimensions.
 */
namespace DALSARIO.Parameters.EW3D
{
    public interface IRetainingWallDesign
    {
        string Name { get; }

        double[] Dimensions { get; }
    }
}
