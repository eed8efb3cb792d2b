/*
 * Ribbon button view-models that pair a command with a label, an icon key and a size, and derive
 * IsSelected or IsVisible from observable state. Most buttons only hand their command to the
 * Button base. The others keep a reference to ProjectState, to their command or to the docking
 * container and declare Delegator paths, so that a change anywhere along a path re-evaluates the
 * derived property. Input buttons are selected when ProjectState.InputVM's current mode has the
 * expected type, and sub-input buttons show only while a parent input mode of type TP is active.
 * The two measure commands follow the active document's measure view-model, mirror its IsActive
 * flag and toggle it when executed.
 */
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DALSARIO.MiTS.Common.VM.Menu.Buttons
{
    /// <summary>
    /// Small button whose label and icon come from the SelectionCommand and whose selected state
    /// follows that command's IsActive.
    /// </summary>
    public class SelectionButton : Button
    {
        private SelectionCommand SelectionCommand { get; }

        public SelectionButton(SelectionCommand command) : base(command)
        {
            Label = command.Label;
            IconKey = command.IconKey;
            ButtonSize = Size.Small;
            SelectionCommand = command;
            // A get-only auto-property raises nothing when assigned, so the notification is raised
            // by hand; the Delegator path on IsSelected can then follow the command.
            RaisePropertyChanged(nameof(SelectionCommand));
        }

        [Library.Mvvm.ObservableObject.Delegator(nameof(SelectionCommand), nameof(SelectionCommand.IsActive))]
        public override bool IsSelected => SelectionCommand.IsActive;
    }

    /// <summary>
    /// Shares SaveButton's icon key but runs the BIMSave command under its own label.
    /// </summary>
    public class BIMSaveButton : Button
    {
        public BIMSaveButton(BIMSave command) : base(command)
        {
            Label = "BIM Export";
            IconKey = "AppMenu_save";
        }
    }

    /// <summary>
    /// The SubInputCommand hands two arguments to its lambda, and only the second, the parent mode
    /// of type TP, reaches vmFactory. TPI serves only as a type argument of that command.
    /// </summary>
    public class AddRemoveVertexButton<T, TP, TPI> : SubInputButton<AddRemoveCornerVM<T, TP>, TP> where T : Data.Entities.IPolygonShape where TP : IPolygonInputSelectionVM<T>, VM.Tabs.IInputMode, IParentInputMode where TPI : class, IProjectInstance
    {
        public AddRemoveVertexButton(ProjectState state, Func<TP, AddRemoveCornerVM<T, TP>>
            vmFactory) : base(state, new SubInputCommand<TP, AddRemoveCornerVM<T, TP>, TPI>(state, (p, i) => vmFactory.Invoke(i)))
        {
            Label = "Add/Remove Vertex";
            IconKey = "MenuButton_AddRemoveVertex";
        }
    }

    public class BackupButton : Button
    {
        public BackupButton(Backup command) : base(command)
        {
            Label = "Backup";
            IconKey = "AppMenu_backup";
        }
    }

    public class BatchExportButton : Button
    {
        public BatchExportButton(BatchExportCommand command) : base(command)
        {
            Label = "Batch Export";
            IconKey = "batchExport";
        }
    }

    public class ExportButton : Button
    {
        /// <summary>
        /// Adapts the ExportCommand into a ConditionalCommand that calls CanExecute and Execute
        /// with a null parameter.
        /// </summary>
        private static ConditionalCommand Wrap(ExportCommand command)
        {
            ConditionalCommand newCommand = new ConditionalCommand(() => command.CanExecute(null), () => command.Execute(null));
            // Without this forwarding the wrapper would never learn that the export command's
            // availability changed, and the button's enabled state would go stale.
            command.CanExecuteChanged += (o, e) => newCommand.RaiseCanExecuteChanged();
            return newCommand;
        }

        public ExportButton(ExportCommand command) : base(Wrap(command))
        {
            Label = "Export";
            IconKey = "export";
        }
    }

    /// <summary>
    /// Base for buttons that start an input mode of type M through an IInputCommand.
    /// </summary>
    public class InputButton<C, M> : Button where C : VM.Commands.Input.IInputCommand<M> where M : IInputMode
    {
        protected ProjectState State { get; set; }

        protected InputButton(ProjectState state, C command) : base(command)
        {
            State = state;
            // Raised because the auto-property setter raises nothing; the Delegator path on
            // IsSelected needs it to start tracking State.
            RaisePropertyChanged(nameof(State));
        }

        /// <summary>
        /// The path covers State, its InputVM and that VM's InputMode, so switching modes
        /// re-evaluates selection. A null InputVM gives false.
        /// </summary>
        [Library.Mvvm.ObservableObject.Delegator(nameof(State), nameof(State.InputVM), nameof(InputVM.InputMode))]
        public override bool IsSelected => State.InputVM?.InputMode is M;
    }

    /// <summary>
    /// Follows the docking container's active document. When that document is IMeasurable, its
    /// MeasureAreaVM becomes ViewModel. Otherwise ViewModel is null and the command cannot execute.
    /// </summary>
    public class MeasureAreaCommand : ObservableCommand
    {
        /// <summary>
        /// The as-cast yields null for documents that are not IMeasurable, and the ?. chain yields
        /// null while the container has no ViewModel.
        /// </summary>
        [Library.Mvvm.ObservableObject.Delegator(nameof(Docking), nameof(DockingVMContainer.ViewModel), nameof(DockingVMContainer.ViewModel.ActiveDocument))]
        private IMeasurable? ActiveTab => Docking?.ViewModel?.ActiveDocument as IMeasurable;

        [Library.Mvvm.ObservableObject.Delegator(nameof(ActiveTab), nameof(IMeasurable.MeasureAreaVM))]
        public MeasureAreaVM? ViewModel => ActiveTab?.MeasureAreaVM;

        public override object ToolTip => "Shortcut: 'AA'";

        public MeasureAreaCommand(DockingVMContainer docking)
        {
            Docking = docking;
            RaisePropertyChanged(nameof(Docking));
        }

        private DockingVMContainer Docking { get; }

        [Library.Mvvm.ObservableObject.Delegator(nameof(ViewModel))]
        public bool IsAvailable => ViewModel != null;

        /// <summary>
        /// Stored flag that OnMyPropertyChanged keeps equal to IsVMActive, so the button can bind
        /// to a plain observable value.
        /// </summary>
        public bool IsActive
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// False when there is no view-model. Its path fires both when the active document changes
        /// and when the view-model's own IsActive changes.
        /// </summary>
        [Library.Mvvm.ObservableObject.Delegator(nameof(ViewModel), nameof(IsActive))]
        private bool IsVMActive => ViewModel?.IsActive ?? false;

        /// <summary>
        /// Turns derived notifications into effects: an IsVMActive change is copied into IsActive,
        /// and an IsAvailable change raises CanExecuteChanged so bound controls query CanExecute
        /// again.
        /// </summary>
        protected override void OnMyPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(IsVMActive))
            {
                IsActive = IsVMActive;
            }
            else if (args.PropertyName == nameof(IsAvailable))
            {
                RaiseCanExecuteChanged();
            }
        }

        public override bool CanExecute(object? parameter)
        {
            return IsAvailable;
        }

        public override void Execute(object? parameter)
        {
            // The view-model is read once so both assignments act on the same instance even if the
            // active document changes meanwhile.
            MeasureAreaVM? vm = ViewModel;
            if (vm != null)
            {
                // IsActive takes the negated state before the view-model is toggled, so both end
                // equal. For example, vm.IsActive false sets IsActive to true, then vm.IsActive
                // becomes true.
                IsActive = !vm.IsActive;
                vm.IsActive = !vm.IsActive;
            }
        }
    }

    /// <summary>
    /// Keeps the typed command so the Delegator path on IsSelected can reach
    /// MeasureAreaCommand.IsActive.
    /// </summary>
    public class MeasureAreaButton : Button
    {
        private MeasureAreaCommand MyCommand { get; }

        public MeasureAreaButton(MeasureAreaCommand command) : base(command)
        {
            MyCommand = command;
            RaisePropertyChanged(nameof(MyCommand));
            IconKey = "MenuButton_Measure";
            Label = "Measure Area";
        }

        [Library.Mvvm.ObservableObject.Delegator(nameof(MyCommand), nameof(MyCommand.IsActive))]
        public override bool IsSelected => MyCommand.IsActive;
    }

    /// <summary>
    /// Same structure as MeasureAreaCommand, but bound to the active document's MeasureVM and to
    /// the 'DI' shortcut tooltip.
    /// </summary>
    public class MeasureCommand : ObservableCommand
    {
        [Library.Mvvm.ObservableObject.Delegator(nameof(Docking), nameof(DockingVMContainer.ViewModel), nameof(DockingVMContainer.ViewModel.ActiveDocument))]
        private IMeasurable? ActiveTab => Docking?.ViewModel?.ActiveDocument as IMeasurable;

        [Library.Mvvm.ObservableObject.Delegator(nameof(ActiveTab), nameof(IMeasurable.MeasureVM))]
        public MeasureVM? ViewModel => ActiveTab?.MeasureVM;

        public override object ToolTip => "Shortcut: 'DI'";

        public MeasureCommand(DockingVMContainer docking)
        {
            Docking = docking;
            RaisePropertyChanged(nameof(Docking));
        }

        private DockingVMContainer Docking { get; }

        [Library.Mvvm.ObservableObject.Delegator(nameof(ViewModel))]
        public bool IsAvailable => ViewModel != null;

        public bool IsActive
        {
            get => Get<bool>();
            set => Set(value);
        }

        [Library.Mvvm.ObservableObject.Delegator(nameof(ViewModel), nameof(IsActive))]
        private bool IsVMActive => ViewModel?.IsActive ?? false;

        protected override void OnMyPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(IsVMActive))
            {
                IsActive = IsVMActive;
            }
            else if (args.PropertyName == nameof(IsAvailable))
            {
                RaiseCanExecuteChanged();
            }
        }

        public override bool CanExecute(object? parameter)
        {
            return IsAvailable;
        }

        public override void Execute(object? parameter)
        {
            // As in MeasureAreaCommand, IsActive is set to the negated state first, then the
            // view-model is toggled, leaving both equal.
            MeasureVM? vm = ViewModel;
            if (vm != null)
            {
                IsActive = !vm.IsActive;
                vm.IsActive = !vm.IsActive;
            }
        }
    }

    /// <summary>
    /// Shares its icon key with MeasureAreaButton. Only the label and the command type differ.
    /// </summary>
    public class MeasureButton : Button
    {
        private MeasureCommand MyCommand { get; }

        public MeasureButton(MeasureCommand command) : base(command)
        {
            MyCommand = command;
            RaisePropertyChanged(nameof(MyCommand));
            IconKey = "MenuButton_Measure";
            Label = "Measure";
        }

        [Library.Mvvm.ObservableObject.Delegator(nameof(MyCommand), nameof(MyCommand.IsActive))]
        public override bool IsSelected => MyCommand.IsActive;
    }

    /// <summary>
    /// Button for a move command, which carries its own label (Translation or By Point).
    /// </summary>
    public class MoveButton<T, VM> : InputButton<MoveEntitiesCommand<T, VM>, MoveEntitiesVM<T>> where T : class, Data.IProject where VM : class, IProjectInstance
    {
        private readonly ProjectState _state;

        private readonly MoveEntitiesCommand<T, VM> _currCommand;

        public MoveButton(ProjectState state, MoveEntitiesCommand<T, VM> command) : base(state, command)
        {
            _state = state;
            _currCommand = command;
            Label = command.Label;
            IconKey = "MenuButton_MoveVertex";
            Command = command;
            ButtonSize = Size.Small;
        }

        /// <summary>
        /// Translation and by-point both use MoveEntitiesVM&lt;T&gt;, so the type test alone would
        /// select both. The mode must also be the same object as this command's CurrentVM. When
        /// InputVM is null, base.IsSelected is false and short-circuits before _state.InputVM is
        /// dereferenced.
        /// </summary>
        public override bool IsSelected => base.IsSelected && _state.InputVM.InputMode == _currCommand.CurrentVM;
    }

    /// <summary>
    /// Same pattern as AddRemoveVertexButton, but for the MoveCornerVM sub-mode.
    /// </summary>
    public class MoveCornerButton<T, TP, TPI> : SubInputButton<MoveCornerVM<T, TP>, TP> where T : Data.Entities.IPolygonShape where TP : IPolygonInputSelectionVM<T>, VM.Tabs.IInputMode, IParentInputMode where TPI : class, IProjectInstance
    {
        public MoveCornerButton(ProjectState state, Func<TP, MoveCornerVM<T, TP>>
            vmFactory) : base(state, new SubInputCommand<TP, MoveCornerVM<T, TP>, TPI>(state, (p, i) => vmFactory.Invoke(i)))
        {
            Label = "Move Corner";
            IconKey = "MenuButton_MoveVertex";
        }
    }

    /// <summary>
    /// Label is assigned only in OnMyPropertyChanged. An IsProjectOpen notification, driven by the
    /// Delegator path on State, picks project or default wording.
    /// </summary>
    public class ParametersButton : Button
    {
        private ProjectState State { get; }

        [Library.Mvvm.ObservableObject.Delegator(nameof(State), nameof(State.IsProjectOpen))]
        private bool IsProjectOpen => State.IsProjectOpen;

        public ParametersButton(ProjectState state, ParametersCommand param) : base(param)
        {
            State = state;
            RaisePropertyChanged(nameof(State));
            IconKey = "projsettings";
        }

        protected override void OnMyPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(IsProjectOpen))
            {
                Label = IsProjectOpen ? "Project Parameters" : "Default Parameters";
            }
        }
    }

    /// <summary>
    /// Produces the sub-mode buttons for editing a polygon shape from two injected button
    /// factories.
    /// </summary>
    public class PolygonShapeInputButtonsFactory<TP, TE, TPI> where TP : IPolygonInputSelectionVM<TE>, VM.Tabs.IInputMode, IParentInputMode where TE : Data.Entities.IPolygonShape where TPI : class, IProjectInstance
    {
        protected readonly Func<MoveCornerButton<TE, TP, TPI>> _moveCornerButtonFactory;

        protected readonly Func<AddRemoveVertexButton<TE, TP, TPI>> _addRemoveCornerButtonFactory;

        public PolygonShapeInputButtonsFactory(Func<MoveCornerButton<TE, TP, TPI>> moveCornerButtonFactory, Func<AddRemoveVertexButton<TE, TP, TPI>> addRemoveCornerButtonFactory)
        {
            _moveCornerButtonFactory = moveCornerButtonFactory;
            _addRemoveCornerButtonFactory = addRemoveCornerButtonFactory;
        }

        /// <summary>
        /// The iterator runs afresh on each enumeration, so every pass calls both factories and
        /// yields new button instances: add/remove vertex first, then move corner.
        /// </summary>
        public virtual IEnumerable<Button> Create()
        {
            yield return _addRemoveCornerButtonFactory();
            yield return _moveCornerButtonFactory();
        }
    }

    public class PrintButton : Button
    {
        public PrintButton(Print command) : base(command)
        {
            Label = "Print";
            IconKey = "AppMenu_print";
        }
    }

    /// <summary>
    /// Button for a sub-mode of a parent input mode. It is visible only while the current input
    /// mode is a TP, and selected when that parent's CurrentMode is a TI.
    /// </summary>
    public class SubInputButton<TI, TP> : Button where TP : IParentInputMode
    {
        private ProjectState State { get; }

        [Library.Mvvm.ObservableObject.Delegator(nameof(State), nameof(ProjectState.InputVM))]
        private InputVM? InputVM => State?.InputVM;

        /// <summary>
        /// Chained through InputVM, so replacing InputVM or switching its mode both re-evaluate
        /// IsVisible and IsSelected.
        /// </summary>
        [Library.Mvvm.ObservableObject.Delegator(nameof(InputVM), nameof(InputVM.InputMode))]
        protected IInputMode? InputMode => InputVM?.InputMode;

        public SubInputButton(ProjectState state,
            ICommandToolTip command) : base(command)
        {
            State = state;
            RaisePropertyChanged(nameof(State));
            ButtonSize = Size.Small;
        }

        [Library.Mvvm.ObservableObject.Delegator(nameof(InputMode))]
        public override bool IsVisible => InputMode is TP;

        /// <summary>
        /// False whenever no TP mode is active, so a hidden button is never shown as selected.
        /// </summary>
        [Library.Mvvm.ObservableObject.Delegator(nameof(InputMode), nameof(IParentInputMode.CurrentMode))]
        public override bool IsSelected => InputMode is TP pm && pm.CurrentMode is TI;
    }
}

