/*
 * Row view model that wraps one model instance of type M, either passed in or created by M's
 * parameterless constructor. Data is hidden from property grids, and subclasses define
 * CommitChanges.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.ActionsManager.Interfaces;

namespace DALSARIO.MiTS.Common.VM.Controls.DataGrid
{
    public abstract class ViewModel<M> : ObservableObject where M : new()
    {
        [Browsable(false)]
        public M Data { get; }

        protected ViewModel() : this(new M())
        {
        }

        protected ViewModel(M data)
        {
            Data = data;
        }

        public abstract void CommitChanges();
    }
}
