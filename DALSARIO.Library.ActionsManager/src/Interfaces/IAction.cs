/*
 * Contract for an operation that a manager can run, revert and reapply.
 */
namespace DALSARIO.Library.ActionsManager.Interfaces
{
    public interface IAction
    {
        void Execute();
        void Undo();
        void Redo();
    }
}
