/*
 * Tracks running background tasks in an observable list that callers only see read-only, routing
 * every add and remove onto the WPF dispatcher thread when one exists. Tasks join at once on
 * BeginTask but leave ten seconds after EndTask. Clearing takes two steps: PrepareClear snapshots
 * the current tasks, and Clear later removes just that snapshot, so tasks begun in between
 * survive.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Application = System.Windows.Application;

namespace DALSARIO.MiTS.Common.Data.Async
{
    public class BackgroundTasksManager
    {
        private readonly ObservableCollection<IBackgroundTask> _tasks;
        /// <summary>
        /// Snapshot filled by PrepareClear and read by Clear, so PrepareClear must run first or
        /// Clear finds no list.
        /// </summary>
        private List<IBackgroundTask> _clearTasks;

        public ReadOnlyObservableCollection<IBackgroundTask> Tasks { get; }

        public BackgroundTasksManager()
        {
            _tasks = new ObservableCollection<IBackgroundTask>();
            Tasks = new ReadOnlyObservableCollection<IBackgroundTask>(_tasks);
        }

        public virtual void BeginTask(IBackgroundTask task)
        {
            if (_tasks.Contains(task)==false)
            {
                Invoke(() => _tasks.Add(task));
            }
        }

        public virtual void EndTask(IBackgroundTask task)
        {
            System.Threading.Timer timer = null;
            // One-shot timer with a due time of 10000 ms and a period of -1, so the callback runs
            // once; the variable is declared before assignment so the lambda can dispose its own
            // timer.
            timer = new System.Threading.Timer((p) =>
            {
                timer.Dispose();
                Invoke(() => _tasks.Remove(task));
            }, null, 10000, -1);
        }

        private void Invoke(System.Action action)
        {
            // With no Application the action runs inline on the caller's thread; BeginInvoke only
            // queues it, so the change lands later.
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                Application.Current.Dispatcher.BeginInvoke(action);
            else
                action.Invoke();
         
        }

        public void Focus()
        {
            RequestFocus?.Invoke(this, System.EventArgs.Empty);
        }

        public event System.EventHandler RequestFocus;

        public void PrepareClear()
        {
            _clearTasks = new List<IBackgroundTask>(_tasks);
        }

        public void Clear()
        {
            foreach (var task in _clearTasks)
            {
                _tasks.Remove(task);
            }
        }
    }
}
