/*
 * Shows the Word document built from an ITextualReportVM DataContext in a viewer. A DataContext
 * change, or a PropertyChanged for "Document" on the view model, runs LoadDocument. LoadDocument
 * builds a TextualReportContainer and generates the document on a background task. The
 * continuation returns to the UI thread, registers an exporter and a printer, and loads the
 * document into the viewer at once or on the next Loaded event.
 */
using DALSARIO.MiTS.Common.UI.SF.Exporting;
using DALSARIO.MiTS.Common.UI.SF.Print;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Tabs;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.DocIO.DLS;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    /// <summary>
    /// Interaction logic for TextualReport.xaml
    /// </summary>
    public partial class TextualReport : UserControl
    {
        private TextualReportContainer _container;

        public TextualReport()
        {
            InitializeComponent();
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Loaded can fire more than once. Each time, the exporter and printer are registered again
        /// if a container exists, since they may have been set up while the control was not loaded.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if(_container != null)
            {
                var exporter = new WordReportExporter(_container.GetFile, _container.GetPDFStream);
                exporter.LoggerProps = (this.DataContext as ILoggerElement)?.LoggerProps;
                ContentProperties.SetExporter(this, exporter);

                ContentProperties.SetPrinter(this, new RichTextBoxPrinter(viewer));
            }
        }

        private void Unload()
        {
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Moves the PropertyChanged subscription from the old view model to the new one and
            // loads the new document. A DockingManager property changing to null also triggers
            // Unload.
            if (e.Property == DataContextProperty)
            {
                var tr = e.OldValue as ITextualReportVM;
                if (tr != null)
                {
                    tr.PropertyChanged -= OnOutputChanged;
                    this.Dispatcher.Invoke(Unload);
                }
                tr = e.NewValue as ITextualReportVM;
                if (tr != null)
                {
                    tr.PropertyChanged += OnOutputChanged;
                    this.Dispatcher.Invoke(LoadDocument);
                }
            }
            else if (e.Property.Name == "DockingManager" && (e.NewValue == null))
                this.Dispatcher.Invoke(Unload);
        }

        private void OnOutputChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change to the Document property reloads; other property changes are ignored.
            if (e.PropertyName == "Document")
            {
                this.Dispatcher.Invoke(LoadDocument);
            }
        }

        // Loads a new document onto the container.
        private void LoadDocument()
        {
            Unload();
            var doc = this.DataContext as ITextualReportVM;
            if (doc == null || doc.Document == null)
                return;

            // A new container is built for each load, so the document is generated again from the
            // view model rather than reused.
            _container = new TextualReportContainer(doc.Document);
            // ContinueWith runs OnDocLoaded on a pool thread, which is why OnDocLoaded marshals
            // its work to the dispatcher.
            Task.Factory.StartNew(_container.GetDocument).ContinueWith(OnDocLoaded);
        }

        private void OnDocLoaded(Task<WordDocument> t)
        {
            var doc = t.Result;
            this.Dispatcher.Invoke(() =>
            {
                // Exporter and printer are only registered while loaded; otherwise OnLoaded
                // registers them when the control is loaded.
                if(this.IsLoaded)
                {
                    var exporter = new WordReportExporter(_container.GetFile, _container.GetPDFStream);
                    exporter.LoggerProps = (this.DataContext as ILoggerElement)?.LoggerProps;
                    ContentProperties.SetExporter(this, exporter);
                    ContentProperties.SetPrinter(this, new RichTextBoxPrinter(viewer));
                }
                if (this.IsLoaded)
                {
                    DoLoad(doc);
                }
                else
                {
                    // A one-shot handler: it loads the document on the first Loaded event and then
                    // removes itself, so later Loaded events do not load it again.
                    RoutedEventHandler handler = null;
                    handler = (o, ev) =>
                    {
                        DoLoad(doc);
                        this.Loaded -= handler;
                    };
                    this.Loaded += handler;
                }
            });
        }

        private void DoLoad(WordDocument doc)
        {
            // Invoke runs synchronously when already on the UI thread, as it is when called from
            // OnDocLoaded.
            this.Dispatcher.Invoke(() =>
            {
                viewer.LoadAsync(doc);
            });
        }
    }
}
