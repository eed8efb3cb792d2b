/*
 * Undo menu command that forwards to the action manager and is enabled while the manager reports
 * CanUndo.
 */
using System;
using System.Windows;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class Undo : CommandBase
    {
        private readonly IActionManager _manager;

        public Undo(IActionManager manager)
        {
            _manager = manager;
            // Weak subscriptions keep the manager from holding this command alive. After any
            // action or reset, the command asks for CanUndo again through CanExecuteChanged.
            WeakEventManager<IActionManager, DALSARIO.Library.ActionsManager.ActionEventArgs>.AddHandler(manager, "ActionOccurred", OnActionOccurred);
            WeakEventManager<IActionManager, EventArgs>.AddHandler(manager, "OnReset", OnReset);
        }

        public override object ToolTip => "CTRL + Z";

        public override bool CanExecuteCommand()
        {
            return _manager.CanUndo;
        }

        public override void ExecuteCommand()
        {
            _manager.UndoAction();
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
