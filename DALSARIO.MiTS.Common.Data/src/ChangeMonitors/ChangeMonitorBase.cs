/*
 * Forwards every weak event it receives to the shared project monitor data as a change
 * notification, and reports the event as handled.
 */
using System;
using System.Windows;

namespace DALSARIO.MiTS.Common.Data.ChangeMonitors
{
    public abstract class ChangeMonitorBase : IWeakEventListener
    {
        private readonly IProjectMonitorData _data;

        protected ChangeMonitorBase(IProjectMonitorData data)
        {
            _data = data;
        }

        public virtual bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            _data.NotifyChange();
            return true;
        }
    }
}
