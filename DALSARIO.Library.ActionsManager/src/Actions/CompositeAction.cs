/*
 * Treats a list of actions as one. Execute and Redo run the actions in list order, while Undo runs
 * them from last to first, so each action is reverted only after the actions that followed it.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Library.ActionsManager.Actions
{
    public class CompositeAction : IAction
    {
        protected List<IAction> _actions;

        public CompositeAction(IEnumerable<IAction> actions)
        {
            // ToList takes a snapshot, so the input sequence is enumerated only once, and later
            // changes to it are not seen.
            _actions = actions.ToList();
        }

        public CompositeAction(params IAction[] actions)
        {
            _actions = actions.ToList();
        }

        public virtual void Execute()
        {
            foreach (var action in _actions)
            {
                action.Execute();
            }
        }

        public virtual void Undo()
        {
            for (var i = _actions.Count - 1; i >= 0; i--)
            {
                _actions[i].Undo();
            }
        }

        public virtual void Redo()
        {
            foreach (var action in _actions)
            {
                action.Redo();
            }
        }
    }
}
