/*
 * Groups several undoable actions into one and runs each pass inside the entities monitor's
 * BatchUpdate call. Execute and Redo run the actions in list order, Undo runs them backwards, and
 * null entries are skipped in every pass.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class BatchUpdateMonitorAction<T>
        : IAction
        where T : INotifyPropertyChanged
    {
        private readonly EntitiesMonitor<T> _entitiesMonitor;
        private readonly List<IAction> _actions;

        public BatchUpdateMonitorAction(EntitiesMonitor<T> entitiesMonitor, params IAction[] actions)
            : this(entitiesMonitor, actions.ToList())
        {
        }

        public BatchUpdateMonitorAction(EntitiesMonitor<T> entitiesMonitor, List<IAction> actions)
        {
            _entitiesMonitor = entitiesMonitor;
            // The list is kept by reference, so actions added to it later take part in every
            // following Execute, Undo and Redo.
            _actions = actions;
        }

        public void Execute()
        {
            _entitiesMonitor.BatchUpdate(() =>
            {
                foreach (var a in _actions)
                    a?.Execute();
            });
        }

        public void Undo()
        {
            _entitiesMonitor.BatchUpdate(() =>
            {
                // Undo runs the actions in the reverse order of Execute, so a grouped action may
                // rely on the result of an earlier one.
                for (int i = _actions.Count - 1; i >= 0; i--)
                    _actions[i]?.Undo();
            });
        }

        public void Redo()
        {
            Execute();
        }
    }
}
