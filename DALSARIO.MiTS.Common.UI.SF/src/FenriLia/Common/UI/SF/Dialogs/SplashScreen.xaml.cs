using System.Windows;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs;

/// <summary>
///     Interaction logic for SplashScreen.xaml
/// </summary>
public partial class SplashScreen : Window
{
    /// <summary>
    /// Only builds the window declared in SplashScreen.xaml; holds no logic.
    /// </summary>
    public SplashScreen()
    {
        InitializeComponent();
    }
}
