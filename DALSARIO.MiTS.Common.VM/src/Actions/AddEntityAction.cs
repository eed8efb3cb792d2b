/*
 * Undoable action that appends one entity to a list and undoes by removing it; Redo appends it
 * again.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class AddEntityAction<T>
        : IAction
    {
        private readonly IList<T> _container;

        public T Entity { get; }

        public AddEntityAction(IList<T> container, T entity)
        {
            _container = container;
            Entity = entity;
        }

        public void Execute()
        {
            _container.Add(Entity);
        }

        public void Undo()
        {
            // IList.Remove deletes the first match, so if the entity occurs more than once an
            // earlier copy may be the one removed.
            _container.Remove(Entity);
        }

        public void Redo()
        {
            Execute();
        }
    }
}
