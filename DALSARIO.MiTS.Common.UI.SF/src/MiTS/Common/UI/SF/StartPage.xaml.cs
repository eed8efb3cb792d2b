using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>
    /// The start page that the main window shows while no project is open.
    /// </summary>
    public partial class StartPage : UserControl
    {
        public StartPage()
        {
            InitializeComponent();
        }
    }
}
