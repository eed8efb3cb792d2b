/*
 * Three choices a caller can return: create, sync or cancel.
 */
namespace DALSARIO.Civil3DIntegrator.UI
{
    public enum CreateSyncEnum
    {
        Create,
        Sync,
        Cancel
    }
}
