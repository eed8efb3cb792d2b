using System;
using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.Data
{
    /// <summary>
    /// An observable object whose update actions wait while the master parameter is being replaced:
    /// <see cref="QueuedAction"/> runs an action at once, or, while <see cref="IMasterParameter.IsUpdating"/>
    /// is set, queues it (once) until the update ends.
    /// </summary>
    public abstract class QueueUpdateObservableObject : ObservableObject
    {
        private readonly List<Action> _queue = new List<Action>();

        protected QueueUpdateObservableObject(IMasterParameter masterParameter)
        {
            MasterParameter = masterParameter;
            RaisePropertyChanged(nameof(MasterParameter));
        }

        public IMasterParameter MasterParameter { get; }

        [Delegator(nameof(MasterParameter), nameof(IMasterParameter.IsUpdating))]
        public object MasterParameterMonitor => null;

        private bool IsMasterUpdating => MasterParameter?.IsUpdating == true;

        protected void QueuedAction(Action action)
        {
            lock (_queue)
            {
                if (IsMasterUpdating)
                {
                    if (!_queue.Contains(action)) _queue.Add(action);
                    return;
                }
            }
            action();
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName != nameof(MasterParameterMonitor) || IsMasterUpdating) return;

            Action[] pending;
            lock (_queue)
            {
                pending = _queue.ToArray();
                _queue.Clear();
            }
            foreach (var action in pending) action();
        }
    }
}