namespace DALSARIO.MiTS.Common.VM.Menu.Buttons
{
    public class CloseButton : Button
    {
        public CloseButton(Close command) : base(command)
        {
            Label = "Close";
            IconKey = "AppMenu_close";
        }
    }

    public class NewButton : Button
    {
        public NewButton(New command) : base(command)
        {
            Label = "New";
            IconKey = "AppMenu_new";
        }
    }

    public class OpenButton : Button
    {
        public OpenButton(Open command) : base(command)
        {
            Label = "Open";
            IconKey = "AppMenu_open";
        }
    }

    /// <summary>
    /// Clicking runs Open. The drop-down part holds the recent-projects view-model as its only
    /// content item.
    /// </summary>
    public class OpenSplitButton : SplitButton
    {
        public OpenSplitButton(Open command, RecentProjectsVM recentProjects)
        {
            Label = "Open";
            IconKey = "AppMenu_open";
            Command = command;
            Contents = new ObservableCollection<object>() { recentProjects};
        }
    }

    public class SaveAsButton : Button
    {
        public SaveAsButton(SaveAs command) : base(command)
        {
            Label = "Save As";
            IconKey = "AppMenu_saveas";
        }
    }

    public class SaveButton : Button
    {
        public SaveButton(Save command) : base(command)
        {
            Label = "Save";
            IconKey = "AppMenu_save";
        }
    }

