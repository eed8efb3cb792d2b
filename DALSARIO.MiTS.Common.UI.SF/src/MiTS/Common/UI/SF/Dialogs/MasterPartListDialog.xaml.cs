/*
 * WPF user control code-behind; the constructor only loads the XAML layout through
 * InitializeComponent, nothing else.
 */
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for MasterPartListDialog.xaml
    /// </summary>
    public partial class MasterPartListDialog : UserControl
    {
        public MasterPartListDialog()
        {
            InitializeComponent();
        }
    }
}
