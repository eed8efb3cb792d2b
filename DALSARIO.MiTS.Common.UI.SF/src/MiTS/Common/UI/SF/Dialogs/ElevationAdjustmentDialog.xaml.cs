/*
 * WPF user control code-behind whose constructor only loads the XAML-defined layout through
 * InitializeComponent, adding no other logic.
 */
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for ElevationAdjustmentDialog.xaml
    /// </summary>
    public partial class ElevationAdjustmentDialog : UserControl
    {
        public ElevationAdjustmentDialog()
        {
            InitializeComponent();
        }
    }
}
