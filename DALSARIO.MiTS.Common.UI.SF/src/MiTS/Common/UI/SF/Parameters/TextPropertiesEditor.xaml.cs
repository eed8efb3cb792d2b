/*
 * Loads the XAML and hides the "Height" property from its property grid.
 */
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Parameters;

public partial class TextPropertiesEditor : UserControl
{
    public TextPropertiesEditor()
    {
        InitializeComponent();
        PropertyGrid.HidePropertiesCollection.Add("Height");
    }
}
