/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.Toolbars
{
    public partial class AddRemoveToolbar : UserControl
    {
        public AddRemoveToolbar()
        {
            InitializeComponent();
        }
    }
}
