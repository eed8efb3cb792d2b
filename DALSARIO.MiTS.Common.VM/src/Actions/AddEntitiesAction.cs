/*
 * Undoable action that adds a fixed batch of entities to a batch-update collection in one AddRange
 * call and removes the same batch with RemoveRange on Undo; Redo simply repeats Execute.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm.DataStructures;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class AddEntitiesAction<T>
        : IAction
    {
        private readonly IBatchUpdateCollection<T> _container;
        private readonly IList<T> _entities;

        public AddEntitiesAction(IBatchUpdateCollection<T> container, IEnumerable<T> entities)
        {
            _container = container;
            // ToList takes a snapshot, so later changes to the caller's sequence, or a lazy query,
            // cannot change what Execute adds or Undo removes.
            _entities = entities.ToList();
        }

        public void Execute()
        {
            _container.AddRange(_entities);
        }

        public void Undo()
        {
            _container.RemoveRange(_entities);
        }

        public void Redo()
        {
            Execute();
        }
    }
}
