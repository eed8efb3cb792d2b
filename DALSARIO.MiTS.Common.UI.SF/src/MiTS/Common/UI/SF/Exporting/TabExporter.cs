/*
 * Forwards all exporting to the exporter of the selected tab, whose Content must implement
 * IExportable and whose Exporter must also be an IBatchExporter. The formats from the last
 * Initialize call are kept, so whenever SelectedItem changes to a non-null tab, that tab's
 * exporter is initialized with them as well. Before the first Initialize call, switching tabs
 * initializes nothing. The save dialog options are read from the selected tab's exporter each time
 * they are accessed.
 */
using System.ComponentModel;
using System.Windows.Controls;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Exporting;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;


namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public class TabExporter : ExporterBase
    {
        private ExportFormats _formats;
        public TabExporter()
        {
            
        }

        public override FileDialogOptions SaveDialogOptions => CurrentExporter.SaveDialogOptions;

        public TabItem SelectedItem
        {
            get => Get<TabItem>();
            set => Set(value);
        }

        private IExporter CurrentExporter => ((IExportable)SelectedItem.Content).Exporter;

        protected override void ExportingFunc(string file)
        {
            ((IBatchExporter)CurrentExporter).Export(file);
        }

        public override void Initialize(ExportFormats formats)
        {
            _formats = formats;
            if (SelectedItem != null)
                ((IBatchExporter)CurrentExporter).Initialize(_formats);
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(SelectedItem) && SelectedItem != null && _formats != null)
            {
                ((IBatchExporter)CurrentExporter).Initialize(_formats);
            }
        }
    }
}
