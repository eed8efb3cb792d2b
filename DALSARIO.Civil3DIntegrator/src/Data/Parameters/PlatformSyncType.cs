/*
 * Chooses whether platform sync targets one surface or all surfaces.
 */
namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public enum PlatformSyncType
    {
        IndividualSurface,
        AllSurfaces
    }
}
