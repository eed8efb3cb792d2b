/*
 * Watches one sewer through a weak property-changed subscription. Every property change except
 * `ReverseLabeling` clears the project's stored `Results`, so a result never outlives an edit that
 * could change it. Every change, including `ReverseLabeling`, is still forwarded to the base
 * monitor.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.SewNet.Data.Entities;
using System.ComponentModel;
using PipeType = DALSARIO.SewNet.Data.Entities.Sewer;

namespace DALSARIO.SewNet.Data
{
    public class PipeChangedMonitor : ChangeMonitorBase
    {
        private readonly Project _result;
        private readonly PipeType _pipe;

        public PipeChangedMonitor(PipeType pipe, IProjectMonitorData data, Project result) : base(data)
        {
            _result = result;
            _pipe = pipe;
            PropertyChangedEventManager.AddHandler(pipe, OnPipeChanged, string.Empty);
        }

        private void OnCategoryChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ReceiveWeakEvent(null, sender, e);
        }

        private void OnPipeChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // `ReverseLabeling` is a labelling-only property, so changing it keeps the current
                // results.
                case nameof(PipeType.ReverseLabeling):
                    break;

                default:
                    _result.Results = null;
                    break;
            }

            base.ReceiveWeakEvent(null, sender, e);
        }
    }
}
