/*
 * Code-behind for a user control that loads its markup and registers one bindable boolean,
 * ShowFileOptions.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    /// <summary>
    /// Interaction logic for TracingView.xaml
    /// </summary>
    public partial class TracingView : UserControl
    {
        public bool ShowFileOptions
        {
            get => (bool)GetValue(ShowFileOptionsProperty);
            set => SetValue(ShowFileOptionsProperty, value);
        }

        /// <summary>
        /// Registered without metadata, so the default is false and a change triggers no callback.
        /// </summary>
        public static readonly DependencyProperty ShowFileOptionsProperty =
            DependencyProperty.Register("ShowFileOptions", typeof(bool), typeof(TracingView));



        public TracingView()
        {
            InitializeComponent();
        }
    }
}
