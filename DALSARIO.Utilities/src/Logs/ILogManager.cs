namespace DALSARIO.Utilities.Logs
{
    /// <summary>
    /// Exports the stored logs through a packaging method.
    /// </summary>
    public interface ILogManager
    {
        void Package(IPackagingMethod method);
    }
}
