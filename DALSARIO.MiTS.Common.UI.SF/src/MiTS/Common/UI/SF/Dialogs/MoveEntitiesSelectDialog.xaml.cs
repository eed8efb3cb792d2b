/*
 * Code-behind for a WPF user control; its constructor only loads the layout and bindings declared
 * in XAML.
 */
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for MoveEntitiesSelectDialog.xaml
    /// </summary>
    public partial class MoveEntitiesSelectDialog : UserControl
    {
        public MoveEntitiesSelectDialog()
        {
            InitializeComponent();
        }
    }
}
