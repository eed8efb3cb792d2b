using Syncfusion.Windows.Controls.RichTextBoxAdv;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for ParametersContent.xaml
    /// </summary>
    public partial class ParametersContent : UserControl
    {
        public ParametersContent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Kluge to stop the tree scrolling rightwards when you expand nodes
        /// </summary>
        private void TreeViewAdv_RequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            // Every request is swallowed, so this also stops vertical scrolling into view;
            // selected nodes off screen are not revealed automatically.
            e.Handled = true; // suppress the event
        }
    }
}
