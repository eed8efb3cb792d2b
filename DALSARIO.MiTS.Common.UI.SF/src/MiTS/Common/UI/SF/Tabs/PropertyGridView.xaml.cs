/*
 * WPF user control whose constructor only loads the PropertyGridView markup through
 * InitializeComponent, with no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    /// <summary>
    /// Interaction logic for PropertyGridView.xaml
    /// </summary>
    public partial class PropertyGridView : UserControl
    {
        public PropertyGridView()
        {
            InitializeComponent();
        }
    }
}
