using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for ParameterDialog.xaml
    /// </summary>
    public partial class ParameterDialog : UserControl
    {
        /// <summary>
        /// Only loads the XAML; this class holds no logic of its own.
        /// </summary>
        public ParameterDialog()
        {
            InitializeComponent();
        }
    }
}
