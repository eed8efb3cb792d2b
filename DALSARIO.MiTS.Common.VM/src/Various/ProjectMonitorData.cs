/*
 * Tracks unsaved changes to a project: NotifyChange marks it dirty and stamps the local time, and
 * OnSaved clears the flag but keeps LastChange. Both properties can be set only through these two
 * methods.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.MiTS.Common.VM.Various
{
    public class ProjectMonitorData : ObservableObject, IProjectMonitorData
    {
        public void NotifyChange()
        {
            IsDirty = true;
            LastChange = DateTime.Now;
        }

        public void OnSaved()
        {
            IsDirty = false;
        }

        public bool IsDirty
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public DateTime LastChange
        {
            get { return Get<DateTime>(); }
            private set { Set(value); }
        }
    }
}
