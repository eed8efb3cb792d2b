/*
 * Code-behind for a user control whose constructor only loads its XAML markup and adds no other
 * logic.
 */
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs.Import
{
    /// <summary>
    ///     Interaction logic for DrawingSelectionControl.xaml
    /// </summary>
    public partial class DrawingSelectionControl : UserControl
    {
        public DrawingSelectionControl()
        {
            InitializeComponent();
        }
    }
}
