/*
 * Opens a modal window for a dialog view model. It looks up the window type registered for the
 * view model's runtime type and constructs it with the view model as the only argument.
 */
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using System;
using System.Windows;

namespace DALSARIO.Civil3DIntegrator.UI
{
    public class WpfDialogService : IDialogService
    {
        public bool? ShowDialog(IDialogWindowVM dialogWindowVM)
        {
            // Throws if the view model type is not registered or the window type lacks a matching
            // constructor.
            var window = (Window)Activator.CreateInstance(BindingResources.ViewModelDictionary[dialogWindowVM.GetType()], dialogWindowVM);
            return window.ShowDialog();
        }
    }
}
