/*
 * Code-behind for a WPF user control that adds no logic beyond loading its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for NrItemsDialog.xaml
    /// </summary>
    public partial class NrItemsDialog : UserControl
    {
        public NrItemsDialog()
        {
            InitializeComponent();
        }
    }
}
