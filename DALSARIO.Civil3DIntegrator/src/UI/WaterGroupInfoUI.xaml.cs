using System.Windows.Controls;

namespace DALSARIO.Civil3DIntegrator.UI
{
    /// <summary>
    /// Interaction logic for WaterGroupInfoUI.xaml
    /// </summary>
    public partial class WaterGroupInfoUI : UserControl
    {
        public WaterGroupInfoUI()
        {
            // The view has no code of its own; it only loads the XAML.
            InitializeComponent();
        }
    }
}
