/*
 * Base view models for editable data grids. The non-generic DataGridVM exposes enablement, a
 * tooltip and add-mode flags. Its Add and Remove commands call overridable hooks that do nothing
 * by default. The generic DataGridVM<M,VM> holds a collection of row view models that wrap models
 * of type M and tracks the current row. It starts enabled and allows deletion as soon as one row
 * exists.
 */
using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.Library.Mvvm.Delegating;
using System.Windows.Input;



namespace DALSARIO.MiTS.Common.VM.Controls.DataGrid
{
    public abstract class DataGridVM : ObservableObject
    {
        public bool IsEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public abstract bool CanDelete { get; }

        protected virtual void AddMethod()
        {
        }

        protected virtual void RemoveMethod()
        {
        }

        /// <summary>
        /// A new SimpleCommand is built on each read, so the hook that runs is whatever AddMethod
        /// override the subclass provides.
        /// </summary>
        public ICommand Add
        {
            get { return new SimpleCommand(AddMethod); }
        }

        public ICommand Remove
        {
            get { return new SimpleCommand(RemoveMethod); }
        }

        public virtual bool AddViaToolBar
        {
            get { return false; }
        }

        public virtual bool AddViaDataGrid
        {
            get { return true; }
        }

        public object ToolTip
        {
            get { return Get<object>(); }
            set { Set(value); }
        }
    }

    public abstract class DataGridVM<M,VM>:DataGridVM where M:new() where VM:ViewModel<M>
    {
        public VM CurrentItem
        {
            get { return Get<VM>(); }
            set { Set(value); }
        }

        public ObservableCollection<VM> ItemSource { get; protected set; }

        [Delegator(nameof(ItemSource), nameof(ObservableCollection<M>.Count))]
        public override bool CanDelete
        {
            // One row is enough: Count 1 gives true, and an empty ItemSource gives false.
            get { return ItemSource.Count >= 1; }
        }

        /// <summary>
        /// Factory that turns a model into its row view model, supplied by each subclass.
        /// </summary>
        protected abstract System.Func<M, VM> VMCreator { get; }


        protected DataGridVM()
        {
            IsEnabled = true;
        }
    }
}