    /// <summary>
    /// Drop-down whose single content item is the skin selection view-model.
    /// </summary>
    public class SkinButton : DropDownButton
    {
        public SkinButton(SkinSelectionVM vm) : base(new ObservableCollection<object>() { vm})
        {
            Label = "Skin";
            IconKey = "AppMenu_new";
        }
    }

    /// <summary>
    /// Large button for a view, whose enabled and selected states follow the IViewCommand.
    /// </summary>
    public class ViewButton : Button
    {
        public ViewButton(IViewCommand command, string label, string iconKey) : base(command)
        {
            ButtonSize = Size.Large;
            Label = label;
            IconKey = iconKey;
            MyCommand = command;
            RaisePropertyChanged(nameof(MyCommand));

        }
        private IViewCommand MyCommand { get; set; }

        /// <summary>
        /// Always returns null. It exists only so the Delegator path raises a notification for it
        /// when MyCommand.IsEnabled changes, which OnMyPropertyChanged copies into the button's
        /// IsEnabled.
        /// </summary>
        [Library.Mvvm.ObservableObject.Delegator(nameof(MyCommand), nameof(MyCommand.IsEnabled))]
        private object? IsEnabledMonitor => null;

        protected override void OnMyPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(IsEnabledMonitor))
            {
                IsEnabled = MyCommand.IsEnabled;
            }
        }

        /// <summary>
        /// Yields false while MyCommand is null.
        /// </summary>
        [Library.Mvvm.ObservableObject.Delegator(nameof(MyCommand), nameof(MyCommand.IsSelected))]
        public override bool IsSelected => MyCommand?.IsSelected ?? false;
    }
}
