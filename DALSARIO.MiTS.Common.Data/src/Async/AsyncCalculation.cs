using System.Threading;
using System.Threading.Tasks;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.Data.Async
{
    /// <summary>
    /// What a running calculation sees: a token that says when it is no longer wanted, and a
    /// description that the task list shows.
    /// </summary>
    public class CalculationContext
    {
        public CalculationContext()
            : this(CancellationToken.None)
        {
        }

        public CalculationContext(CancellationToken cancellationToken)
        {
            CancellationToken = cancellationToken;
        }

        public CancellationToken CancellationToken { get; }

        public virtual string Description { get; set; }
    }

    /// <summary>
    /// A value computed in the background. UpdateValueAsync starts a new calculation and cancels
    /// the running one; IsValueAvailable turns true, with a change notice, when the latest
    /// calculation ends. A calculation that throws gives the default value.
    /// </summary>
    public abstract partial class AsyncCalculation<T> : ObservableObject
    {
        private readonly object _lock = new object();
        private readonly BackgroundTasksManager _manager;
        private CancellationTokenSource _running;
        private T _value;

        protected AsyncCalculation(string name, BackgroundTasksManager manager)
        {
            Name = name;
            _manager = manager;
        }

        public string Name { get; }

        public bool IsValueAvailable
        {
            get => Get<bool>();
            protected set => Set(value);
        }

        protected abstract T Calculate(CalculationContext context);

        public void UpdateValueAsync()
        {
            var cancel = new CancellationTokenSource();
            lock (_lock)
            {
                _running?.Cancel();
                _running = cancel;
            }

            IsValueAvailable = false;
            var task = new CalculationTask(Name, _manager);
            Task.Run(() =>
            {
                T value;
                try
                {
                    value = Calculate(new CalculationContext(cancel.Token) { Description = Name });
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception)
                {
                    value = default;
                }
                finally
                {
                    task.End();
                }

                lock (_lock)
                {
                    if (_running != cancel)
                        return;
                    _value = value;
                    _running = null;
                }

                IsValueAvailable = true;
            });
        }

        /// <summary>
        /// The value, computed here and now with the given context when none is available.
        /// </summary>
        public T GetValue(CalculationContext context = null)
        {
            if (TryGetValue(out var value))
                return value;

            return Calculate(context ?? new CalculationContext());
        }

        public bool TryGetValue(out T value)
        {
            lock (_lock)
            {
                value = _value;
                return IsValueAvailable;
            }
        }

        /// <summary>
        /// Shows one calculation in the task list from its start to its end.
        /// </summary>
        private class CalculationTask : ObservableObject, IBackgroundTask
        {
            private readonly BackgroundTasksManager _manager;

            public CalculationTask(string description, BackgroundTasksManager manager)
            {
                Description = description;
                _manager = manager;
                _manager?.BeginTask(this);
            }

            public string Description { get; }

            public int Progress
            {
                get => Get<int>();
                private set => Set(value);
            }

            public bool IsFinished
            {
                get => Get<bool>();
                private set => Set(value);
            }

            public IBackgroundTask BlockedBy => null;

            public void End()
            {
                Progress = 100;
                IsFinished = true;
                _manager?.EndTask(this);
            }
        }
    }
}
