using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SubTab
{
    /// <summary>
    /// Interaction logic for TabControl.xaml
    /// </summary>
    public partial class TabControl : UserControl
    {
        /// <summary>
        /// This class shares its name with the WPF TabControl, and the namespace keeps the two
        /// apart.
        /// </summary>
        public TabControl()
        {
            InitializeComponent();
        }
    }
}
