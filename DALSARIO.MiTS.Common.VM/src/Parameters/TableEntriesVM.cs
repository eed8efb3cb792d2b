/*
 * Edits a reorderable table of entries on a clone of the loaded data and tracks whether anything
 * changed. Load clones the data and remembers the original object. Reordering, entry edits and
 * SetToDefaults mark the copy dirty. Save copies the working copy to the target only when it is
 * dirty or the target is a different object from the one loaded.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public abstract class TableEntriesVM : ObservableObject, IParameterContent
    {
        public abstract void SetToDefaults();

        public abstract bool PrepareCommit();
    }

    public abstract class TableEntriesVMBase<T, U, V> : TableEntriesVM where T : Enum where U : TableEntryBase<T> where V : TableParamsBase<T, U>
    {
        private readonly V _defaults;

        private V _workingCopy;
        private V _lastLoaded;
        private bool _isDirty;

        protected TableEntriesVMBase(V defaults)
        {
            _defaults = defaults;
        }

        public void Load(V data)
        {
            _workingCopy = data.CreateClone();
            // Any property change on an entry of the clone marks the table dirty.
            foreach (var entry in _workingCopy.Entries) entry.PropertyChanged += (o, e) => _isDirty = true;
            _lastLoaded = data;
        }

        /// <summary>
        /// Bindings edit the clone's entries, not the loaded data.
        /// </summary>
        public ReadOnlyObservableCollection<U> TableEntries => _workingCopy.Entries;

        public U SelectedEntry
        {
            get => Get<U>();
            set => Set(value);
        }

        [Delegator(nameof(SelectedEntry))]
        bool CanMoveUp => SelectedEntry != null && _workingCopy.CanMoveUp(SelectedEntry);
        public ICommand MoveUp => new ObservingConditionalCommand(this, nameof(CanMoveUp), DoMoveUp);
        void DoMoveUp()
        {
            _workingCopy.MoveUp(SelectedEntry);
            // The selection stays the same but its position changed, so both move checks are
            // refreshed.
            RaisePropertyChanged(nameof(CanMoveDown));
            RaisePropertyChanged(nameof(CanMoveUp));
            _isDirty = true;
        }

        [Delegator(nameof(SelectedEntry))]
        bool CanMoveDown => SelectedEntry != null && _workingCopy.CanMoveDown(SelectedEntry);
        public ICommand MoveDown => new ObservingConditionalCommand(this, nameof(CanMoveDown), DoMoveDown);
        void DoMoveDown()
        {
            _workingCopy.MoveDown(SelectedEntry);
            RaisePropertyChanged(nameof(CanMoveDown));
            RaisePropertyChanged(nameof(CanMoveUp));
            _isDirty = true;
        }

        public override void SetToDefaults()
        {
            _workingCopy.CopyFrom(_defaults);
            _isDirty = true;
        }

        public override bool PrepareCommit()
        {
            return true;
        }

        public void Save(V data)
        {
            // After loading A with no edits, Save(A) skips copying and Save(B) copies.
            if (_isDirty || data != _lastLoaded) data.CopyFrom(_workingCopy);
        }
    }

    public class TableEntriesVM<T> : TableEntriesVMBase<T, TableEntry<T>, TableParams<T>> where T : Enum
    {
        public TableEntriesVM(TableParams<T> defaults) : base(defaults) { }
    }
}
