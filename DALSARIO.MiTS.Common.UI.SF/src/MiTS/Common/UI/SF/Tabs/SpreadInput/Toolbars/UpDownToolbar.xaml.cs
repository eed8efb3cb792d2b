namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.Toolbars {
    /// <summary>
    /// Interaction logic for UpDownToolbar.xaml
    /// </summary>
    public partial class UpDownToolbar  {
        /// <summary>
        /// Code-behind for the XAML-defined up/down toolbar.
        /// </summary>
        public UpDownToolbar() {
            InitializeComponent();
        }
    }
}
