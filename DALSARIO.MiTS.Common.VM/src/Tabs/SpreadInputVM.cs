/*
 * A bottom-docked tab that exposes the spread view model of the current input mode through Items.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
    public class SpreadInputVM : DockElement
    {
        public const string TabID = "SpreadInput";
        public InputVM InputVM { get; }

        public SpreadInputVM(InputVM input, LoggerHelpers axProp)
            : base(TabID, new DockingConfig(DockingConfig.WPFTab) {Side = WpfUtilities.Docking.DockSide.Bottom }, axProp)
        {
            InputVM = input;
            RaisePropertyChanged(nameof(InputVM));
            Header = "Spread Input";
        }

        /// <summary>
        /// The three-step path lets a change to InputVM, its InputMode or that mode's SpreadVM
        /// notify Items; Items is null while no input mode is set.
        /// </summary>
        [ObservableObject.Delegator(nameof(InputVM), nameof(Common.VM.Tabs.InputVM.InputMode), nameof(IInputMode.SpreadVM))]
        public object Items => InputVM.InputMode?.SpreadVM;
    }
}
