using System;
using System.Collections.Generic;
using DALSARIO.Library.ActionsManager;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    /// <summary>
    /// Follows an action manager: IsInAction is true from the start of an action until it has
    /// occurred, and work queued meanwhile runs, in order, once it is over.
    /// </summary>
    public class ActionMonitor : ObservableObject, IActionMonitor
    {
        private readonly Queue<Action> _afterAction = new Queue<Action>();

        public ActionMonitor(IActionManager manager)
        {
            manager.ActionStarted += (s, e) => IsInAction = true;
            manager.ActionOccurred += (s, e) => Finish();
        }

        public bool IsInAction
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public void ExecuteAfterAction(Action action)
        {
            if (IsInAction)
                _afterAction.Enqueue(action);
            else
                action();
        }

        private void Finish()
        {
            IsInAction = false;
            while (_afterAction.Count > 0)
                _afterAction.Dequeue()();
        }
    }
}
