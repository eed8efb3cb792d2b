/*
 * Undoable swap in a batch-update collection: Execute removes one list and adds another, Undo
 * removes the added list and restores the removed one, and Redo repeats Execute.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm.DataStructures;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class AddRemoveEntitiesAction<T> : IAction
    {
        private readonly IBatchUpdateCollection<T> _container;
        private readonly IList<T> _addedEntities;
        private readonly IList<T> _removedEntities;

        public AddRemoveEntitiesAction(IBatchUpdateCollection<T> container, IList<T> added, IList<T> removed)
        {
            _container = container;
            // Both lists are kept by reference, not copied, so changes to them after construction
            // alter what Execute and Undo touch.
            _addedEntities = added;
            _removedEntities = removed;
        }

        public void Execute()
        {
            // Removing before adding means an entity present in both lists still ends up in the
            // collection after Execute.
            _container.RemoveRange(_removedEntities);
            _container.AddRange(_addedEntities);
        }

        public void Undo()
        {
            _container.RemoveRange(_addedEntities);
            _container.AddRange(_removedEntities);
        }

        public void Redo()
        {
            Execute();
        }
    }
}
