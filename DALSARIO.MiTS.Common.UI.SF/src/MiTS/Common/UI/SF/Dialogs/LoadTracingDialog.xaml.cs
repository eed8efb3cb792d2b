/*
 * Hosts a VectorDraw control in a dialog and wires it to the TracingDialogVM found in DataContext.
 * When DataContext changes, the outgoing view model is unhooked from the purger's events and its
 * renderer is detached. The incoming view model receives the active document, is hooked to the
 * purger and is initialised if a document already exists. The first Loaded event attaches the
 * after-draw hook, initialises if that has not happened yet and creates a navigation provider.
 * After each redraw, a red circle marks the view model's origin point.
 */
#nullable enable
using DALSARIO.Geometry;

using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.UI.SF.Tabs;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Various;

using System;
using System.Windows;
using System.Windows.Controls;

using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for LoadTracingDialog.xaml
    /// </summary>
    public partial class LoadTracingDialog : UserControl
    {
        public static readonly DependencyProperty NavigationProviderProperty =
            DependencyProperty.Register(nameof(NavigationProvider),
                                        typeof(INavigationProvider),
                                        typeof(LoadTracingDialog));

        public INavigationProvider NavigationProvider
        {
            get => (INavigationProvider)GetValue(NavigationProviderProperty);
            set => SetValue(NavigationProviderProperty, value);
        }

        private readonly TracingPurger _purger;
        /// <summary>
        /// Stays null until Init runs. It is replaced on each Init and cleared when the view model
        /// is swapped out.
        /// </summary>
        private TracingRenderer renderer = null!;

        public LoadTracingDialog()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            _purger = new TracingPurger();
        }

        protected VectorDrawBaseControl BaseControl => VDraw.vdMainControl.BaseControl;
        protected vdDocument Document => BaseControl.ActiveDocument;
        protected vdLayout Model => Document.Model;

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property.Name == nameof(DataContext))
            {

                if (e.OldValue is TracingDialogVM oldVM)
                {
                    oldVM.Data.LoadedDoc = Document;
                    oldVM.RequestPurgedFile -= _purger.OnPurgeRequested;
                    oldVM.RequestCloseDialog -= _purger.OnClose;

                    // The null-conditional call covers a view model change that happens before
                    // Init ever ran.
                    renderer?.Detach();
                    renderer = null!;
                }

                if (e.NewValue is TracingDialogVM newVM)
                {
                    newVM.Data.LoadedDoc = Document;
                    newVM.RequestPurgedFile += _purger.OnPurgeRequested;
                    newVM.RequestCloseDialog += _purger.OnClose;

                    // Init needs an active document. If none exists yet, OnLoaded runs Init later
                    // because renderer is still null at that point.
                    if (Document is not null)
                        Init(newVM);
                }
            }
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            // Unsubscribing means this setup runs only on the first Loaded event.
            Loaded -= OnLoaded;
            // Removing the handler before adding it keeps OnDrawAfter attached to the document at
            // most once.
            Document.OnDrawAfter -= OnDrawAfter;
            Document.OnDrawAfter += OnDrawAfter;

            if (DataContext is TracingDialogVM vm)
            {
                if (renderer == null) Init(vm);
                NavigationProvider = new vdNavigationProvider(Document);
            }
        }

        private void OnDrawAfter(object sender, VectorDraw.Render.vdRender render)
        {
            if (DataContext is TracingDialogVM vm && Document is not null)
            {
                PointD pt = vm.OriginPoint;
                // An origin equal to default(PointD) draws no marker.
                if (pt == default) return;

                vdCircle ctr = new vdCircle(Document);
                ctr.PenColor.FromRGB(255, 0, 0);
                // Scaling by PixelSize keeps the marker about five screen pixels in radius at any
                // zoom; for example, a pixel size of 0.02 drawing units gives radius 0.1.
                ctr.Radius = Document.Model.PixelSize * 5;
                ctr.Center.x = vm.OriginPoint.X;
                ctr.Center.y = vm.OriginPoint.Y;
                ctr.Draw(render);
            }
        }

        private void Init(TracingDialogVM vm)
        {
            vm.InputProvider = new vdInputProvider(Document);
            // Each call builds a new renderer bound to the current document, together with a fresh
            // input provider for the view model.
            renderer = new TracingRenderer(vm.Renderer) { Document = Document };
        }
    }
}
