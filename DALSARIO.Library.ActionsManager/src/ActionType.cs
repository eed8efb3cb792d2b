/*
 * Names the kind of operation that an ActionEventArgs reports.
 */
namespace DALSARIO.Library.ActionsManager
{
    public enum ActionType
    {
        Undo,
        Redo,
        Execute
    }
}
