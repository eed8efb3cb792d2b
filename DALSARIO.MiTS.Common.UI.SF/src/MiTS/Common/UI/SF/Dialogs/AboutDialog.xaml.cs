using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : UserControl
    {
        public AboutDialog()
        {
            // All layout and bindings come from the XAML; there is no extra code-behind.
            InitializeComponent();
        }
    }
}
