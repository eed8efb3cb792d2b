/*
 * A right-docked tab that shows the properties of the current object selection. SelectedItem is
 * computed on every read by passing Selection.Items through the converter. The Delegator
 * attributes tie SelectedItem to Selection.Items and IsActionActive to ActionMonitor.IsInAction.
 * The converter's Invalidated event raises a change for SelectedItem, so the grid reads it again.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.PropertyGrid;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using Xbim.Common;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
    public class PropertyGridVM : DockElement
    {
        public const string TabID = "Properties";

        private ObjectSelection Selection { get; }

        private IActionMonitor ActionMonitor { get; }

        [ObservableObject.Delegator(nameof(ActionMonitor), nameof(IActionMonitor.IsInAction))]
        public bool IsActionActive => ActionMonitor.IsInAction;

        public PropertyGridVM(ObjectSelection selection,IPropertiesConverter converter,IActionMonitor actionMonitor,LoggerHelpers axProp) 
            : base(TabID, new DockingConfig(DockingConfig.WPFTab) { Side = DockSide.Right }, axProp)
        {
            ActionMonitor = actionMonitor;
            RaisePropertyChanged(nameof(ActionMonitor));
            _converter = converter;
            // The converter can invalidate its result even when the selection has not changed, so
            // this handler makes bound views fetch a new value.
            _converter.Invalidated += (o, e) => RaisePropertyChanged(nameof(SelectedItem));
            Selection = selection;
            RaisePropertyChanged(nameof(Selection));
            Header = TabID;
        }

        [ObservableObject.Delegator(nameof(Selection), nameof(Selection.Items)) ]
        public object SelectedItem
        {
            get {
                // Selection is only null if a null selection was passed in; the converter is then
                // not called.
                if (Selection == null)
                    return null;
                return _converter.Convert(Selection.Items);
            }
        }
        private readonly IPropertiesConverter _converter;
    }
}
