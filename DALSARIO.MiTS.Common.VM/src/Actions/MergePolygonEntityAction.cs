/*
 * Undoable merge of several polygon entities into one: their shapes are united through the
 * geometry interop wrapper, and only a single result without holes is accepted. The caller's
 * factory then builds the new entity from the merged exterior and the old entities, and the old
 * ones are swapped for it in the collection. A rejected merge shows a message and leaves the
 * collection unchanged, and IsExecuted then makes Undo and Redo do nothing.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.VM.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class MergePolygonEntityAction<T>
        : IAction
        where T : IPolygonEntity
    {
        private readonly IBatchUpdateCollection<T> _container;

        private readonly IList<T> _oldEntities;

        private T _newEntity;
       
        private readonly MessageBoxService _msgBox;

        private Func<PolygonD, IEnumerable<T>, T> _newEntityCreator;

        private bool IsExecuted;

        public MergePolygonEntityAction(IBatchUpdateCollection<T> container
            , IEnumerable<T> oldEntities
            , Func<PolygonD, IEnumerable<T>, T> newEntityCreator
            , MessageBoxService msgBox
            )
        {
            _container = container;
            // Snapshot of the inputs, used by Undo to restore them and by Redo to remove them
            // again.
            _oldEntities = oldEntities.ToList();
            _newEntityCreator = newEntityCreator;
            _msgBox = msgBox;
        }

        public void Execute()
        {
            // Cleared first and set only after the collection has changed, so Undo and Redo act
            // only on a merge that went through.
            IsExecuted = false; 

            if (_container == null)return;

            var mergedResults = CGAPIInteropWrapper.PolygonUnion(_oldEntities.Select(ent => ent.Shape).ToList());

            // Two separate islands give a count of 2 and an outline enclosing a gap gives an
            // interior ring, so both cases are rejected.
            if (mergedResults.Count != 1 || mergedResults.Single().Interiors.Count != 0)
            {
                _msgBox.Show("Failed to merge; please check whether the merging platforms are exactly connect to one another and whether they result in holes after merging", "");
                return;
            }

            // The new entity is built once here and kept; Undo and Redo reuse it rather than
            // calling the factory again.
            _newEntity = _newEntityCreator(mergedResults.Single().Exterior, _oldEntities);

            _container.RemoveRange(_oldEntities);
            _container.AddRange(_newEntity.Yield());
            IsExecuted = true;
        }

        public void Undo()
        {
            if (_container == null || !IsExecuted)
                return;

            _container.RemoveRange(_newEntity.Yield());
            _container.AddRange(_oldEntities);
        }

        public void Redo()
        {
            if (_container == null || !IsExecuted)
                return;

            _container.RemoveRange(_oldEntities);
            _container.AddRange(_newEntity.Yield());
        }
    }
}
