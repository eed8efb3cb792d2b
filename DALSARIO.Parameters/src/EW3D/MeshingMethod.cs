/*
 * Lists the EW3D meshing method choices, including TIN and quadrilateral.
 */
namespace DALSARIO.Parameters.EW3D
{
    public enum MeshingMethod
    {
        ConstantStepPerPlatform,
        ControlledBySize,
        TIN,
        Quadrilateral,
    }
}
