/*
 * Keeps undo and redo history as two stacks and runs every operation through one helper, which
 * raises ActionStarted before the operation and ActionOccurred after it. Executing a new action
 * pushes it onto the undo stack and clears the redo stack, so redo history is lost once new work
 * is done. Undo moves an action from the undo stack to the redo stack, and redo moves it back.
 * Reset empties both stacks and raises OnReset.
 */
using DALSARIO.Library.ActionsManager.Actions;
using DALSARIO.Library.ActionsManager.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Library.ActionsManager
{
    public class ActionManager : IActionManager
    {
        private Stack<IAction> _undoStack;
        private Stack<IAction> _redoStack;

        public event EventHandler<ActionEventArgs> ActionStarted;

        public event EventHandler<ActionEventArgs> ActionOccurred;

        public event EventHandler OnReset;

        public ActionManager()
        {
            _undoStack = new Stack<IAction>();
            _redoStack = new Stack<IAction>();
        }

        public void Reset()
        {
            _undoStack.Clear();
            _redoStack.Clear();

            OnReset?.Invoke(this, EventArgs.Empty);
        }

        public void ExecuteAction(IAction action)
        {
            DoOperation(action, a =>
            {
                a.Execute();
            },
            new ActionEventArgs(ActionType.Execute),
            () =>
            {
                // These stack updates run only after Execute returns. An action that throws is not
                // recorded, and the redo history stays intact.
                _redoStack.Clear();
                _undoStack.Push(action);
            });
        }

        public void ExecuteAction(IEnumerable<IAction> actions)
        {
            // The sequence is wrapped in one action, so the whole batch is recorded as a single
            // entry and undone in one step.
            ExecuteAction(new CompositeAction(actions));
        }

        public bool CanRedo => _redoStack.Count > 0;

        public bool CanUndo => _undoStack.Count > 0;

        public void RedoAction()
        {
            if (!_redoStack.Any())
            {
                throw new InvalidOperationException("Nothing to redo!");
            }

            BulkRedo(1);
        }

        public void BulkRedo(int count)
        {
            // The count is checked before anything is popped, so a request that is too large
            // changes nothing. A zero or negative count runs no iterations.
            if (count > _redoStack.Count)
            {
                throw new ArgumentException("Unable to redo requested number of actions.");
            }

            for (var i = 0; i < count; i++)
            {
                // The action is popped before Redo runs. If Redo throws, the action ends up on
                // neither stack.
                IAction action = _redoStack.Pop();
                DoOperation(
                    action,
                    a => a.Redo(),
                    new ActionEventArgs(ActionType.Redo, i, count),
                    () => _undoStack.Push(action));
            }
        }

        public void UndoAction()
        {
            if (!_undoStack.Any())
            {
                throw new InvalidOperationException("Nothing to undo!");
            }

            BulkUndo(1);
        }

        public void BulkUndo(int count)
        {
            if (count > _undoStack.Count)
            {
                throw new ArgumentException("Unable to undo requested number of actions.");
            }

            for (var i = 0; i < count; i++)
            {
                IAction action = _undoStack.Pop();
                DoOperation(
                    action,
                    a => a.Undo(),
                    new ActionEventArgs(ActionType.Undo, i, count),
                    () =>
                    {
                        _redoStack.Push(action);
                    });
            }
        }

        /// <summary>
        /// afterComplete runs between the operation and ActionOccurred, so ActionOccurred handlers
        /// already see the updated stacks. An exception from the operation skips both afterComplete
        /// and ActionOccurred.
        /// </summary>
        private void DoOperation(IAction action, Action<IAction> operation, ActionEventArgs args, Action afterComplete = null)
        {
            ActionStarted?.Invoke(this, args);
            operation.Invoke(action);
            if(afterComplete != null)
            {
                afterComplete.Invoke();
            }
            ActionOccurred?.Invoke(this, args);
        }
    }
}
