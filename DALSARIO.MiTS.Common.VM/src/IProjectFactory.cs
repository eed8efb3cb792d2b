/*
 * Creates a new project instance, bundling project data with its supporting services.
 */
namespace DALSARIO.MiTS.Common.VM
{
    public interface IProjectFactory
    {
        IProjectInstance Create();
    }
}
