/*
 * Runs each action as soon as it is added, then reverts all of them in reverse order or reapplies
 * them in order.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.ActionsManager.Interfaces;

namespace DALSARIO.Library.ActionsManager.Actions
{
    public class AggregateAction
    {
        private readonly List<IAction> actions = new List<IAction>();

        public void Add(IAction action)
        {
            actions.Add(action);
            action.Execute();
        }

        public void Rollback()
        {
            Undo();
        }

        /// <summary>
        /// Does nothing, because each action already ran in Add.
        /// </summary>
        public void Execute() {}

        public void Undo()
        {
            // This calls the LINQ Reverse, which leaves the list unchanged, not List.Reverse,
            // which reverses the list in place.
            foreach (IAction action in actions.Reverse<IAction>())
            {
                action.Undo();
            }
        }

        public void Redo()
        {
            foreach (IAction action in actions)
            {
                action.Redo();
            }
        }
    }
}
