/*
 * Keeps the input tab's state in observable properties read and written through Get and Set, while
 * the Delegator attributes re-raise derived properties when their sources change. Assigning
 * ExtensionsContainer wraps its layer view models in a LayersVM and passes them to the factory to
 * build DrawingContent. It then publishes the container's extensions, from which MeasureVM and
 * MeasureAreaVM are picked by type. Changes to InputMode pass through OnMyPropertyChanged, which
 * drops a mode that becomes unavailable and rebinds the shared ObjectSelection to the mode's
 * selection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.ContextMenu;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Various;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using Font = System.Drawing.Font;
using MousePosition = DALSARIO.MiTS.Common.VM.Various.MousePosition;
using Rectangle = System.Drawing.Rectangle;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
    /// <summary>
    /// Main drawing input tab: holds the active input mode, selection, navigation, extensions and
    /// measuring tools. Coordinates are unscaled (both factors 1).
    /// </summary>
    public class InputVM : DockElement, ITabWithDrawingContent, INavigatable, ICADTab, IMeasurable, IMousePositionProvider
    {
        /// <summary>
        /// Takes this tab, the layers view model, the layout settings and a title. It runs again on
        /// every assignment of ExtensionsContainer, so each assignment yields a new DrawingContent.
        /// </summary>
        private readonly Func<ICADTab, LayersVM, LayoutSettings, string, ITabPropertiesVM> _drawingVMFactory;

        public const string TabID = "Input";

        public ProgramStatus ProgramStatus { get; }

        public MousePositionHelper MouseHelper { get; } = new MousePositionHelper();

        /// <summary>
        /// The tab identifier "Input" is used both as the dock element ID and as the visible
        /// header.
        /// </summary>
        public InputVM(IEnumerable<IContextMenuItem> contextMenuItems,
            ObjectSelection selection,
            Func<ICADTab, LayersVM, LayoutSettings, string, ITabPropertiesVM> drawingVMFactory, ProgramStatus programStatus,LoggerHelpers axProp)
            : base(TabID, new DockingConfig(DockingConfig.WinFormMainTab), axProp)
        {
            ProgramStatus = programStatus;
            _drawingVMFactory = drawingVMFactory;
            ContextMenuItems = contextMenuItems;
            Selection = selection;
            Header = TabID;
        }

        /// <summary>
        /// Stored through Set, so bindings are notified when the provider is replaced or cleared.
        /// </summary>
        public INavigationProvider NavigationProvider
        {
            get { return Get<INavigationProvider>(); }
            set { Set(value); }
        }

        public bool IsUnitless => false;

        public double XFactor => 1.0;
        public double YFactor => 1.0;



        /// <summary>
        /// Each assignment re-evaluates IsInputAvailable and CurrentSelection through their
        /// Delegator attributes.
        /// </summary>
        public IInputMode InputMode
        {
            get { return Get<IInputMode>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Raised only by RaiseClearModelEvent; with no subscribers the null-conditional call does
        /// nothing.
        /// </summary>
        public event EventHandler PrematureModelClearingEvent;

        public void RaiseClearModelEvent()
        {
            PrematureModelClearingEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A null mode counts as unavailable. The notification on this private property is the
        /// trigger OnMyPropertyChanged reacts to.
        /// </summary>
        [ObservableObject.Delegator(nameof(InputMode), nameof(IInputMode.IsAvailable))]
        private bool IsInputAvailable => InputMode != null && InputMode.IsAvailable;

        /// <summary>
        /// Null when no mode is set, and notified again when the mode's own Selection changes.
        /// </summary>
        [ObservableObject.Delegator(nameof(InputMode), nameof(IInputMode.Selection))]
        private ISelection CurrentSelection => InputMode?.Selection;

        /// <summary>
        /// An input mode that stops being available is dropped. When the mode's selection changes,
        /// the shared selection is cleared and then bound to the new source; with no source it
        /// stays empty.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnMyPropertyChanged(sender, e);
            if (e.PropertyName == nameof(IsInputAvailable))
            {
                if (!IsInputAvailable)
                    InputMode = null;
            }
            else if (e.PropertyName == nameof(CurrentSelection))
            {
                // Clearing first removes items from the previous source, even when the new mode
                // has no selection to bind.
                Selection.Clear();
                if (CurrentSelection != null)
                    Selection.SelectionSource = CurrentSelection;
            }
        }

        public IProjectInstance Project { get; set; }

        public IEnumerable<IContextMenuItem> ContextMenuItems { get; }

        public ObjectSelection Selection { get; }

        public IUserInputProvider InputProvider { get; set; }

        public InputDocumentProperties DocumentProperties
        {
            get => Get<InputDocumentProperties>();
            set => Set(value);
        }

        public ITabPropertiesVM DrawingContent
        {
            get => Get<ITabPropertiesVM>();
            private set => Set(value);
        }

        /// <summary>
        /// Setting this rebuilds the drawing properties view model and replaces Extensions; a null
        /// value throws.
        /// </summary>
        public DocumentExtensionsContainer ExtensionsContainer
        {
            get => extensionsContainer;
            set
            {
                extensionsContainer = value;
                // The read-only layer view models from the container are wrapped so LayersVM can
                // observe them.
                var laeyersVM = new LayersVM(ObservableCollectionWrapper.Wrap(value.Layers));
                DrawingContent =_drawingVMFactory(this,  laeyersVM,value.BackgroundColor, "Input Setting");
                // Assigned after DrawingContent, and this change re-evaluates MeasureVM and
                // MeasureAreaVM.
                Extensions = value.Extensions;
            }
        }

        /// <summary>
        /// Mode, providers and properties are released before the base disposal so their change
        /// notifications still run on a live object.
        /// </summary>
        public override void Dispose()
        {
            // Each of these four assignments goes through Set, so listeners see the values become
            // null.
            InputMode = null;
            NavigationProvider = null;
            InputProvider = null;
            DocumentProperties = null;
            base.Dispose();
        }

        public IEnumerable<IDocumentVMExtension> Extensions
        {
            get => Get<IEnumerable<IDocumentVMExtension>>();
            private set => Set(value);
        }

        /// <summary>
        /// Re-raised whenever MouseHelper reports a new MousePosition.
        /// </summary>
        [ObservableObject.Delegator(nameof(MouseHelper), nameof(MousePositionHelper.MousePosition))]
        public MousePosition MousePosition => MouseHelper.MousePosition;
        /// <summary>
        /// A stored flag with no logic here; other code reads and sets it.
        /// </summary>
        public bool FreezeInput
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
        /// <summary>
        /// SingleOrDefault throws if more than one measuring extension of the same type is present.
        /// </summary>
        [ObservableObject.Delegator(nameof(Extensions))]
        public MeasureVM MeasureVM => Extensions?.OfType<MeasureVM>().SingleOrDefault();
        /// <summary>
        /// Follows the same single-instance rule as MeasureVM, with null when Extensions is null or
        /// holds no MeasureAreaVM.
        /// </summary>
        [ObservableObject.Delegator(nameof(Extensions))]
        public MeasureAreaVM MeasureAreaVM => Extensions?.OfType<MeasureAreaVM>().SingleOrDefault();

        /// <summary>
        /// A plain field, not stored through Set, so assigning ExtensionsContainer raises no change
        /// notification of its own.
        /// </summary>
        private DocumentExtensionsContainer extensionsContainer;
    }
}
