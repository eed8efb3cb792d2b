/*
 * Gives view models MEF-composed dialog services, access to the shared mediator, and change
 * notifications for property and binding updates.
 */
using System;
using System.ComponentModel;
using DALSARIO.Framework.Interface;
using DALSARIO.Framework.Messaging;
using MEF = System.ComponentModel.Composition;

namespace DALSARIO.Framework.ViewModel
{
    /// <summary>
    /// Inherited export makes every subclass a MEF export; the imported services stay null until
    /// the container composes the instance.
    /// </summary>
    [MEF.InheritedExport]
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        [MEF.Import]
        protected IMessageBoxService messageboxSvc;

        [MEF.Import]
        protected IOpenFileService openfileSvc;

        [MEF.Import]
        protected ISaveFileService savefileSvc;

        [Browsable(false)]
        public Mediator Mediator
        {
            get { return Mediator.Instance; }
        }

        public event EventHandler BindingChanged;
        protected void OnBindingChanged()
        {
            BindingChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void OnModified(string param)
        {
            // Broadcasts the parameter to mediator listeners registered under this fixed message
            // key.
            Mediator.NotifyColleagues<string>("DALSARIO.Framework.Messaging.Modified", param);
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
