/*
 * The code-behind only loads the control's XAML.
 */
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Parameters;

public partial class PropertiesEditor : UserControl
{
    public PropertiesEditor()
    {
        InitializeComponent();
    }
}
