/*
 * Hosts a VectorDraw preview for an import dialog and wires it to an ImportCommonVM taken from
 * DataContext. A DataContext change and the Loaded event both hand the preview's active document
 * to the view model, then set up an input provider and a tracing renderer. Loaded also hooks the
 * document's events and publishes a navigation provider. Edits to figures are cancelled unless the
 * view model is transforming, and after each redraw a red marker is drawn at the selected origin.
 * Closing the dialog disposes the preview.
 */
using System.Windows;
using System.Windows.Controls;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.UI.SF.Tabs;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs.Import;
using DALSARIO.MiTS.Common.VM.Various;
using VectorDraw.Geometry;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs.Import;

/// <summary>
///     Interaction logic for ImportCommonControl.xaml
/// </summary>
public partial class ImportCommonControl : UserControl
{
    public static readonly DependencyProperty NavigationProviderProperty =
        DependencyProperty.Register("NavigationProvider", typeof(INavigationProvider),
            typeof(ImportCommonControl));

    /// <summary>
    /// Created once per control and shared across view models. Its handlers move from the old view
    /// model to the new one when DataContext changes.
    /// </summary>
    private readonly TracingPurger _purger;

    private TracingRenderer renderer;

    public ImportCommonControl()
    {
        InitializeComponent();
        Preview.SetPropertyGridLayout(true);
        Preview.SetLayoutStyles(vdControls.vdFramedControl.LayoutStyle.PropertyGrid | vdControls.vdFramedControl.LayoutStyle.CommandLine, true);

        Loaded += OnLoaded;
        _purger = new TracingPurger();
    }

    private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
    {
        if (!(DataContext is ImportCommonVM vm))
            return;

        var doc = GetDocument();
        if (doc == null)
            return;

        vm.Document = doc;

        // The previous renderer is detached before Init creates a new one. This keeps only one
        // renderer attached to the document when both the DataContext change and Loaded run Init.
        renderer?.Detach();

        Init(vm, doc);

        // Removing each handler before adding it keeps a single subscription when Loaded fires
        // more than once, such as when the control is put back into the visual tree.
        doc.OnBeforeModifyObject -= OnBeforeModify;
        doc.OnBeforeModifyObject += OnBeforeModify;

        doc.OnDrawAfter -= OnDrawAfter;
        doc.OnDrawAfter += OnDrawAfter;

        NavigationProvider = new vdNavigationProvider(doc);
    }

    public INavigationProvider NavigationProvider
    {
        get => (INavigationProvider)GetValue(NavigationProviderProperty);
        set => SetValue(NavigationProviderProperty, value);
    }

    private void OnBeforeModify(object sender, string propertyname, object newvalue, ref bool cancel)
    {
        // Figure edits other than ShowGrips are cancelled while the view model is not
        // transforming. The flag is set inside the dispatcher callback and copied to cancel
        // afterwards. With no ImportCommonVM as DataContext, nothing is cancelled.
        var pleaseCancel = false;

        Dispatcher.Invoker(() =>
        {
            if (propertyname != "ShowGrips" && sender is vdFigure)
            {
                if (!(DataContext is ImportCommonVM vm))
                    return;

                if (!vm.IsTransforming)
                {
                    pleaseCancel = true;
                    return;
                }
            }
        });

        cancel = pleaseCancel;
    }

    private void Init(ImportCommonVM vm, vdDocument doc)
    {
        vm.CurrentTracingContent.OriginSelectionVM.InputProvider = new vdInputProvider(doc);
        renderer = new TracingRenderer(vm.Renderer) { Document = doc };
    }

    private void OnDrawAfter(object sender, vdRender render)
    {
        Dispatcher.Invoker(() =>
        {
            if (!(DataContext is ImportCommonVM vm && Preview != null))
                return;

            var ori = vm.CurrentTracingContent.OriginSelectionVM.Origin;

            // No marker is drawn while the origin still equals its default value.
            if (ori == default(PointD))
                return;

            var circle = new vdCircle(BaseControl.ActiveDocument);
            circle.PenColor.FromRGB(255, 0, 0);
            // Multiplying PixelSize by five keeps the circle's radius at about five screen pixels
            // at any zoom level.
            circle.Radius = BaseControl.ActiveDocument.Model.PixelSize * 5;
            circle.Center.x = vm.CurrentTracingContent.OriginSelectionVM.Origin.X;
            circle.Center.y = vm.CurrentTracingContent.OriginSelectionVM.Origin.Y;
            circle.Draw(render);
        });
    }

    private vdDocument GetDocument()
    {
        return BaseControl.ActiveDocument;
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property.Name == "DataContext")
        {
            if (e.OldValue is ImportCommonVM oldVm)
            {
                renderer?.Detach();
                renderer = null;

                oldVm.RequestPurgedFile -= _purger.OnPurgeRequested;
                oldVm.RequestCloseDialog -= _purger.OnClose;
                oldVm.RequestCloseDialog -= OnClose;
            }

            if (e.NewValue is ImportCommonVM vm)
            {
                var doc = GetDocument();

                vm.Document = doc;

                if (doc != null)
                {
                    Init(vm, doc);
                }

                vm.RequestPurgedFile += _purger.OnPurgeRequested;
                vm.RequestCloseDialog += _purger.OnClose;
                vm.RequestCloseDialog += OnClose;
            }
        }
    }

    private void OnClose(object sender, RequestCloseEventArgs e)
    {
        // Dispose runs through the preview's own dispatcher.
        Preview.Dispatcher.Invoke(Preview.Dispose);
    }

    private VectorDrawBaseControl BaseControl =>
        Preview.vdMainControl.BaseControl;
}
