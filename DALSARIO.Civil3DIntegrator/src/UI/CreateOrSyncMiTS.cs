using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.Civil3DIntegrator.UI
{
    /// <summary>
    /// Asks whether to create a new project file or to pick an existing one to sync with; Create
    /// is offered only when the caller allows it.
    /// </summary>
    public class CreateOrSyncMiTS : Window
    {
        public CreateOrSyncMiTS(bool canCreateMiTSFile)
        {
            Title = "MiTS project file";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = "The MiTS project file of this drawing is not found.", Margin = new Thickness(4) });
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            // Create is shown but disabled when the caller does not allow it.
            buttons.Children.Add(Choice("Create new", CreateSyncEnum.Create, canCreateMiTSFile));
            buttons.Children.Add(Choice("Sync with existing", CreateSyncEnum.Sync, true));
            buttons.Children.Add(Choice("Cancel", CreateSyncEnum.Cancel, true));
            panel.Children.Add(buttons);
            Content = panel;
        }

        /// <summary>
        /// Cancel by default, so closing the window without a button leaves Cancel.
        /// </summary>
        public CreateSyncEnum CreateSyncResult { get; private set; } = CreateSyncEnum.Cancel;

        private Button Choice(string text, CreateSyncEnum result, bool enabled)
        {
            var button = new Button { Content = text, IsEnabled = enabled, MinWidth = 75, Margin = new Thickness(4) };
            button.Click += (sender, args) =>
            {
                CreateSyncResult = result;
                // Setting DialogResult closes the window; it is valid only when the window was
                // opened with ShowDialog. Cancel gives false, the other choices true.
                DialogResult = result != CreateSyncEnum.Cancel;
            };
            return button;
        }
    }
}
