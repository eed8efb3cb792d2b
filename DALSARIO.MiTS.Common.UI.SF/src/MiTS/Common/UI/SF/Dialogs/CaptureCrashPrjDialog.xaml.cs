/*
 * WPF user control code-behind; the constructor only loads the XAML layout through
 * InitializeComponent, nothing else.
 */
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for CaptureCrashPrjDialog.xaml
    /// </summary>
    public partial class CaptureCrashPrjDialog : UserControl
    {
        public CaptureCrashPrjDialog()
        {
            InitializeComponent();
        }
    }
}
