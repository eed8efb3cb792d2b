/*
 * Contract for anything that persists its state through a parameterless Save.
 */
namespace DALSARIO.Civil3DIntegrator.VM
{
    public interface ISave
    {
        void Save();
    }
}
