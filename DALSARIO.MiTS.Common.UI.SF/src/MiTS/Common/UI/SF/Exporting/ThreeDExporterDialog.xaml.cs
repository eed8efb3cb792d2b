/*
 * Hosts a 3D viewport sized to the primary screen, waits for its render work to complete, then
 * saves the viewport to FileName and closes with DialogResult true. Completion can arrive before
 * or after the window has loaded. If it comes first, a flag defers the export to the Loaded
 * handler; otherwise the export runs directly from the completion handler.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    /// <summary>
    /// Interaction logic for ThreeDExporterDialog.xaml
    /// </summary>
    public partial class ThreeDExporterDialog
    {
        /// <summary>
        /// Set when rendering completes before Loaded, so that OnWindowLoaded performs the export
        /// instead.
        /// </summary>
        private bool _generateDuringWindowShow;
        public ThreeDExporterDialog()
        {
            InitializeComponent();
            View.viewportLayout1.Size = Screen.PrimaryScreen.Bounds.Size;

            Loaded += OnWindowLoaded;
            View.viewportLayout1.GotFocus += (_, _) => View.WorkUnit.WorkCompleted += RenderWorkComplete;
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (_generateDuringWindowShow)
            {
                ExportFunction();
            }
        }

        public string FileName { get; set; }

        public ILogger Logger { get; set; }

        private void ExportFunction()
        {
            // An ExternalException from the export is logged as a warning and shown to the user,
            // and the window still closes with DialogResult true.
            try
            {
                EyeshortExporterHelper.Export(View.viewportLayout1, null, FileName);
            }
            catch (ExternalException ex)
            {
                Logger?.Warning("Export", ex);
                System.Windows.MessageBox.Show("Export fail because the destination file is locked by other process; please ensure that it is not locked before reexport again");
            }
            DialogResult = true;
            Close();
        }

        private void RenderWorkComplete(object sender, EventArgs e)
        {
            if (!IsLoaded)
            {
                _generateDuringWindowShow = true;
                return;
            }
            ExportFunction();
        }
    }
}
