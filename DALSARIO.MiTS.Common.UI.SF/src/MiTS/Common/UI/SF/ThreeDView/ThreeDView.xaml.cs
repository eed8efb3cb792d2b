/*
 * Hosts an Eyeshot viewport layout (viewportLayout1) in a WPF control and ties it to a
 * ThreeDVMBase data context, a set of Feature objects and extra toolbar buttons. The constructor
 * sets up navigation and display and hooks mouse, data-context and Loaded events. The first
 * non-null data context picks the renderer and subscribes to the view model's DisposeRequested.
 * The first Loaded creates the shared CompositeWorkUnit and hands it and the viewport to every
 * feature. Mouse handlers write messages into Status, run an entity's Display action or open a
 * context menu, and Dispose releases the features and the viewport.
 */
using devDept.Eyeshot;
using devDept.Eyeshot.Control;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.UI.SF.Exporting;
using DALSARIO.MiTS.Common.UI.SF.Print;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.ThreeDView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView {
    public partial class ThreeDView : UserControl {

        #region Dependencies.
        /// <summary>
        /// Dependency property for Features.
        /// </summary>
        public static readonly DependencyProperty FeaturesProperty =
            DependencyProperty.Register("Features",
            typeof(ObservableCollection<Feature>),
            typeof(ThreeDView),
            new UIPropertyMetadata(new ObservableCollection<Feature>(), OnFeaturesChanged));

        /// <summary>
        /// Only replacing the whole collection triggers OnFeaturesChanged; adding or removing items
        /// in the current collection is not observed here. The metadata default is one collection
        /// instance, shared by every ThreeDView that is not given its own Features.
        /// </summary>
        public ObservableCollection<Feature> Features {
            get { return (ObservableCollection<Feature>)GetValue(FeaturesProperty); }
            set { SetValue(FeaturesProperty, value); }
        }

        /// <summary>
        /// Dependency property for CustomButtons.
        /// </summary>
        public static readonly DependencyProperty CustomButtonsProperty =
            DependencyProperty.Register("CustomButtons",
            typeof(ObservableCollection<ToolBarButton>),
            typeof(ThreeDView),
            new UIPropertyMetadata(new ObservableCollection<ToolBarButton>(), OnCustomButtonsChanged));

        /// <summary>
        /// As with Features, only assigning a new collection moves buttons onto the toolbar; the
        /// default collection never passes through OnCustomButtonsChanged, so its buttons are not
        /// added.
        /// </summary>
        public ObservableCollection<ToolBarButton> CustomButtons {
            get { return (ObservableCollection<ToolBarButton>)GetValue(CustomButtonsProperty); }
            set { SetValue(CustomButtonsProperty, value); }
        }

        /// <summary>
        /// Keeps the active viewport's toolbar in step with the property: every button of the
        /// replaced collection is removed, then each button of the new one is appended in
        /// collection order. A null old or new value skips that half.
        /// </summary>
        static void OnCustomButtonsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = (ThreeDView)d;

            if (e.OldValue != null) {
                foreach (ToolBarButton button in (ObservableCollection<ToolBarButton>)e.OldValue) {
                    control.viewportLayout1.ActiveViewport.ToolBar.Buttons.Remove(button);
                }
            }

            if (e.NewValue != null) {
                foreach (ToolBarButton button in (ObservableCollection<ToolBarButton>)e.NewValue) {
                    control.viewportLayout1.ActiveViewport.ToolBar.Buttons.Add(button);
                }
            }
        }

        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(string), typeof(ThreeDView));
        /// <summary>
        /// Set by the hover and left-click handlers; a hover with a null message sets it to null.
        /// </summary>
        public string Status {
            get { return (string)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        public static readonly DependencyProperty LegacyDirect3DProperty =
            DependencyProperty.RegisterAttached("LegacyDirect3D", typeof(bool), typeof(ThreeDView), new UIPropertyMetadata(OnLegacyDirect3DChanged));

        public bool LegacyDirect3D {
            get { return (bool)GetValue(LegacyDirect3DProperty); }
            set { SetValue(LegacyDirect3DProperty, value); }
        }
        /// <summary>
        /// Reads the new flag back through the instance property and copies it onto the viewport's
        /// AskForDirect3DLevel9_3 request.
        /// </summary>
        private static void OnLegacyDirect3DChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ThreeDView control = (ThreeDView)d;

            control.viewportLayout1.AskForDirect3DLevel9_3 = control.LegacyDirect3D;
        }

        public static readonly DependencyProperty UseShadersProperty =
            DependencyProperty.RegisterAttached("UseShaders", typeof(bool), typeof(ThreeDView), new UIPropertyMetadata(OnUseShadersChanged));

        public bool UseShaders {
            get { return (bool)GetValue(UseShadersProperty); }
            set { SetValue(UseShadersProperty, value); }
        }
        private static void OnUseShadersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            
        }

        public static readonly DependencyProperty ForceHardwareAccelerationProperty =
            DependencyProperty.RegisterAttached("ForceHardwareAcceleration", typeof(bool), typeof(ThreeDView), new UIPropertyMetadata(OnForceHardwareAccelerationChanged));

        public bool ForceHardwareAcceleration {
            get { return (bool)GetValue(ForceHardwareAccelerationProperty); }
            set { SetValue(ForceHardwareAccelerationProperty, value); }
        }
        /// <summary>
        /// Copies the new flag straight onto the viewport's own ForceHardwareAcceleration setting.
        /// </summary>
        private static void OnForceHardwareAccelerationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ThreeDView control = (ThreeDView)d;

            control.viewportLayout1.ForceHardwareAcceleration = control.ForceHardwareAcceleration;
        }
        #endregion

        /// <summary>
        /// Null until Init runs on the first Loaded event; OnFeaturesChanged relies on that null to
        /// leave features assigned before load for Init to wire.
        /// </summary>
        public CompositeWorkUnit WorkUnit { get; private set; }

        /// <summary>
        /// Old features are disposed whether or not the control has loaded. New ones get the work
        /// unit and viewport here only after Init has created WorkUnit; before that, Init wires
        /// whatever collection Features holds at load time.
        /// </summary>
        private static void OnFeaturesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {

            ThreeDView control = (ThreeDView)d;

            // Terminate old features
            if (e.OldValue is ObservableCollection<Feature> oldFeatures) {
                foreach (var feature in oldFeatures) {
                    feature.Dispose();
                }
            }

            // Start new features.
            if (e.NewValue is ObservableCollection<Feature> newFeatures &&
                control.WorkUnit != null) {
                foreach (var feature in newFeatures) {
                    feature.WorkUnitsParent = control.WorkUnit;
                    feature.Viewport = control.viewportLayout1;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThreeDView"/> class.
        /// </summary>
        public ThreeDView() {
            // InitializeComponent must run first because it creates viewportLayout1, which every
            // following line configures.
            InitializeComponent();

            viewportLayout1.ProgressBar.CancelButton.Visible = false;
            viewportLayout1.SetView(viewType.Right);
            // Panning moves to the middle button and rotation to Shift plus left press, so a plain
            // left press is not bound to rotation.
            viewportLayout1.ActiveViewport.Pan.MouseButton = new MouseButton(mouseButtonsZPR.MiddlePress, modifierKeys.None);
            viewportLayout1.ActiveViewport.Rotate.MouseButton = new MouseButton(mouseButtonsZPR.LeftPress, modifierKeys.Shift);
            // Rendered mode shades surfaces with black edges, and the next line makes it the
            // active viewport's display mode.
            viewportLayout1.Rendered = new DisplayModeSettingsRendered(true, edgeColorMethodType.BlackEdge, System.Drawing.Color.Black);
            viewportLayout1.ActiveViewport.DisplayMode = displayType.Rendered;

            //Help for mouse left click.
            viewportLayout1.MouseLeftClick += OnMouseLeftClick;
            viewportLayout1.MouseRightClick += OnMouseRightClick;
            viewportLayout1.MouseHover += OnMouseHover;

            //Setup dispose on datacontext teardown.
            DataContextChanged += OnDataContextChanged;

            // Loaded can fire more than once for a WPF control; Init unsubscribes itself so the
            // work unit is created only once.
            this.Loaded += Init;
        }

        private void OnMouseRightClick(object sender, MouseRightClickEventArgs e) {
            // A null entity, or an entity with no menu, clears any earlier menu so a stale one is
            // not shown.
            if (e.ContextMenuEntity?.ContextMenu == null) {
                this.ContextMenu = null;
                return;
            }
            // A new menu is built and opened on every right click. The Select is lazy, so the
            // MenuItem objects are made when WPF enumerates ItemsSource, and each one passes the
            // clicked entity's DataEntity as its command parameter.
            this.ContextMenu = new ContextMenu {
                PlacementTarget = this,
                IsOpen = true,
                ItemsSource = e.ContextMenuEntity.ContextMenu.MenuItems.Select(mvm => new MenuItem {
                    Header = mvm.Header,
                    Command = mvm.Command,
                    CommandParameter = e.ContextMenuEntity.DataEntity
                })
            };
        }

        /// <summary>
        /// Unsubscribes from the view model first so a later DisposeRequested cannot call back into
        /// a disposed control, then disposes every feature and finally the Eyeshot workspace that
        /// the features were given as their Viewport.
        /// </summary>
        public void Dispose() {
            if (this.DataContext is ThreeDVMBase vm) {
                // Remove event handler to avoid leaks.
                vm.DisposeRequested -= OnDispose;
            }

            // Clear features.
            foreach (var feature in Features ?? new ObservableCollection<Feature>()) {
                feature.Dispose();
            }

            // Dispose of eyeshot stuff.
            ((WorkspaceBase)viewportLayout1).Dispose();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Make sure panel is only initialized once.
            if (e.OldValue == null && e.NewValue != null) {
                // The hard cast requires the first non-null data context to be a ThreeDVMBase; any
                // other type throws InvalidCastException here.
                var model = (ThreeDVMBase)DataContext;

                //Pass RendererType from the vm to eyeshots view.
                viewportLayout1.Renderer = (rendererType)new RenderTypeConverter().Convert(model.RenderType, typeof(rendererType), null, System.Globalization.CultureInfo.InvariantCulture);
                // Pairs with the unsubscribe in Dispose, which finds the view model again through
                // DataContext.
                model.DisposeRequested += OnDispose;
            }
        }

        private void OnDispose(object sender, EventArgs e) {
            // Dispatcher.Invoke runs Dispose on the control's UI thread and blocks the raising
            // thread until it finishes, so the view model may raise DisposeRequested from any
            // thread.
            Dispatcher.Invoke(() => Dispose());
        }

        private void OnMouseLeftClick(object sender, MouseLeftClickEventArgs e) {
            // A message goes to Status; otherwise the display object, if there is one, is asked to
            // show the parameter.
            if (e.Message != null) {
                Status = e.Message;
            } else {
                e.Display?.Display(e.Parameter);
            }
        }

        private void OnMouseHover(object sender, MouseHoverEventArgs e) {
            Status = e.Message;
        }

        private void Init(object sender, RoutedEventArgs e) {
            this.Loaded -= Init;

            // One CompositeWorkUnit over the viewport is shared as WorkUnitsParent by every
            // feature.
            WorkUnit = new CompositeWorkUnit(viewportLayout1);

            // Features assigned before load were skipped by OnFeaturesChanged, so they are wired
            // here; a null collection is treated as empty.
            foreach (var feature in Features ?? new ObservableCollection<Feature>()) {
                feature.WorkUnitsParent = WorkUnit;
                feature.Viewport = viewportLayout1;
            }

            // Set the focus to capture mouse wheel events.
            viewportLayout1.SetFocus();

            // The exporter is given a delegate that returns the viewport; LoggerProps is null when
            // the data context is not an ILoggerElement.
            Tabs.ContentProperties.SetExporter(this, new EyeshotExporter(() => viewportLayout1) { LoggerProps = (DataContext as ILoggerElement)?.LoggerProps });

            // Attaches an Eyeshot printer for this viewport to the control through the same
            // Tabs.ContentProperties mechanism as the exporter.
            Tabs.ContentProperties.SetPrinter(this, new EyeshotPrinter(viewportLayout1));
        }
    }
}
