/*
 * Base for one item in a batch export. It holds a view model, a user toggle and the formats given
 * to Initialize. Process writes one file into a target folder and first raises ExportStarted. It
 * builds the path from the item name, with characters that are invalid in file names replaced by
 * hyphens, plus the subclass extension. Then it either raises RequestExport so a handler does the
 * work, or runs the view model's own exporter between its BeforeExporting and AfterExporting
 * hooks. An exception raises ExportFailed instead of propagating.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Tabs;

namespace DALSARIO.MiTS.Common.VM.Exporting
{
    public abstract class SimpleBatchExportable<T> : ObservableObject, IBatchExportable
        where T : IExportable
    {
        private ExportFormats _formats;

        public event EventHandler<ExportFailedArgs> ExportFailed;
        public event EventHandler<ExportArgs> ExportStarted;
        public event EventHandler<ExportEventArgs> RequestExport;

        public abstract string Name { get; set; }
        protected abstract string Extension { get; }

        public T ViewModel { get; }

        protected SimpleBatchExportable(T vm)
        {
            ViewModel = vm;
            DoExport = true;
        }

        public bool? DoExport { get => Get<bool?>(); set => Set(value); }

        public virtual object ToolTip => null;

        public virtual bool IsAvailable => true;

        public virtual int NumberToExport => 1;

        /// <summary>
        /// Process passes the stored formats to the exporter, so Initialize must run before
        /// Process.
        /// </summary>
        public virtual void Initialize(ExportFormats formats)
        {
            _formats = formats;
        }

        public virtual ObservableCollection<IBatchExportable> SubItems => new ObservableCollection<IBatchExportable>();

        protected virtual bool SilentExportCondition()
        {
            // With no exporter the view model cannot write itself, so Process raises RequestExport
            // instead.
            return ViewModel.Exporter == null;
        }

        /// <summary>
        /// Each invalid file-name character becomes a hyphen. For example, the name "Plot 1/2" with
        /// extension "png" gives the file name "Plot 1-2.png".
        /// </summary>
        private string CleanName
        {
            get
            {
                var cleanName = Name;
                foreach (var c in Path.GetInvalidFileNameChars())
                {
                    cleanName = cleanName.Replace(c, '-');
                }
                return cleanName;
            }
        }

        protected virtual string FileName => CleanName + $".{Extension}";

        public void Process(string outputFolder)
        {
            // A null DoExport is treated like false, so the item is skipped without raising any
            // event.
            if (!(DoExport ?? false)) return;

            ExportStarted?.Invoke(this, new ExportArgs(Name));
            try
            {
                var fullname = Path.Combine(outputFolder, FileName);

                // In this branch the file is written only if a RequestExport handler is attached;
                // with none, nothing is written and no failure is raised.
                if (SilentExportCondition())
                { RequestExport?.Invoke(this, new ExportEventArgs(fullname)); }
                else
                {
                    ViewModel.BeforeExporting(fullname);
                    ViewModel.Exporter.Initialize(_formats);
                    ViewModel.Exporter.Export(fullname);
                    ViewModel.AfterExporting(fullname);
                }
            }
            catch (Exception e)
            {
                ExportFailed?.Invoke(this, new ExportFailedArgs(Name, e));
            }
        }
    }
}
