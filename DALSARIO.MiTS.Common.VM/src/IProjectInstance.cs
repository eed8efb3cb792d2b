/*
 * Bundles an open project's data with its background task manager, change monitor and verifiers,
 * so they can be reached through one object.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;

namespace DALSARIO.MiTS.Common.VM
{
    public interface IProjectInstance
    {
        IProject Data { get; }
        BackgroundTasksManager  TaskManager { get; }
        IProjectMonitorData ChangeMonitor{ get; }
        Verifiers Verifiers { get; }
    }
}
