/*
 * Code-behind for a user control whose constructor only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Tabs;
using Syncfusion.XlsIO;
using Syncfusion.Windows.Shared;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    /// <summary>
    /// Interaction logic for SpreadInputContainer.xaml
    /// </summary>
    public partial class SpreadInputContainer : UserControl
    {
        public SpreadInputContainer()
        {
            InitializeComponent();
        }
    }
}
