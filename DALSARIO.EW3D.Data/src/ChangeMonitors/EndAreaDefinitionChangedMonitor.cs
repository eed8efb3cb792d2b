/*
 * Watches one simple end-area definition for property changes of any name (the empty property
 * filter). Each change first disposes and removes the cached results in the definition's container
 * on the parent EndAreaData, then passes the event to the base monitor. That order drops stale
 * volumes before anything reacts to the notification.
 */
using System;
using System.ComponentModel;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;

namespace DALSARIO.EW3D.Data.ChangeMonitors
{
    public class EndAreaDefinitionChangedMonitor : ChangeMonitorBase
    {
        private readonly SimpleEndAreaDefinition _definition;
        private readonly EndAreaData _parent;

        public EndAreaDefinitionChangedMonitor(SimpleEndAreaDefinition definition, EndAreaData parent, IProjectMonitorData data)
            : base(data)
        {
            _definition = definition;
            _parent = parent;
            PropertyChangedEventManager.AddListener(definition, this, string.Empty);
        }

        public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            var container = _parent.GetContainerFor(_definition);
            container.Results?.Dispose();
            container.Results = null;
            return base.ReceiveWeakEvent(managerType, sender, e);
        }
    }
}
