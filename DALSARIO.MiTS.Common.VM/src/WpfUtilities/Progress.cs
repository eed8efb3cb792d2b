using System;
using System.Threading;
using System.Threading.Tasks;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.VM.WpfUtilities
{
    /// <summary>
    /// Runs monitored work on a worker thread while a progress display is shown; the task fails
    /// with the work's exception.
    /// </summary>
    public interface IProgress
    {
        Task Monitor(IProgressMonitored monitored);
    }

    /// <summary>
    /// The progress display's view model: the dialog service shows it while the work runs, and it
    /// asks to be closed when the work is over.
    /// </summary>
    public class Progress : ObservableObject, IProgress
    {
        private readonly IDialogService _dialogService;
        private readonly ILogger _logger;

        public Progress(IDialogService dialogService, ILogger logger)
        {
            _dialogService = dialogService;
            _logger = logger;
        }

        public string Description
        {
            get => Get<string>();
            set => Set(value);
        }

        public event EventHandler CloseRequested;

        public Task Monitor(IProgressMonitored monitored)
        {
            var context = new ProgressContext(this);
            var task = Task.Run(() =>
            {
                try
                {
                    monitored.Execute(context);
                }
                catch (Exception e)
                {
                    _logger?.Error("Progress", e);
                    throw;
                }
                finally
                {
                    CloseRequested?.Invoke(this, EventArgs.Empty);
                }
            });
            _dialogService?.ShowProgress(this);
            return task;
        }

        /// <summary>
        /// Passes each description on to the display.
        /// </summary>
        private class ProgressContext : CalculationContext
        {
            private readonly Progress _progress;

            public ProgressContext(Progress progress) : base(CancellationToken.None)
            {
                _progress = progress;
            }

            public override string Description
            {
                get => _progress.Description;
                set => _progress.Description = value;
            }
        }
    }

    /// <summary>
    /// Monitored work given as a delegate.
    /// </summary>
    public class SimpleProgressMonitored : IProgressMonitored
    {
        private readonly Action _action;
        private readonly string _description;

        public SimpleProgressMonitored(Action action, string description = null)
        {
            _action = action;
            _description = description;
        }

        public void Execute(CalculationContext context)
        {
            if (_description != null)
                context.Description = _description;
            _action();
        }
    }

    /// <summary>
    /// Monitored work that gives a result, read from Result once the work is over.
    /// </summary>
    public class SimpleProgressMonitored<T> : IProgressMonitored
    {
        private readonly Func<T> _function;
        private readonly string _description;

        public SimpleProgressMonitored(Func<T> function, string description = null)
        {
            _function = function;
            _description = description;
        }

        public T Result { get; private set; }

        public void Execute(CalculationContext context)
        {
            if (_description != null)
                context.Description = _description;
            Result = _function();
        }
    }

    public static class TaskExtensions
    {
        /// <summary>
        /// Calls the handler with the task's exception when it fails.
        /// </summary>
        public static Task OnFailed(this Task task, Action<Exception> handler)
        {
            return task.ContinueWith(t => handler(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
