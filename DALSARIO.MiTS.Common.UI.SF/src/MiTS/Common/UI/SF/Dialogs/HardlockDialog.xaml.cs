using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for HardlockDialog.xaml
    /// </summary>
    public partial class HardlockDialog : UserControl
    {
        public HardlockDialog()
        {

            // All layout and bindings come from the XAML; there is no extra code-behind.
            InitializeComponent();
        }
    }
}
