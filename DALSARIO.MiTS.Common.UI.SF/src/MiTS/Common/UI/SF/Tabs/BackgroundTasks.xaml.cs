using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    /// <summary>
    /// Interaction logic for BackgroundTasks.xaml
    /// </summary>
    public partial class BackgroundTasks : UserControl
    {
        /// <summary>
        /// Hosts only the VerificationGrid declared in the XAML.
        /// </summary>
        public BackgroundTasks()
        {
            InitializeComponent();
        }
    }
}
