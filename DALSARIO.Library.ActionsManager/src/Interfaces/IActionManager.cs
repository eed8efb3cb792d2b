/*
 * Surface of an undo/redo manager: running actions, undoing or redoing one or several, clearing
 * history, and events that bracket each operation and announce a reset.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.Library.ActionsManager.Interfaces
{
    public interface IActionManager
    {
        event EventHandler<ActionEventArgs> ActionStarted;
        event EventHandler<ActionEventArgs> ActionOccurred;
        event EventHandler OnReset;

        void ExecuteAction(IAction action);

        void ExecuteAction(IEnumerable<IAction> actions);

        void UndoAction();

        void BulkUndo(int count);

        void RedoAction();

        void BulkRedo(int count);

        void Reset();

        bool CanUndo { get; }

        bool CanRedo { get; }
    }
}
