/*
 * Groups several exportables under one name so they act as a single item in the batch export tree.
 * Selection state is the aggregate of the children, work calls are forwarded to every child, and
 * the children's started and failed events are re-raised with the group name prefixed to the
 * source.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Exporting
{
    public class CompositeExportable : ObservableObject, IBatchExportable
    {
        public CompositeExportable(string name, params IBatchExportable[] exportables)
        {
            Name = name;
            SubItems = new ObservableCollection<IBatchExportable>(exportables);

            RaisePropertyChanged(nameof(SubItems));

            foreach (var i in SubItems)
            {
                // Only the items passed to the constructor are subscribed here.
                i.ExportStarted += OnItemStarted;
                i.ExportFailed += OnItemFailed;
            }
        }

        [Delegator(nameof(SubItems), "**items**", nameof(DoExport))]
        public bool? DoExport
        {
            get
            {
                // With no available children the group reports false.
                if (!IsAvailable) return false;

                // Unavailable children are included here, so [true, false] gives null and [true,
                // true] gives true.
                var x = SubItems.Select(i => i.DoExport).Distinct();
                if (x.CountEquals(1)) return x.Single();
                else return null;
            }
            set
            {
                // Only available children are changed, and a null value is passed on to them as
                // given.
                foreach (var i in SubItems.Where(i => i.IsAvailable))
                    i.DoExport = value;
                RaisePropertyChanged();
            }
        }

        public virtual int NumberToExport =>
            SubItems.Distinct().Sum(i => i.NumberToExport);

        public bool IsAvailable => SubItems.Any(i => i.IsAvailable);

        public string Name { get; set; }
        public ObservableCollection<IBatchExportable> SubItems { get; }

        public virtual void Process(string outputFolder)
        {
            // Forwards to every child without checking DoExport at this level.
            foreach (var e in SubItems)
                e.Process(outputFolder);
        }

        public virtual void Initialize(ExportFormats formats)
        {
            foreach (var e in SubItems)
                e.Initialize(formats);
        }

        /// <summary>
        /// Handlers go straight to the children, so the group itself never raises this event.
        /// </summary>
        public virtual event EventHandler<ExportEventArgs> RequestExport
        {
            add
            {
                foreach (var e in SubItems)
                    e.RequestExport += value;
            }
            remove
            {
                foreach (var e in SubItems)
                    e.RequestExport -= value;
            }
        }

        protected void RaiseExportStarted()
        {
            ExportStarted?.Invoke(this, new ExportArgs(Name));
        }

        public event EventHandler<ExportArgs> ExportStarted;

        protected void RaiseExportFailed(Exception e)
        {
            ExportFailed?.Invoke(this, new ExportFailedArgs(Name, e));
        }

        public event EventHandler<ExportFailedArgs> ExportFailed;
        public object ToolTip { get; }

        private void OnItemFailed(object sender, ExportFailedArgs e)
        {
            ExportFailed?.Invoke(this, new ExportFailedArgs(AttachSource(e.Source), e.Exception));
        }

        private void OnItemStarted(object sender, ExportArgs e)
        {
            ExportStarted?.Invoke(this, new ExportArgs(AttachSource(e.Source)));
        }

        /// <summary>
        /// For Name "Report" and child source "Table" this gives "Report &gt; Table"; nested groups
        /// repeat the prefix.
        /// </summary>
        private string AttachSource(string source) => Name + " > " + source;
    }
}
