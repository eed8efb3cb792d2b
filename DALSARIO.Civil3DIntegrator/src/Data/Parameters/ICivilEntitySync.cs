namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    /// <summary>
    /// Marks the settings of one kind of Civil 3D entity that is synced (network groups, surfaces).
    /// </summary>
    public interface ICivilEntitySync
    {
    }
}
