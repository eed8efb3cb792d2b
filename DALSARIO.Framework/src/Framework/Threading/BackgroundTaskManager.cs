using System;
using System.ComponentModel;
using System.Threading;

namespace DALSARIO.Framework.Threading
{
    /// <summary>
    /// Class BackgroundTaskManager.
    /// </summary>
    public class BackgroundTaskManager<TArg, TResult>
    {
        public BackgroundTaskManager()
        {
        }

        /// <summary>
        /// TaskFunc and CompletionAction must both be set before RunBackgroundTask is called,
        /// because both are invoked without a null check.
        /// </summary>
        public BackgroundTaskManager(Func<TArg, TResult> taskFunc, Action<TResult> completionAction)
        {
            TaskFunc = taskFunc;
            CompletionAction = completionAction;
        }
        /// <summary>
        /// Gets or sets the task method.
        /// </summary>
        /// <value>The task method.</value>
        public Func<TArg, TResult> TaskFunc { get; set; }
        /// <summary>
        /// Gets or sets the completion method.
        /// </summary>
        /// <value>The completion method.</value>
        public Action<TResult> CompletionAction { get; set; }
        /// <summary>
        /// Gets or sets the completion wait handle.
        /// </summary>
        /// <value>The completion wait handle.</value>
        public AutoResetEvent CompletionWaitHandle { get; set; }
        /// <summary>
        /// Gets or sets the worker argument.
        /// </summary>
        /// <value>The worker argument.</value>
        public object WorkerArgument { get; set; }

        /// <summary>
        /// Occurs when [background task started].
        /// </summary>
        public EventHandler<EventArgs> BackgroundTaskStarted;

        /// <summary>
        /// Occurs when [background task completed].
        /// </summary>
        public EventHandler<EventArgs> BackgroundTaskCompleted;

        /// <summary>
        /// A new BackgroundWorker is created on every call. The completion handler runs on the
        /// caller's synchronization context, so it can touch the UI when started from the UI
        /// thread.
        /// </summary>
        public void RunBackgroundTask()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (sender, e) =>
                             e.Result = TaskFunc((TArg)e.Argument);
            worker.RunWorkerCompleted += (sender, e) =>
                                         {
                                             // If TaskFunc threw, reading e.Result throws here
                                             // instead of returning a result.
                                             CompletionAction((TResult)e.Result);
                                             BackgroundTaskCompleted?.Invoke(null, EventArgs.Empty);
                                         };
            // Both events are raised with a null sender.
            BackgroundTaskStarted?.Invoke(null, EventArgs.Empty);
            worker.RunWorkerAsync(WorkerArgument);
        }
    }
}
