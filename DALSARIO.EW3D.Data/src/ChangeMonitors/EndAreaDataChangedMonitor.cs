/*
 * Builds one EndAreaDefinitionChangedMonitor for each end-area definition and keeps the set
 * matched to the definitions collection as it changes. The mapping field holds those monitors.
 * Each definition is cast to SimpleEndAreaDefinition, so any other IEndAreaDefinition type throws
 * InvalidCastException when mapped.
 */
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;

namespace DALSARIO.EW3D.Data.ChangeMonitors
{
    public class EndAreaDataChangedMonitor : ChangeMonitorBase
    {
        private readonly IReadOnlyObservableCollectionMapping<EndAreaDefinitionChangedMonitor> _monitors;

        public EndAreaDataChangedMonitor(EndAreaData endArea, IProjectMonitorData data) : base(data)
        {
            System.Collections.Specialized.CollectionChangedEventManager.AddListener(
                endArea.EndAreaDefinitions,
                this);
            _monitors = ObservableCollectionMapping.Create<IEndAreaDefinition, EndAreaDefinitionChangedMonitor>(
                endArea.EndAreaDefinitions,
                d => new EndAreaDefinitionChangedMonitor((SimpleEndAreaDefinition)d,
                endArea,
                data));
        }
    }
}
