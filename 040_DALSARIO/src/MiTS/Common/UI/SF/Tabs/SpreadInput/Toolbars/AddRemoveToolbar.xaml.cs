using System.Windows.Controls;
using DALSARIO.MiTS.Common.VM.SpreadInput.Toolbars;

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
