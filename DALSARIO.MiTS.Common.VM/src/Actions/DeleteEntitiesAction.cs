/*
 * Undoable removal of a batch of entities from a batch-update collection that records where each
 * one stood, so Undo can put them back in place.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm.DataStructures;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class DeleteEntitiesAction<T>
        : IAction
    {
        private readonly IBatchUpdateCollection<T> _container;
        private readonly IList<T> _entities;
        private IEnumerable<ItemPosition<T>> _positions;

        public DeleteEntitiesAction(IBatchUpdateCollection<T> container, IEnumerable<T> entities)
        {
            _container = container;
            _entities = entities.ToList();
        }

        public virtual void Execute()
        {
            if (_container == null)
                return;
            // RemoveRange returns the positions of the removed items, which Undo hands to
            // InsertRange; Redo removes again without refreshing them.
            _positions = _container.RemoveRange(_entities);
        }

        public virtual void Undo()
        {
            _container?.InsertRange(_positions);
        }

        public virtual void Redo()
        {
            _container?.RemoveRange(_entities);
        }
    }
}
