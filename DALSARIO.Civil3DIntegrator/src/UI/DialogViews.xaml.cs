using System.Windows;

namespace DALSARIO.Civil3DIntegrator.UI
{
    /// <summary>
    /// The data templates of the dialog view models, merged into each DialogWindow's resources.
    /// </summary>
    public partial class DialogViews : ResourceDictionary
    {
        public DialogViews()
        {
            InitializeComponent();
        }
    }
}
