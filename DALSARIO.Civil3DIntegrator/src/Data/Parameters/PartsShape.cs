/*
 * Lists the two part cross-section shapes: box and circular.
 */
namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public enum PartsShape
    {
        Box,
        Circular,
    }
    
}
