/*
 * Forwards any change of a result property to the base monitor, except changes to the SnapRounded
 * result.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using System;
using System.ComponentModel;
using System.Windows;

namespace DALSARIO.EW3D.Data.ChangeMonitors
{
    public class ResultsChangedMonitor : ChangeMonitorBase
    {
        public ResultsChangedMonitor(IEW3DResults results, IProjectMonitorData data) : base(data)
        {
            PropertyChangedEventManager.AddListener(results, this, string.Empty);
        }

        public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            //We don't want to get changed when we change the snap-round result, since it's intermediate result
            if ((e as PropertyChangedEventArgs)?.PropertyName == nameof(IEW3DResults.SnapRounded))
            {
                // Returning true reports the event as handled, so the base class never sees it.
                return true;
            }
            return base.ReceiveWeakEvent(managerType, sender, e);
        }
    }
}
