namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.Toolbars {
    /// <summary>
    /// Interaction logic for RemoveButton.xaml
    /// </summary>
    public partial class RemoveButton {
        /// <summary>
        /// Code-behind for the XAML-defined remove button; InitializeComponent builds the visual
        /// tree from markup.
        /// </summary>
        public RemoveButton() {
            InitializeComponent();
        }
    }
}
