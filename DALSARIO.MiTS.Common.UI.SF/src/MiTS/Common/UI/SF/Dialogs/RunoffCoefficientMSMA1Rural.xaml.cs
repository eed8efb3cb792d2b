/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined content, with
 * no added behavior.
 */
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for RunoffCoefficientMSMA1Rural.xaml
    /// </summary>
    public partial class RunoffCoefficientMSMA1Rural : UserControl
    {
        public RunoffCoefficientMSMA1Rural()
        {
            InitializeComponent();
        }
    }
}
