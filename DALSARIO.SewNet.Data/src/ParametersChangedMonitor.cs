/*
 * Watches a project's parameters and reports edits to the project monitor data in two grades. Most
 * edits, such as backup, project info, recommended PEs, node table, long section, reports, QS and
 * sewer or node drawing properties, only call NotifyChange. Edits to design, force main, sewage,
 * pipe types and input limit first clear the project's stored Results and then notify.
 * Subscriptions use the WPF weak event managers, and the helper monitors for pipe types and
 * recommended PEs receive a callback into one of the two paths.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.SewNet.Data.Parameters;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.SewNet.Data
{
    public class ParametersChangedMonitor
    {
        private readonly Project _result;
        private readonly IProjectMonitorData _data;
        /// <summary>
        /// These arrays keep the helper monitors reachable, because the weak event managers do not
        /// keep a listener alive on their own.
        /// </summary>
        private readonly IEnumerable<LayerChangedMonitor> _layerMonitors;
        private readonly IEnumerable<PipeTypeMonitor> _pipeTypes;
        private readonly IEnumerable<RecommendedPEMonitor> _pes;

        public ParametersChangedMonitor(Parameters.Parameters parameters, Project result, IProjectMonitorData data)
        {
            _result = result;
            _data = data;
            // ToArray builds every monitor now; a lazy query would create none until enumerated.
            // Output, long-section and input layers are all covered.
            _layerMonitors =
                (from l in parameters.Output.Layers.Layers.Concat(parameters.Output.LongSection.LonSectLayers.Layers).Concat(parameters.Input.Layers.Layers)
                select new LayerChangedMonitor(l, data)).ToArray();

            // An empty property name subscribes to changes of every property on the source.
            PropertyChangedEventManager.AddHandler(parameters.Backup, OnChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.ProjectInfo, OnChanged, string.Empty);

            _pes = (from t in parameters.RecommendedPEs
                    select new RecommendedPEMonitor(t, () => OnChanged())).ToArray(); ;
            PropertyChangedEventManager.AddHandler(parameters.Output.NodeTable.Entries, OnChanged, string.Empty);

            PropertyChangedEventManager.AddHandler(parameters.Output.LongSection, OnChanged, string.Empty);

            foreach (var r in parameters.Report.All)
                PropertyChangedEventManager.AddHandler(r, OnChanged, string.Empty);

            PropertyChangedEventManager.AddHandler(parameters.Output.QS, OnChanged, string.Empty);

            // Sewer and node drawing properties are watched together, and null entries are
            // skipped.
            foreach (INotifyPropertyChanged r in parameters.Input.Sewer.All.Concat<IDrawingProperty>(parameters.Input.Node.All))
                if (r != null)
                    PropertyChangedEventManager.AddHandler(r, OnChanged, string.Empty);

            // From here on, edits affect the calculation, so stale results are dropped rather than
            // only flagged as changed.
            PropertyChangedEventManager.AddHandler(parameters.Design, OnResultInvalidated, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Design.ForceMain, OnResultInvalidated, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Design.Sewage, OnResultInvalidated, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.PipeTypes, OnResultInvalidated, string.Empty);
            _pipeTypes = (from t in parameters.PipeTypes.Types
                          select new PipeTypeMonitor(t, () => OnResultInvalidated())).ToArray();
            PropertyChangedEventManager.AddHandler(parameters.Input.InputLimit, OnResultInvalidated, string.Empty);
        }

        /// <summary>
        /// The default arguments let this method serve both as an event handler and as a plain
        /// callback from the helper monitors.
        /// </summary>
        private void OnResultInvalidated(object sender = null, EventArgs e = null)
        {
            // Results is cleared before notifying, so listeners reacting to the change already see
            // no results.
            _result.Results = null;
            OnChanged();
        }

        private void OnChanged(object sender = null, EventArgs e = null) => _data.NotifyChange();
    }
    /// <summary>
    /// Forwards property edits of one pipe type, and additions or removals in its diameter list, to
    /// a single callback.
    /// </summary>
    public class PipeTypeMonitor
    {
        private readonly Action _onChanged;

        public PipeTypeMonitor(Data.SewerTypes.PipeType type, Action onChanged)
        {
            this._onChanged = onChanged;
            PropertyChangedEventManager.AddHandler(type, OnChanged, string.Empty);
            CollectionChangedEventManager.AddHandler(type.Diameters, OnChanged);
        }

        void OnChanged(object sender, EventArgs e) => _onChanged();
    }
    /// <summary>
    /// Forwards any property change of one recommended PE entry to the callback; no collection is
    /// watched.
    /// </summary>
    public class RecommendedPEMonitor
    {
        private readonly Action _onChanged;

        public RecommendedPEMonitor(PE.RecommendedPE type, Action onChanged)
        {
            this._onChanged = onChanged;
            PropertyChangedEventManager.AddHandler(type, OnChanged, string.Empty);
        }

        void OnChanged(object sender, PropertyChangedEventArgs e) => _onChanged();
    }
}
