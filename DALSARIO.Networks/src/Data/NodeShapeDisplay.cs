/*
 * Shape used to draw a node: square or circle.
 */
namespace DALSARIO.Networks.Data
{
    public enum NodeShapeDisplay
    {
        Square,
        Circle
    }
}
