/*
 * Command base for data grid buttons: the untyped Execute casts its parameter to DataGridVM and
 * hands it to the subclass, and CanExecute is true unless overridden.
 */
using System;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Controls.DataGrid
{
    public abstract class ButtonCommand : ICommand
    {
        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        protected abstract void Execute(DataGridVM dataGridVM);

        public void Execute(object parameter)
        {
            // A parameter of any other type throws InvalidCastException here, while null is passed
            // on as null.
            Execute((DataGridVM) parameter);
        }

        public event EventHandler CanExecuteChanged;
    }
}
