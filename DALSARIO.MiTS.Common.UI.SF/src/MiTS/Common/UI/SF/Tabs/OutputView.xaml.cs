/*
 * Hosts a VectorDraw document and lets a collection of document extensions draw into it while the
 * view is open. Opened clears the document, attaches the extensions on a later dispatcher pass and
 * publishes navigation, export, print, mouse-location and document-property providers through
 * ContentProperties. Closed removes the model entities and detaches the extensions. The _isOpen
 * flag decides whether changes to the Extensions collection attach or detach renderers at once.
 * Asynchronous renderers report BeginDrawing and EndDrawing, and the _drawing set keeps the busy
 * overlay up until the last of them has finished.
 */
using DALSARIO.MiTS.Common.Data.Plotter;
using DALSARIO.MiTS.Common.Data.Rendering;
using DALSARIO.MiTS.Common.UI.SF.Exporting;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities.Docking;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Tabs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using vdControls;
using VectorDraw.Geometry;
using VectorDraw.Professional;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    /// <summary>
    /// Interaction logic for OutputView.xaml
    /// </summary>
    public partial class OutputView : UserControl, IVisibilityDependent
    {
        /// <summary>
        /// When the value changes, the new updater is asked to Register this view. The exporter
        /// built in Opened reads the current value lazily through the dispatcher, so a later change
        /// is still seen at export time.
        /// </summary>
        public static readonly DependencyProperty LayoutUpdaterProperty =
            DependencyProperty.Register("LayoutUpdater", typeof(ILayoutUpdater), typeof(OutputView), new PropertyMetadata(null, OnLayoutUpdaterChanged));

        /// <summary>
        /// Set by Opened and cleared by Closed. While false, added extensions are ignored, and
        /// swapping the Extensions collection only moves event subscriptions.
        /// </summary>
        private bool _isOpen;
        /// <summary>
        /// Created on the first BeginDrawing and reused for every later drawing pass.
        /// </summary>
        private VectorDrawOverlay _overlay;

        protected VectorDrawBaseControl BaseControl
        {
            get { return vdWrapper.vdMainControl.BaseControl; }
        }

        public vdDocument Document
        {
            get { return BaseControl.ActiveDocument; }
        }

        private vdLayout Model
        {
            get { return Document.Model; }
        }

        /// <summary>
        /// True only between SourceChanging and SourceChanged. While it is set, OnExtensionAdded
        /// keeps whatever view VectorDraw chooses instead of restoring the previous window.
        /// </summary>
        private bool _allowZoom = false;

        public OutputView()
        {
            InitializeComponent();

            // Both double-click events of the inner VectorDraw control are hooked here. This
            // happens once per control, not per Opened.
            this.BaseControl.MouseDoubleClick += OnMouseDoubleClick;
            this.BaseControl.vdMouseDoubleClick += OnvdMouseDoubleClick;

            vdWrapper.vdMainControl.ScrollableControl.ShowLayoutPopupMenu = false;
        }

        /// <summary>
        /// Sets cancel only for a left double-click that lands inside a viewport of the active
        /// layout. Other buttons, and clicks outside every viewport, are left alone.
        /// </summary>
        private void OnvdMouseDoubleClick(System.Windows.Forms.MouseEventArgs e, ref bool cancel)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                vdViewport viewport = Document.ActiveLayOut.GetViewportFromPoint(new System.Drawing.Point(e.X, e.Y));

                if (viewport != null)
                    cancel = true;

            }

        }

        private void OnMouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Double-Middle click to zoom to extent
            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                // The navigation provider used here is the one installed by the most recent Opened
                // call.
                ContentProperties.GetNavigationProvider(this).ZoomExtents();
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Moves the DisposeRequested subscription from the old DockElement to the new one. If
            // the view is open, Closed followed by Opened redraws the document and rebuilds the
            // exporter and the other providers against the new DataContext.
            if (e.Property == DataContextProperty)
            {
                var oldDock = e.OldValue as DockElement;
                if (oldDock != null)
                    oldDock.DisposeRequested -= OnDispose;

                var dock = this.DataContext as DockElement;
                if (dock != null)
                {
                    dock.DisposeRequested += OnDispose;
                }

                // Datacontext may have been updated while docs is open.
                // Need to re-render to pick up latest updates
                if (_isOpen)
                {
                    Closed();
                    Opened();
                }
            }
        }

        private void OnDispose(object sender, EventArgs e)
        {
            // Dispose touches the control and its document, so it is run through the dispatcher
            // rather than on the thread that raised the event.
            DispatcherExtensions.Invoker(Dispatcher, Dispose);
        }

        private void Dispose()
        {
            var dock = this.DataContext as DockElement;

            if (dock != null)
                dock.DisposeRequested -= OnDispose;

            // Renderers are only detached when the view is open, because Closed has already
            // detached them otherwise.
            if (_isOpen)
                DisposeRenderers(Extensions?.Extensions);

            if (Extensions != null)
            {
                Extensions.ExtensionAdded -= OnExtensionAdded;
                Extensions.ExtensionRemoving -= OnExtensionRemoved;
                Extensions.SourceChanging -= OnSourceChanging;
                Extensions.SourceChanged -= OnSourceChanged;
            }

        }

        /// <summary>
        /// _isOpen is set before Render so that extensions added from this point on are attached.
        /// The exporter receives delegates, not values, so it reads the document and the layout
        /// updater when an export actually runs.
        /// </summary>
        public void Opened()
        {
            _isOpen = true;
            Render(Extensions?.Extensions);
            ContentProperties.SetNavigationProvider(this, new vdNavigationProvider(Document));
            var plot = this.DataContext as SimpleOutputDrawingVM;
            // RenderMode and the export unit flag fall back to their defaults when the DataContext
            // is not a SimpleOutputDrawingVM.
            ContentProperties.SetExporter(this, new VDrawExporter(
                () => Document,
                true,
                plot != null ? plot.RenderMode : RenderMode.AsVectorGraphics,
                () => Dispatcher.Get(() => LayoutUpdater),
                plot?.SetExportUnitFromExportFormat ?? true
                )
            {
                LoggerProps = (this.DataContext as ILoggerElement)?.LoggerProps
            });
            ContentProperties.SetPrinter(this, new DALSARIO.MiTS.Common.UI.SF.Print.VdLayoutPrinter(this.Model));
            ContentProperties.SetMouseLocationProvider(this, new vdMouseLocationProvider(this.BaseControl, this.Document));

            var data = new DocumentPropertiesHelper(Document);
            ContentProperties.SetDocumentProperties(this, data.Data);
        }


        /// <summary>
        /// Clearing the model entities and detaching every renderer also runs OnEndDrawing for each
        /// asynchronous one, which hides the overlay if drawing was in progress.
        /// </summary>
        public void Closed()
        {
            _isOpen = false;
            Document.Model.Entities.RemoveAll();
            DisposeRenderers(Extensions?.Extensions);
        }

        public ILayoutUpdater LayoutUpdater
        {
            get { return (ILayoutUpdater)GetValue(LayoutUpdaterProperty); }
            set { SetValue(LayoutUpdaterProperty, value); }
        }

        /// <summary>
        /// Calls Register on the new value, if one is set.
        /// </summary>
        private static void OnLayoutUpdaterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property already holds the new value here. The change args are passed on, so the
            // updater also sees the old value.
            var d_ = d as OutputView;
            if (d_ != null)
                d_.LayoutUpdater?.Register(d_, e);
        }
        public static readonly DependencyProperty SectionTitleProperty =
            DependencyProperty.Register("SectionTitle", typeof(SectionTitle), typeof(OutputView), new PropertyMetadata(SectionTitle.None, OnSectionTitleChanged));

        public SectionTitle SectionTitle
        {
            get { return (SectionTitle)GetValue(SectionTitleProperty); }
            set { SetValue(SectionTitleProperty, value); }
        }

        private static void OnSectionTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = d as OutputView;
            if (self == null)
                return;

            // Only SectionTitle.LayoutTab turns the layout-tab style on; every other value,
            // including the default None, turns it off.
            self.vdWrapper.vdMainControl.SetLayoutStyle(vdFramedControl.LayoutStyle.LayoutTab, (SectionTitle) e.NewValue == SectionTitle.LayoutTab ? true : false);
        }

        public static readonly DependencyProperty ExtensionsProperty =
            DependencyProperty.Register("Extensions", typeof(ExtensionCollection), typeof(OutputView),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnExtensionsChanged));

        public ExtensionCollection Extensions
        {
            get { return (ExtensionCollection)GetValue(ExtensionsProperty); }
            set { SetValue(ExtensionsProperty, value); }
        }

        /// <summary>
        /// On a swap, the old collection's renderers are detached (only when open) and its four
        /// events are unhooked. The new collection's renderers are attached straight away, without
        /// the dispatcher deferral that Render uses. Event subscription happens whether or not the
        /// view is open.
        /// </summary>
        private static void OnExtensionsChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var d = sender as OutputView;
            if (d != null)
            {
                var oldRenderers = e.OldValue as ExtensionCollection;
                if (oldRenderers != null)
                {
                    if (d._isOpen)
                        d.DisposeRenderers(oldRenderers.Extensions);
                    oldRenderers.ExtensionAdded -= d.OnExtensionAdded;
                    oldRenderers.ExtensionRemoving -= d.OnExtensionRemoved;
                    oldRenderers.SourceChanging -= d.OnSourceChanging;
                    oldRenderers.SourceChanged -= d.OnSourceChanged;
                }
                var newRenderers = e.NewValue as ExtensionCollection;
                if (newRenderers != null)
                {
                    if (d._isOpen)
                        d.InitRenderers(newRenderers.Extensions);
                    newRenderers.ExtensionAdded += d.OnExtensionAdded;
                    newRenderers.ExtensionRemoving += d.OnExtensionRemoved;
                    newRenderers.SourceChanging += d.OnSourceChanging;
                    newRenderers.SourceChanged += d.OnSourceChanged;
                }
            }
        }

        /// <summary>
        /// Repeats Render's setup of document defaults and disabled undo history. It also sets
        /// _allowZoom so the extensions added for the new source can set the view.
        /// </summary>
        private void OnSourceChanging(object sender, EventArgs e)
        {
            _allowZoom = true;
            Document.EnsureDefaults();
            Document.UndoHistory.PushEnable(false);
        }

        private void OnSourceChanged(object sender, EventArgs e)
        {
            _allowZoom = false;
        }

        private void OnExtensionRemoved(object sender, ExtensionsEventArgs e)
        {
            // Detaching happens whether or not the view is open. Only the redraw is skipped when
            // there is no document.
            DisposeRenderer(e.Extensions);
            Document?.RequestRedraw(false);
        }

        private void OnExtensionAdded(object sender, ExtensionsEventArgs e)
        {
            if (!_isOpen)
                return;

            // The window is captured before attaching, because attaching can start a drawing that
            // changes the view.
            var originalPosition = Document?.ActiveRender?.ClipBounds.ToBox(); // Hacky way to stop VectorDraw from zooming after drawing is added (as it's async)

            InitRenderer(e.Extensions);


            // For example, if the user has zoomed into a corner and an extension is added outside
            // a source change, the view returns to that corner. During a source change, _allowZoom
            // is true and the new view stays.
            if (originalPosition != null && !_allowZoom)
                Document.ZoomWindow(originalPosition.Min, originalPosition.Max);
        }

        private void DisposeRenderers(IEnumerable<IDocumentExtension> renderers)
        {
            if (renderers == null)
                return;

            foreach (var renderer in renderers)
                DisposeRenderer(renderer);
        }

        /// <summary>
        /// After unhooking its events, OnEndDrawing is called for an asynchronous renderer, so one
        /// detached mid-drawing no longer keeps the overlay shown. Removing a renderer that was not
        /// drawing is harmless. If the set is then empty, the overlay is hidden, focus is moved and
        /// the document is redrawn.
        /// </summary>
        private void DisposeRenderer(IDocumentExtension renderer)
        {
            var aRenderer = renderer as IAsyncRenderer;
            if (aRenderer != null)
            {
                aRenderer.BeginDrawing -= OnBeginDrawing;
                aRenderer.EndDrawing -= OnEndDrawing;
                OnEndDrawing(aRenderer, EventArgs.Empty);
            }
            renderer.Detach();
        }

        private void Render(IEnumerable<IDocumentExtension> renderers)
        {
            Document.ClearAll();
            Document.EnsureDefaults();
            Document.UndoHistory.PushEnable(false);

            // Will be triggered on main thread eventually, but
            // this allows the layout to update before drawing
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Uses the sequence that was passed in when Render was called, not a fresh read of
                // Extensions.
                if (renderers == null)
                    return;

                InitRenderers(renderers);
            }));
        }
        /// <summary>
        /// Has no null check of its own; Render and OnExtensionsChanged test for null before
        /// calling it.
        /// </summary>
        private void InitRenderers(IEnumerable<IDocumentExtension> renderers)
        {
            foreach (var renderer in renderers)
                InitRenderer(renderer);
        }

        private void InitRenderer(IDocumentExtension renderer)
        {
            var dRenderer = renderer as IAsyncRenderer;
            if (dRenderer != null)
            {
                // The drawing events are hooked before Document is assigned, so a renderer that
                // starts drawing as soon as it receives the document is already tracked.
                dRenderer.BeginDrawing += OnBeginDrawing;
                dRenderer.EndDrawing += OnEndDrawing;
            }

            renderer.Document = Document;
        }

        private void OnBeginDrawing(object sender, EventArgs e)
        {
            // The overlay is shown only when the set goes from empty to non-empty. If two
            // renderers begin, it is shown once and stays up until both have ended. A renderer
            // that begins twice counts only once, because _drawing is a HashSet.
            if (!_drawing.Any())
            {
                if (_overlay == null)
                {
                    _overlay = new VectorDrawOverlay(vdWrapper.vdMainControl.BaseControl);
                }
                _overlay.ShowOverlay();
            }

            _drawing.Add((IAsyncRenderer)sender);
        }

        /// <summary>
        /// Holds the asynchronous renderers that have begun drawing and not yet ended.
        /// </summary>
        private readonly HashSet<IAsyncRenderer> _drawing = new HashSet<IAsyncRenderer>();

        private void OnEndDrawing(object sender, EventArgs e)
        {
            _drawing.Remove((IAsyncRenderer)sender);

            // The overlay is hidden, focus restored and the document redrawn only after the last
            // outstanding renderer ends.
            if (!_drawing.Any())
            {
                _overlay?.HideOverlay();
                this.vdWrapper.Focus();

                Document.Redraw(false);
            }
        }

    }
}
