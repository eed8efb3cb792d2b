using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>A small window that shows the description of the running work while it runs.</summary>
    public class ProgressDialog : Window
    {
        public ProgressDialog()
        {
            // The window sizes itself to its content. MinWidth keeps it from shrinking to fit a
            // short description.
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.ToolWindow;
            var text = new TextBlock { Margin = new Thickness(12), MinWidth = 250 };
            // The path is resolved against the DataContext. Without one, the text stays empty.
            text.SetBinding(TextBlock.TextProperty, new Binding("Description"));
            Title = "Progress";
            // The bar is indeterminate, so no amount of progress is shown.
            Content = new StackPanel { Children = { text, new ProgressBar { IsIndeterminate = true, Height = 16, Margin = new Thickness(12, 0, 12, 12) } } };
        }
    }
}
