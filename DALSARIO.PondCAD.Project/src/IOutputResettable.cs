/*
 * Lets a caller clear a project's computed output through one parameterless method.
 */
namespace DALSARIO.PondCAD.Project
{
    public interface IOutputResettable
    {
        void ResetOutput();
    }
}
