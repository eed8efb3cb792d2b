using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for PointsEditor.xaml
    /// </summary>
    public partial class PointsEditor : UserControl
    {
        /// <summary>
        /// Only loads the XAML; this class holds no logic of its own.
        /// </summary>
        public PointsEditor()
        {
            InitializeComponent();
        }
    }
}
