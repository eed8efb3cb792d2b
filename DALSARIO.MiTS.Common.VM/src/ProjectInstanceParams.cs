/*
 * Fixed pair of the background task manager and the change-monitor data that ProjectFactory hands
 * to each new project instance.
 */
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.MiTS.Common.VM
{
    public class ProjectInstanceParams
    {
        public BackgroundTasksManager TaskManager { get; }

        public IProjectMonitorData ChangeMonitor { get; }

        public ProjectInstanceParams(BackgroundTasksManager taskManager, IProjectMonitorData changeMonitor)
        {
            TaskManager = taskManager;
            ChangeMonitor = changeMonitor;
        }
    }
}
