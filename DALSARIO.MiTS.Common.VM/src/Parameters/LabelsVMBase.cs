/*
 * Keeps an ordered list of enum labels picked from the values of T, while the values not in the
 * list sit in AvailableLabels. Add and Remove move the current selection between the two
 * collections. MoveUp and MoveDown reorder Labels around a leading run of entries that the
 * subclass's CanMove rejects. That run is counted in _fixedCount, and its entries cannot be moved,
 * removed or displaced. Each command property builds a new command bound to a Can* property, whose
 * Delegator attributes name the properties and collection items that trigger re-evaluation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using JetBrains.Annotations;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class LabelsVMBase : ObservableObject { }

    public abstract class LabelsVMBase<T> : LabelsVMBase, IParameterContent where T : struct, Enum
    {
        private readonly IList<T> _defaults;
        /// <summary>
        /// Length of the leading run of labels that CanMove rejects. It is recomputed in Load and
        /// SetToDefaults only, so it stays the same while the user adds, removes or reorders
        /// labels.
        /// </summary>
        private int _fixedCount;

        [NotNull]
        public ObservableCollection<T> AvailableLabels
        {
            get => Get<ObservableCollection<T>>("AvailableLabels");
            private set => Set<ObservableCollection<T>>(value, "AvailableLabels");
        }

        [NotNull]
        public ObservableCollection<T> Labels
        {
            get => Get<ObservableCollection<T>>("Labels");
            private set => Set<ObservableCollection<T>>(value, "Labels");
        }

        public T? SelectedAvailable
        {
            get => Get<T?>("SelectedAvailable");
            set => Set<T?>(value, "SelectedAvailable");
        }

        public T? SelectedLabel
        {
            get => Get<T?>("SelectedLabel");
            set => Set<T?>(value, "SelectedLabel");
        }

        /// <summary>
        /// The defaults list is kept by reference and read again on every SetToDefaults.
        /// </summary>
        public LabelsVMBase([NotNull] IList<T> defaults) => _defaults = defaults;

        public void Load(IList<T> p)
        {
            Labels = new ObservableCollection<T>(p);
            AvailableLabels = new ObservableCollection<T>(EnumUtils.GetValues<T>().Except(Labels));

            // new T?() is null, which leaves nothing selected when the list is empty.
            SelectedLabel = Labels.Any() ? Labels.First() : new T?();
            SelectedAvailable = AvailableLabels.Any() ? AvailableLabels.First() : new T?();
            // Only the leading run counts. For labels [fixed, movable, fixed], TakeWhile stops at
            // index 1, giving 1.
            _fixedCount = Labels.TakeWhile((T l) => !CanMove(l)).Count();
        }

        [NotNull]
        public ICommand MoveUp => new ObservingConditionalCommand(this, "CanMoveUp", new Action(this.DoMoveUp));

        [ObservableObject.Delegator(new string[] {
            "SelectedLabel"
        })]
        [ObservableObject.Delegator(new string[] {
            "Labels",
            "**items**"
        })]
        private bool CanMoveUp => SelectedLabel.HasValue && Labels.IndexOf(SelectedLabel.Value) > _fixedCount;

        private void DoMoveUp()
        {
            int index = Labels.IndexOf(SelectedLabel.Value);
            Labels.Move(index, index - 1);
            // Both flags are raised again because the selected label's index changed while
            // SelectedLabel itself did not.
            RaisePropertyChanged("CanMoveDown");
            RaisePropertyChanged("CanMoveUp");
        }

        [NotNull]
        public ICommand MoveDown => new ObservingConditionalCommand(this, "CanMoveDown", new Action(this.DoMoveDown));

        [ObservableObject.Delegator(new string[] {
            "SelectedLabel"
        })]
        [ObservableObject.Delegator(new string[] {
            "Labels",
            "**items**"
        })]
        private bool CanMoveDown
        {
            get
            {
                if (!SelectedLabel.HasValue)
                    return false;
                int num = Labels.IndexOf(SelectedLabel.Value);
                // Allowed from index _fixedCount through the second-to-last. With 5 labels and
                // _fixedCount 2, only indices 2 and 3 qualify. A missing selection (-1) fails,
                // because -1 is never greater than _fixedCount - 1.
                return num < Labels.Count - 1 && num > _fixedCount - 1;
            }
        }

        private void DoMoveDown()
        {
            int index = Labels.IndexOf(SelectedLabel.Value);
            Labels.Move(index, index + 1);
            RaisePropertyChanged("CanMoveDown");
            RaisePropertyChanged("CanMoveUp");
        }

        [NotNull]
        public ICommand Add => new ObservingConditionalCommand(this, "CanAdd", new Action(this.DoAdd));

        [ObservableObject.Delegator(new string[] {
            "SelectedAvailable"
        })]
        private bool CanAdd => SelectedAvailable.HasValue;

        private void DoAdd()
        {
            Labels.Add(SelectedAvailable.Value);
            AvailableLabels.Remove(SelectedAvailable.Value);
        }

        [NotNull]
        public ICommand Remove => new ObservingConditionalCommand(this, "CanRemove", new Action(this.DoRemove));

        /// <summary>
        /// CanMove also decides removability, so the pinned leading labels can never be removed.
        /// </summary>
        [ObservableObject.Delegator(new string[] {
            "SelectedLabel"
        })]
        private bool CanRemove => SelectedLabel.HasValue && CanMove(SelectedLabel.Value);

        private void DoRemove()
        {
            // The value goes to the end of AvailableLabels, not back to its enum position.
            AvailableLabels.Add(SelectedLabel.Value);
            Labels.Remove(SelectedLabel.Value);
        }

        /// <summary>
        /// Labels is refilled with the defaults; AvailableLabels and _fixedCount are rebuilt to match.
        /// </summary>
        public void SetToDefaults()
        {
            Labels.Clear();
            foreach (T defaultLabel in (IEnumerable<T>)_defaults)
                Labels.Add(defaultLabel);
            AvailableLabels.Clear();
            foreach (T availableLabel in EnumUtils.GetValues<T>().Except(Labels))
                AvailableLabels.Add(availableLabel);
            _fixedCount = Labels.TakeWhile((T l) => !CanMove(l)).Count();
            // _fixedCount has just changed, and no property notification tracks it, so both move
            // flags are raised explicitly.
            RaisePropertyChanged("CanMoveDown");
            RaisePropertyChanged("CanMoveUp");
        }

        public bool PrepareCommit() => true;

        /// <summary>
        /// p is left untouched when it already matches Labels in both content and order; otherwise
        /// it is replaced wholesale.
        /// </summary>
        public void Save(IList<T> p)
        {
            if (p.SequenceEqual<T>(Labels))
                return;
            p.Clear();
            p.AddRange(Labels);
        }

        /// <summary>
        /// Subclasses decide which labels are pinned; the answer governs moving, removing and the
        /// _fixedCount run.
        /// </summary>
        protected abstract bool CanMove(T entry);
    }
}
