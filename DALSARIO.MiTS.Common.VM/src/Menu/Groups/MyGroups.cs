/*
 * Ribbon groups for appearance and file actions. AppearanceGroup holds only the skin drop-down.
 * FileGroup starts empty and rebuilds its buttons whenever ProjectState.IsProjectOpen changes.
 * With no project open it shows large New and Open buttons; with one open it shows Save followed
 * by small Open, Save As and Backup buttons. The rebuild is queued on the dispatcher rather than
 * run inside the notification handler.
 */
using DALSARIO.Library.Mvvm.Commands;
using static DALSARIO.Library.Mvvm.ObservableObject;
using DALSARIO.MiTS.Common.Data;

using DALSARIO.MiTS.Common.VM.Menu.Buttons;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DALSARIO.MiTS.Common.VM.Menu.Groups
{
    public class AppearanceGroup : Group
    {
        public AppearanceGroup(SkinButton skin)
        {
            Header = "Appearance";
            Buttons = new ObservableCollection<IRibbonItem>(
                    new IRibbonItem[]
                    {
                        skin,
                    }
                );
        }
    }

    public class FileGroup : Group
    {
        protected readonly SaveButton _save;
        protected readonly NewButton _new;
        protected readonly OpenSplitButton _open;
        protected readonly SaveAsButton _saveAs;
        protected readonly BackupButton _backup;
        protected readonly IDispatcher Dispatcher;

        public FileGroup(ProjectState state, SaveButton save, NewButton bnew, OpenSplitButton open, SaveAsButton saveAs, BackupButton backup, IDispatcher dispatcher)
        {
            _save = save;
            _new = bnew;
            _open = open;
            _saveAs = saveAs;
            _backup = backup;
            Dispatcher = dispatcher;
            Header = "File";
            Buttons = new ObservableCollection<IRibbonItem>();
            State = state;
            // Raised after State is set, so the Delegator path on IsProjectOpen follows this
            // ProjectState.
            RaisePropertyChanged(nameof(State));
        }

        public ProjectState State { get; private set; }

        [Delegator(nameof(State), nameof(State.IsProjectOpen))]
        public bool IsProjectOpen => State.IsProjectOpen;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(IsProjectOpen))
                PopulateGroup();
        }

        protected virtual void PopulateGroup()
        {
            // BeginInvoke queues PopulateButtons on the dispatcher instead of running it during
            // the property-change notification. The method is virtual so subclasses can fill the
            // group differently.
            Dispatcher.BeginInvoke(PopulateButtons);
        }

        private void PopulateButtons()
        {
            // Clearing first means repeated rebuilds never duplicate buttons.
            Buttons.Clear();
            if (!IsProjectOpen)
            {
                // _open appears in both states, so its size is reset on every rebuild: Large here,
                // Small in the open-project branch.
                foreach (var button in new ButtonBase[] { _new, _open })
                {
                    button.ButtonSize = ButtonBase.Size.Large;
                    Buttons.Add(button);
                }
            }
            else
            {
                Buttons.Add(_save);
                foreach (var button in new ButtonBase[] { _open, _saveAs, _backup })
                {
                    button.ButtonSize = ButtonBase.Size.Small;
                    Buttons.Add(button);
                }
            }
        }
    }
}
