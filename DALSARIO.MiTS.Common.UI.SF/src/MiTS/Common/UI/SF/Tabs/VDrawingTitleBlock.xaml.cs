using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    /// <summary>
    /// Interaction logic for VDrawingTitleBlock.xaml
    /// </summary>
    public partial class VDrawingTitleBlock : UserControl
    {
        public VDrawingTitleBlock()
        {
            InitializeComponent();
        }
    }
}
