using System.Windows;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;

namespace DALSARIO.Civil3DIntegrator.UI
{
    /// <summary>
    /// Shows messages in the host's WPF message box.
    /// </summary>
    public class MessageBoxService : IMessageBoxService
    {
        public MessageBoxResult Show(string message, string caption = "", MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            return MessageBox.Show(message, caption, messageBoxButton);
        }
    }
}
