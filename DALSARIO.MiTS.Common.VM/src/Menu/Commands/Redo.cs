/*
 * A redo command bound to an action manager: it is executable while the manager reports CanRedo
 * and calls RedoAction when run.
 */
using DALSARIO.Library.ActionsManager;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm.Commands;
using System;
using System.Windows;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class Redo : CommandBase
    {
        private readonly IActionManager _manager;

        public Redo(IActionManager manager)
        {
            _manager = manager;
            // Weak subscriptions let the manager's events reach the command without keeping it
            // alive. Any action or reset may change whether a redo exists, so both only re-query
            // CanExecute.
            WeakEventManager<IActionManager, ActionEventArgs>.AddHandler(manager, nameof(IActionManager.ActionOccurred), OnActionOccurred);
            WeakEventManager<IActionManager, EventArgs>.AddHandler(manager, nameof(IActionManager.OnReset), OnReset);
        }

        public override object ToolTip => "CTRL+Y";

        public override bool CanExecuteCommand()
        {
            return _manager.CanRedo;
        }

        public override void ExecuteCommand()
        {
            _manager.RedoAction();
        }
        private void OnReset(object sender, EventArgs e)
        {
            RaiseCanExecuteChanged();
        }

        private void OnActionOccurred(object sender, DALSARIO.Library.ActionsManager.ActionEventArgs e)
        {
            RaiseCanExecuteChanged();
        }
    }
    
}
