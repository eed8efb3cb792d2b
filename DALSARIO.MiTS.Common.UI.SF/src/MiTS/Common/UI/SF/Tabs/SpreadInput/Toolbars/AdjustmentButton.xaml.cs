namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.Toolbars {
    /// <summary>
    /// Interaction logic for AdjustmentButton.xaml
    /// </summary>
    public partial class AdjustmentButton {
        /// <summary>
        /// Code-behind for the XAML-defined toolbar button; all content and behaviour come from the
        /// markup loaded here.
        /// </summary>
        public AdjustmentButton() {
            InitializeComponent();
        }
    }
}
