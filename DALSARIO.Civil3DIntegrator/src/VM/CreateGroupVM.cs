/*
 * Dialog model that collects a group name under a title given by the caller and checks it against
 * a set of names already in use.
 */
using System.Collections.Generic;
using System.Windows.Input;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Civil3DIntegrator.VM;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class CreateGroupVM : IDialogWindowVM
    {
        public string Name { get; set; }
        public string Title { get; }
        public event System.EventHandler<CloseEventArgs> CloseEventHandler;

        public CreateGroupVM(string title, HashSet<string> existingNames)
        {
            Title = title;
            _existingNames = existingNames;
        }

        public ICommand OK => new SimpleCommand(OKCommand);

        private void OKCommand()
        {
            // A duplicate name closes the dialog with false, the same result as Cancel. A null
            // Name is accepted unless the set itself holds null.
            if (_existingNames.Contains(Name))
            {
                CloseEventHandler?.Invoke(this, new CloseEventArgs(false));
                return;
            }
            CloseEventHandler?.Invoke(this, new CloseEventArgs(true));
        }

        public ICommand Cancel => new SimpleCommand(() =>
        {
            CloseEventHandler?.Invoke(this, new CloseEventArgs(false));
        });
        private readonly HashSet<string> _existingNames;
    }
}
