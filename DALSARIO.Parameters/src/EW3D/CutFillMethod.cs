/*
 * Selects between the new and old cut-and-fill methods.
 */
namespace DALSARIO.Parameters.EW3D
{
    public enum CutFillMethod
    {
        New,
        Old
        
    }
}
