/*
 * Undoable removal of a single entity from a list that remembers its index, so Undo reinserts it
 * at the same place.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class DeleteEntityAction<T>
        : IAction
    {
        private readonly IList<T> _container;
        private readonly T _entity;
        private int _position;

        public DeleteEntityAction(IList<T> container, T entity)
        {
            _container = container;
            _entity = entity;
        }

        public void Execute()
        {
            // The index must be read before removal; for a list [a, b, c], deleting b stores 1 and
            // Undo inserts b back at index 1.
            _position = _container.IndexOf(_entity);
            _container.Remove(_entity);
        }

        public void Undo()
        {
            _container.Insert(_position, _entity);
        }

        public void Redo()
        {
            _container.Remove(_entity);
        }
    }
}
