/*
 * Code-behind for a WPF user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace DALSARIO.Networks.UI.Parameters
{
    public partial class KeyPlanSummaryControl : UserControl
    {
        public KeyPlanSummaryControl()
        {
            InitializeComponent();
        }
    }
}
