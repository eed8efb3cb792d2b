/*
 * Hosts a VectorDraw drawing control inside WPF and routes its mouse and keyboard events to the
 * current input tool. Right-clicks fall back to a context menu, and keys the tool does not take
 * are re-raised as WPF KeyDown events unless Ctrl is held. The data context, extensions, input
 * tool and action renderer are bound to the control's active document through property-change
 * callbacks, and each callback releases the previous value before taking up the new one. Loaded
 * creates the mouse-location, navigation, export and print providers, and the mouse handlers read
 * positions from the mouse-location provider created there. An input tool or the view model can
 * freeze input, which unhooks mouse down and up and keeps keys away from the tool until input is
 * unfrozen.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Rendering;
using DALSARIO.MiTS.Common.UI.SF.Exporting;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.UI.SF.Print;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.VM.ContextMenu;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.VectorDrawUtilities.Convertor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Actions;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs;

/// <summary>
/// Interaction logic for InputView.xaml
/// </summary>
public partial class InputView : UserControl, IDisposable
{
	public static readonly DependencyProperty ExtensionsProperty =
		DependencyProperty.Register("Extensions", typeof(ExtensionCollection), typeof(InputView),
			new FrameworkPropertyMetadata(null, OnExtensionsChanged));

	public static readonly DependencyProperty InputToolProperty =
		DependencyProperty.Register("InputTool", typeof(IInputTool), typeof(InputView),
			new PropertyMetadata(OnInputToolChanged));

	public static readonly DependencyProperty ActionRendererProperty =
		DependencyProperty.Register("ActionRenderer", typeof(ActionRendererBase), typeof(InputView),
			new PropertyMetadata(OnActionRendererChanged));

	/// <summary>
	/// Win32 mouse_event flags for a middle-button press and release; OnJobLoop sends the pair to
	/// synthesize one middle click.
	/// </summary>
	private const int MOUSEEVENTF_MIDDLEDOWN = 0x0020;
	private const int MOUSEEVENTF_MIDDLEUP = 0x0040;

	private IMouseLocationProvider _mouseLocationProvider;
	/// <summary>
	/// Records which buttons were pressed on the drawing control, so OnMouseUp ignores a release
	/// whose press it never saw.
	/// </summary>
	private readonly Dictionary<System.Windows.Forms.MouseButtons, bool> _isMouseDown = new();
	/// <summary>
	/// Last key handled on the WPF KeyDown path; the vdKeyDown for the same key is then skipped
	/// once, so one press is not processed twice.
	/// </summary>
	private Key _prevKey = Key.None;

	#region Windows Subclassing

	private const int WM_KILLFOCUS = 0x0008;
	private const int WM_ACTIVATEAPP = 0x001c;
	private const int WM_PARAM_FALSE = 0;
	/// <summary>
	/// True between SourceChanging and SourceChanged; while it is set, OnExtensionAdded lets
	/// extensions change the view instead of restoring it.
	/// </summary>
	private bool _allowZoom;
	/// <summary>
	/// Set while the view model's FreezeInput is true; keys then bypass the input tool and are
	/// re-raised as WPF events.
	/// </summary>
	private bool _freezeKeyDown;
	/// <summary>
	/// Stops OnKeyDown from reprocessing the KeyDown event that this view raises itself in the
	/// vdKeyDown handler.
	/// </summary>
	private bool _raisingKeyDown;

	[DllImport("user32.dll", EntryPoint = "mouse_event")]
	private static extern void mouse_event(int dwFlags, int dx, int dy, int cButtons, int dwExtraInfo);

	private void InputView_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
	}

	private void OnDrawingLostFocus(object sender, EventArgs e)
	{
		InputTool?.OnLostFocus();
		// Because the pressed buttons are forgotten, a button released after focus is lost does
		// not later produce a mouse-up on the tool.
		_isMouseDown.Clear();
	}

	private void OnActionStart(object sender, string actionName, ref bool cancel)
	{
		// Pans are skipped; for any other action the job-loop hook is armed, removing it first so
		// repeated action starts leave a single subscription.
		if (actionName == "BaseAction_ActionPan") return;
		if (Document is null) return;
		Document.OnActionJobLoop -= OnJobLoop;
		Document.OnActionJobLoop += OnJobLoop;
	}

	private void OnJobLoop(object sender, object action, ref bool cancel)
	{
		// The handler unsubscribes itself, so only the first job-loop pass after an action starts
		// sends the middle click, and only when the middle button is not already held.
		Document.OnActionJobLoop -= OnJobLoop;
		if (Mouse.MiddleButton != MouseButtonState.Pressed)
		{
			mouse_event(MOUSEEVENTF_MIDDLEDOWN, 0, 0, 0, 0);
			mouse_event(MOUSEEVENTF_MIDDLEUP, 0, 0, 0, 0);
		}
	}

	private void OnLoaded(object sender, EventArgs e)
	{
		Document.UndoHistory.PushEnable(false);
		Document.ActionStart += OnActionStart;
		// The mouse handlers read positions from this provider, which is also shared through the
		// ContentProperties attached property below.
		_mouseLocationProvider = new vdMouseLocationProvider(BaseControl, Document);
		ContentProperties.SetNavigationProvider(this, new vdNavigationProvider(Document));
		// The exporter receives a lambda rather than the document, so it reads the active document
		// at export time.
		ContentProperties.SetExporter(this, new VDrawExporter(() => Document, true, DALSARIO.MiTS.Common.Data.Rendering.RenderMode.CurrentView, null, true)
			{
				LoggerProps = (DataContext as DALSARIO.MiTS.Common.VM.ILoggerElement)?.LoggerProps
			});
		ContentProperties.SetPrinter(this, new VdLayoutPrinter(Model));
		ContentProperties.SetMouseLocationProvider(this, _mouseLocationProvider);
	}

	private void OnUnloaded(object sender, EventArgs e)
	{
		if (Document is null) return;
		// Cancels the active action until one action is left; if a cancel does not shrink the
		// list, the loop stops instead of spinning. For example, 3 actions become 2 and then 1,
		// and the loop ends.
		for (var count = Document.ActionLayout.Actions.Count; count > 1; count = Document.ActionLayout.Actions.Count)
		{
			Document.ActionLayout.ActiveAction.CancelAction(Document.ActionLayout.ActiveAction);
			if (Document.ActionLayout.Actions.Count == count) break;
		}

		Document.ActionStart -= OnActionStart;
	}

	/// <summary>
	/// A kill-focus message is marked handled while keyboard focus is inside the drawing wrapper.
	/// When the application is deactivated (wParam false), focus is moved out of the wrapper to the
	/// next element. The return value is always zero, so handled alone decides whether default
	/// processing runs.
	/// </summary>
	private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
	{
		if (msg == WM_KILLFOCUS)
		{
			handled = vdWrapper.IsKeyboardFocusWithin;
		}
		else if (msg == WM_ACTIVATEAPP && wParam.ToInt32() == WM_PARAM_FALSE)
		{
			if (vdWrapper.IsKeyboardFocusWithin)
			{
				vdWrapper.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
			}
		}

		return IntPtr.Zero;
	}

	#endregion

	/// <summary>
	/// Resolved through the wrapper on each access; it is null while the wrapper or its main
	/// control is absent, and Document and Model inherit that null.
	/// </summary>
	private VectorDraw.Professional.Control.VectorDrawBaseControl BaseControl => vdWrapper?.vdMainControl?.BaseControl;

	private vdDocument Document => BaseControl?.ActiveDocument;

	private vdLayout Model => Document?.Model;

	public InputView()
	{
		InitializeComponent();

		// BaseControl has to exist once InitializeComponent has built the XAML, because its events
		// are subscribed right away.
		BaseControl.vdMouseDown += OnMouseDown;
		BaseControl.vdMouseUp += OnMouseUp;
		BaseControl.vdMouseMove += OnMouseMove;
		BaseControl.vdKeyDown += OnKeyDown;
		BaseControl.vdMouseDoubleClick += OnMouseDoubleClick;
		BaseControl.LostFocus += OnDrawingLostFocus;

		IsKeyboardFocusWithinChanged += InputView_IsKeyboardFocusWithinChanged;
		Unloaded += OnUnloaded;
		Loaded += OnLoaded;
	}

	public ExtensionCollection Extensions
	{
		get => (ExtensionCollection)GetValue(ExtensionsProperty);
		set => SetValue(ExtensionsProperty, value);
	}

	private static void OnExtensionsChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		// Old extensions are detached and unhooked before the new ones are bound to this view's
		// document, so an extension does not stay attached after its collection is replaced.
		if (sender is InputView view)
		{
			if (e.OldValue is ExtensionCollection oldValue)
			{
				foreach (var extension in oldValue.Extensions)
				{
					extension.Detach();
				}

				oldValue.ExtensionAdded -= view.OnExtensionAdded;
				oldValue.ExtensionRemoving -= view.OnExtensionRemoved;
				oldValue.SourceChanging -= view.OnSourceChanging;
				oldValue.SourceChanged -= view.OnSourceChanged;
			}

			if (e.NewValue is ExtensionCollection newValue)
			{
				foreach (var extension in newValue.Extensions)
				{
					extension.Document = view.Document;
				}

				newValue.ExtensionAdded += view.OnExtensionAdded;
				newValue.ExtensionRemoving += view.OnExtensionRemoved;
				newValue.SourceChanging += view.OnSourceChanging;
				newValue.SourceChanged += view.OnSourceChanged;
			}
		}
	}

	private void OnSourceChanging(object sender, EventArgs e)
	{
		_allowZoom = true;
	}

	private void OnSourceChanged(object sender, EventArgs e)
	{
		_allowZoom = false;
		// Once the new source is in place, the view zooms to fit all content.
		Document?.ZoomExtents();
	}

	private void OnExtensionRemoved(object sender, ExtensionsEventArgs e)
	{
		e.Extensions.Detach();
		// After the extension is detached, a redraw is requested so the view reflects the removal.
		Document?.RequestRedraw(false);
	}

	private void OnExtensionAdded(object sender, ExtensionsEventArgs e)
	{
		// View size and center are captured before the extension gets the document, then restored
		// unless a source change is in progress, so adding an extension does not move the view.
		// The center is cloned so the saved copy is independent of the document's point. viewSize
		// has a value whenever viewCenter does, because both are null only when Document is null.
		var viewSize = Document?.ViewSize;
		gPoint viewCenter = Document?.ViewCenter.Clone() as gPoint;
		e.Extensions.Document = Document;
		if (viewCenter is not null && !_allowZoom)
		{
			Document.ViewSize = viewSize.Value;
			Document.ViewCenter = viewCenter;
		}
	}

	protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
	{
		base.OnPropertyChanged(e);
		// On a DataContext swap, the old InputVM is unhooked first; the new one is then hooked and
		// given an input provider and document properties bound to the current document.
		if (e.Property.Name == "DataContext")
		{
			if (e.OldValue is InputVM oldVM)
			{
				oldVM.DisposeRequested -= OnDispose;
				oldVM.PrematureModelClearingEvent -= OnPrematureModeClearingEvent;
				PropertyChangedEventManager.RemoveHandler(oldVM.Selection, OnSelectionChanged, string.Empty);
				PropertyChangedEventManager.RemoveHandler(oldVM, OnVMChanged, string.Empty);
			}

			if (DataContext is InputVM inputVM)
			{
				// Weak handlers are used here; they and the two events are removed again in
				// Dispose or when the DataContext changes.
				PropertyChangedEventManager.AddHandler(inputVM.Selection, OnSelectionChanged, string.Empty);
				PropertyChangedEventManager.AddHandler(inputVM, OnVMChanged, string.Empty);
				inputVM.PrematureModelClearingEvent += OnPrematureModeClearingEvent;
				inputVM.DisposeRequested += OnDispose;

				// Each new view model gets its own vdInputProvider, and the helper builds the
				// document property data from the same document and provider.
				inputVM.InputProvider = new vdInputProvider(Document);
				var documentPropertiesHelper = new DocumentPropertiesHelper(Document, inputVM.InputProvider);
				inputVM.DocumentProperties = documentPropertiesHelper.Data;
			}

			if (Document is not null)
			{
				// Polar tracking lock is set on every DataContext change, whether or not the new
				// context is an InputVM.
				Document.PolarTrackLock = true;
			}
		}
	}

	private void OnPrematureModeClearingEvent(object sender, EventArgs e)
	{
		// Removes all model entities when the view model signals that the model is being cleared
		// early.
		Document.Model.Entities.RemoveAll();
	}

	private void OnDispose(object sender, EventArgs e)
	{
		// Runs Dispose synchronously on this control's dispatcher thread.
		Dispatcher.Invoke(() => Dispose());
	}

	private void OnVMChanged(object sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "FreezeInput")
		{
			// Runs synchronously on the dispatcher and reads FreezeInput from the current
			// DataContext, not from the sender. Freezing unhooks mouse down and up and keeps keys
			// away from the tool; unfreezing hooks them again.
			Dispatcher.Invoke(() =>
			{
				if (DataContext is InputVM viewmodel)
				{
					if (viewmodel.FreezeInput)
					{
						OnFreezeMouseUp(null, null);
						_freezeKeyDown = true;
					}
					else
					{
						OnUnfreezeMouseUp(null, null);
						_freezeKeyDown = false;
					}
				}
			});
		}
	}

	private void OnSelectionChanged(object sender, PropertyChangedEventArgs e)
	{
		// The open context menu is closed asynchronously on the dispatcher, while the redraw is
		// requested immediately.
		Dispatcher.BeginInvoke(() =>
		{
			if (ContextMenu is not null) ContextMenu.IsOpen = false;
		});
		Document?.RequestRedraw(false);
	}

	public IInputTool InputTool
	{
		get => (IInputTool)GetValue(InputToolProperty);
		set => SetValue(InputToolProperty, value);
	}

	private static void OnInputToolChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
	{
		// The old tool is disposed even when the sender is not an InputView.
		if (e.OldValue is IInputTool oldValue) oldValue.Dispose();
		if (obj is not InputView inputView) return;
		// A running action other than the base ActionManager is cancelled, so the new tool starts
		// with no action in progress.
		if (inputView.Document is not null && inputView.Document.ActionLayout.ActiveAction is not ActionManager)
			inputView.Document.ActionLayout.ActiveAction.CancelAction(inputView.Document.ActionLayout.ActiveAction);
		if (e.NewValue is not IInputTool inputTool) return;
		// The new tool gets a fresh input provider on the current document and can freeze or
		// unfreeze this view's mouse handling through its events.
		inputTool.InputProvider = new vdInputProvider(inputView.Document);
		inputTool.FreezeMouseUpEvents += inputView.OnFreezeMouseUp;
		inputTool.UnfreezeMouseUpEvents += inputView.OnUnfreezeMouseUp;
	}

	public ActionRendererBase ActionRenderer
	{
		get => (ActionRendererBase)GetValue(ActionRendererProperty);
		set => SetValue(ActionRendererProperty, value);
	}

	private static void OnActionRendererChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
	{
		if (e.OldValue is ActionRendererBase oldValue) oldValue.Detach();
		// The new renderer is bound to the view's current document; the old one is only detached.
		if (e.NewValue is ActionRendererBase renderer && obj is InputView view) renderer.Document = view.Document;
	}

	private void OnMouseDown(System.Windows.Forms.MouseEventArgs e, ref bool cancel)
	{
		_isMouseDown[e.Button] = true;
		var point = _mouseLocationProvider.Position;
		// A press with no resolvable drawing position is still recorded, but the tool is not
		// notified.
		if (InputTool is not null && point.HasValue)
			InputTool.OnMouseDown(new vdMouseEventArgs(e, point.Value));
	}

	private void OnFreezeMouseUp(object sender, EventArgs e)
	{
		// Removing handlers that are not subscribed does nothing, so freezing twice still leaves
		// the control unhooked.
		BaseControl.vdMouseUp -= OnMouseUp;
		BaseControl.vdMouseDown -= OnMouseDown;
	}

	private void OnUnfreezeMouseUp(object sender, UnfreezeMouseUpEventArgs e)
	{
		// BaseControl is read once, and nothing is hooked when it is null.
		var baseControl = BaseControl;
		if (baseControl is not null)
		{
			baseControl.vdMouseUp += OnMouseUp;
			baseControl.vdMouseDown += OnMouseDown;
		}
	}

	private void OnMouseUp(System.Windows.Forms.MouseEventArgs e, ref bool cancel)
	{
		// Ignores releases with no recorded press, for example a button pressed before focus was
		// lost.
		if (!_isMouseDown.ContainsKey(e.Button) || !_isMouseDown[e.Button])
			return;
		_isMouseDown[e.Button] = false;

		// While a context menu is set, a release of any button but the right one only clears the
		// menu and is not passed to the tool. A right release goes to the tool, which can return
		// true to suppress a new menu.
		if (ContextMenu is not null && e.Button != System.Windows.Forms.MouseButtons.Right)
		{
			ContextMenu = null;
		}
		else
		{
			var preventContextMenu = false;
			var point = _mouseLocationProvider.Position;
			if (InputTool is not null && point.HasValue)
				preventContextMenu = InputTool.OnMouseUp(new vdMouseEventArgs(e, point.Value)) ;

			if (!preventContextMenu && e.Button == System.Windows.Forms.MouseButtons.Right) 
				ShowContextMenu();
		}
	}

	private void ShowContextMenu()
	{
		if (DataContext is not InputVM vm) return;
		// Only visible items are shown; when none are visible, no menu is created.
		List<IContextMenuItem> filtered = new(vm.ContextMenuItems.Where(i => i.IsVisible));
		if (!filtered.Any()) return;

		var contextMenu = new ContextMenu();
		contextMenu.ItemsSource = filtered;
		contextMenu.ItemContainerStyle = FindResource("ContextMenuItemContainerStyle") as Style;
		contextMenu.IsOpen = true;
		ContextMenu = contextMenu;
		// Clearing ContextMenu on close lets the next non-right release reach the tool again.
		ContextMenu.Closed += (o, e) => ContextMenu = null;
	}

	private void OnMouseMove(System.Windows.Forms.MouseEventArgs e, ref bool cancel)
	{
		var pt = _mouseLocationProvider.Position;
		// Moves with no resolvable drawing position are dropped.
		if (!pt.HasValue) return;
		PointD position = pt.Value;
		InputTool?.OnMouseMove(new vdMouseEventArgs(e, position));
	}

	//Freezes keyboard events while freezing mouse events is requested by an input tool
	//Handles keydown events in tool events if this view has focus
	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);
		if (_raisingKeyDown) return;

		if (!_freezeKeyDown)
		{
			ProcessKeyDown(e.Key);
		}

		// This toggles: the same key arriving twice on this path resets _prevKey to None, so the
		// second press does not suppress the next vdKeyDown.
		_prevKey = e.Key == _prevKey ? Key.None : e.Key;
	}

	private void OnKeyDown(System.Windows.Forms.KeyEventArgs e, ref bool cancel)
	{
		// Other views (i.e. docking panel or draggable view) may handle this already, discard
		if (cancel) return;

		// Converts the WinForms virtual-key value to a WPF Key so both key paths share
		// ProcessKeyDown.
		Key key = KeyInterop.KeyFromVirtualKey(e.KeyValue);
		if (!_freezeKeyDown)
		{
			// Keydown events may skip, as Command and Space are pressed and further handled in ControlBar
			var prev = _prevKey;
			// _prevKey is consumed here either way; on a match this event is skipped once. For
			// example, after the WPF path handles Enter, the vdKeyDown for Enter returns here.
			_prevKey = Key.None;
			if (prev == key) return;
		}

		// When input is frozen, or when neither the tool nor the Escape fallback takes the key,
		// the key is re-raised as a WPF KeyDown from this view so ancestors can handle it. Ctrl
		// combinations are not re-raised.
		if (_freezeKeyDown || !ProcessKeyDown(key))
		{
			if (!e.Control)
			{
				_raisingKeyDown = true;
				try
				{
					RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual(this), 0, key)
					{ RoutedEvent = Keyboard.KeyDownEvent });
				}
				finally
				{
					// Resetting the flag in finally keeps an exception from a handler from leaving
					// this view's own KeyDown handling blocked.
					_raisingKeyDown = false;
				}
			}
		}
	}

	private bool ProcessKeyDown(Key key)
	{
		// The tool gets the key first; otherwise Escape clears the view model's input mode and
		// counts as handled even when there is no InputVM. Returns true when the key is consumed.
		if (InputTool is not null && InputTool.OnKeyDown(key)) return true;
		else if (key == Key.Escape)
		{
			if (DataContext is InputVM inputVm) inputVm.InputMode = null;
			return true;
		}

		return false;
	}

	private void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs e, ref bool cancel)
	{
		var point = _mouseLocationProvider.Position;
		// Double clicks with no drawing position are dropped.
		if (InputTool is not null && point.HasValue)
			InputTool.OnMouseDoubleClick(new vdMouseEventArgs(e, point.Value));
	}

	#region IDisposable

	public void Dispose()
	{
		// Unhooks the view model, clears the model entities, detaches every extension and clears
		// the navigation provider. The wrapper is disposed last, because the earlier steps still
		// reach the document through it.
		if (DataContext is InputVM viewModel)
		{
			viewModel.DisposeRequested  -= OnDispose;
			viewModel.PrematureModelClearingEvent -= OnPrematureModeClearingEvent;
			PropertyChangedEventManager.RemoveHandler(viewModel.Selection, OnSelectionChanged, string.Empty);
			PropertyChangedEventManager.RemoveHandler(viewModel, OnVMChanged, string.Empty);
		}
		Document.Model.Entities.RemoveAll();

		var tools = Extensions?.Extensions;
		foreach (var tool in tools ?? Enumerable.Empty<IDocumentExtension>())
		{
			tool.Detach();
		}

		ContentProperties.SetNavigationProvider(this, null);
		vdWrapper.Dispose();
	}

	#endregion
}
