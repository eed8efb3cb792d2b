/*
 * Mouse-selection mode commands. SelectionCommand follows the open project to its input view model
 * and input mode. It is executable only while an input mode exists and reports as active when the
 * mode's SelectOption equals its own option. Executing it writes that option to the state's input
 * mode. The three subclasses only fix the option, label, icon key and tooltip.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data.InputModes;
using DALSARIO.MiTS.Common.VM.Tabs;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public abstract class SelectionCommand : ProjectCommand<IProjectInstance>
    {
        private readonly MouseSelectOption _selectOption;

        public string Label { get; }

        public string IconKey { get; }

        protected SelectionCommand(ProjectState projectState, MouseSelectOption selectOption, string label, string iconKey) : base(projectState)
        {
            _selectOption = selectOption;

            Label = label;
            IconKey = iconKey;
        }

        /// <summary>
        /// Keeps the private InputVM and InputMode in step with the project.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(Project))
            {
                // InputVM is cleared when no project is open, which in turn clears InputMode and
                // disables the command.
                InputVM = Project != null ? State.InputVM : null;
                
            }

            if (args.PropertyName == nameof(IsInputModeSet))
            {
                // Refreshed when a change of IsInputModeSet is reported, which is declared
                // dependent on InputVM and InputMode; a null InputVM gives a null InputMode.
                InputMode = InputVM?.InputMode;
            }
        }

        [Delegator(nameof(InputMode), nameof(IInputMode.SelectOption))]
        public bool IsActive => InputMode?.SelectOption == _selectOption;

        private InputVM InputVM
        {
            get => Get<InputVM>();
            set => Set(value);
        }

        private IInputMode InputMode
        {
            get => Get<IInputMode>();
            set => Set(value);
        }

        [Delegator(nameof(InputVM), nameof(InputMode))]
        private bool IsInputModeSet => InputMode != null;
        
        [Delegator(nameof(IsInputModeSet))]
        protected override bool CanExecuteCommand => base.CanExecuteCommand && IsInputModeSet;

        public override void Execute(object parameter)
        {
            State.InputVM.InputMode.SelectOption = _selectOption;
            // Raised directly because the option change above is made on State.InputVM, not
            // through this command's InputMode property.
            RaisePropertyChanged(nameof(IsActive));
        }
    }

    public class NormalSelectionCommand : SelectionCommand
    {
        public NormalSelectionCommand(ProjectState projectState) : base(projectState, MouseSelectOption.Normal, "Normal", "normal_selection") { }

        public override object ToolTip => "Normal Selection";
    }

    public class CrossPolygonSelectionCommand : SelectionCommand
    {
        public CrossPolygonSelectionCommand(ProjectState projectState) : base(projectState, MouseSelectOption.CrossPolygon, "CrossPoly", "cross_polygon") { }

        public override object ToolTip => "Cross Polygon selection as in AutoCAD";
    }
    public class WindowPolygonSelectionCommand : SelectionCommand
    {
        public WindowPolygonSelectionCommand(ProjectState projectState) : base(projectState, MouseSelectOption.WindowPolygon, "WindowPoly", "window_polygon") { }

        public override object ToolTip => "Window Polygon selection as in AutoCAD";
    }
}
