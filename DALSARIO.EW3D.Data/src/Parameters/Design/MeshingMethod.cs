/*
 * Two meshing methods, TIN and TRN; TIN is the default value.
 */
namespace DALSARIO.EW3D.Data.Parameters.Design
{
    public enum MeshingMethod
    {
        TIN,
        TRN
    }
}
