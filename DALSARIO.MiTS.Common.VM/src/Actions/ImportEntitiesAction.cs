/*
 * Undoable import that adds each entity one at a time to an observable collection and removes each
 * one again on Undo; Redo repeats Execute.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm.DataStructures;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class ImportEntitiesAction<T>
        : IAction
    {
        private readonly ObservableCollectionEx<T> _originalPolygons;
        private readonly IEnumerable<T> _entities;

        public ImportEntitiesAction(ObservableCollectionEx<T> originals, IEnumerable<T> entities)
        {
            _originalPolygons = originals;
            // The sequence is stored unevaluated and enumerated on every Execute and Undo, so a
            // lazy query runs again each time.
            _entities = entities;
        }

        public void Execute()
        {
            foreach (var entity in _entities)
                _originalPolygons.Add(entity);
        }

        public void Undo()
        {
            foreach (var entity in _entities)
                _originalPolygons.Remove(entity);
        }

        public void Redo()
        {
            Execute();
        }
    }
}
