/*
 * Hosts a dialog window that creates its own view model, makes it the data context and closes when
 * the view model raises its close-request event.
 */
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs;
using System.Windows;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for ReactivationCodeDialog.xaml
    /// </summary>
    public partial class ReactivationCodeDialog : Window
    {
        private ReactivationCodeDialogVM _dc;
        public ReactivationCodeDialog()
        {
            InitializeComponent();
            _dc = new ReactivationCodeDialogVM();
            DataContext = _dc;
            _dc.RequestCloseDialog += OnRequestCloseDialog;
        }

        void OnRequestCloseDialog(object sender, RequestCloseEventArgs e)
        {
            // Passing the view model's result through DialogResult hands it back to the code that
            // opened the window.
            this.DialogResult = e.DialogResult;
            this.Close();
        }
    }
}
