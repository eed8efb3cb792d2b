using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities.Docking;
using DALSARIO.MiTS.Common.UI.SF.Tabs;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Hotkeys;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        /// <summary>
        /// The view model
        /// </summary>
        private MainWindowVM _vm;

        /// <summary>
        /// Indicates whether a key down has been processed
        /// </summary>
        private bool _inKeyDown;

        public MainWindow()
        {
            InitializeComponent();
            Loaded += Window_Loaded;
        }

        /// <summary>
        /// Close command
        /// </summary>
        public ICommand CloseCommand => new SimpleCommand(() => Close());

        /// <summary>
        /// Attach to close
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, EventArgs e)
        {
            // Detached on the first load so that a later reload does not subscribe to the view
            // model twice.
            Loaded -= Window_Loaded;

            // DataContext has to be a MainWindowVM already when the window loads; AppBase sets it
            // before Show.
            MainWindowVM vm = DataContext as MainWindowVM;
            vm.Closed += OnClosed;
            vm.DialogService.Init(this);

            // The skin is set before PropertyChanged is subscribed, so this first value does not
            // go through OnVMChanged.
            vm.Skin = "Office2007Blue";
            vm.PropertyChanged += OnVMChanged;

            _vm = vm;

            SfWrapper.SetCallback(Ribbon, OnSkinApplied);
        }

        /// <summary>
        /// Reapplies the ribbon bar style to the ribbon tabs once the skin is applied
        /// </summary>
        private void OnSkinApplied()
        {
            // Only tabs whose containers exist are restyled; ContainerFromIndex returns null for
            // items not yet generated.
            for (int i = 0; i < Ribbon.Items.Count; i++)
            {
                if (Ribbon.ItemContainerGenerator.ContainerFromIndex(i) is RibbonTab tab)
                    tab.ItemContainerStyle = (Style)Ribbon.Resources[typeof(RibbonBar)];
            }
        }

        /// <summary>
        /// Skin picker selection changed
        /// </summary>
        /// <param name="d">Sender</param>
        /// <param name="e">Not used</param>
        private void SkinPicker_SelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Applies the skin when the view model's skin changes
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Property changed event args</param>
        private void OnVMChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name has to match exactly.
            if (e.PropertyName == "Skin")
            {
                ApplySkin();
            }
        }

        /// <summary>
        /// Sets the visual style of the window to the view model's skin
        /// </summary>
        private void ApplySkinInternal()
        {
            var vm = DataContext as MainWindowVM;
            SkinStorage.SetVisualStyle(this, vm.Skin);
        }

        /// <summary>
        /// Applies the skin on the dispatcher
        /// </summary>
        private void ApplySkin()
        {
            Dispatcher.Invoker(ApplySkinInternal);
        }

        /// <summary>
        /// Set the ribbon state when the ribbon state changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ribbon_RibbonStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Ribbon)d).RibbonState = Syncfusion.Windows.Tools.RibbonState.Normal;
        }

        /// <summary>
        /// Handling drops
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Drop event args</param>
        private void Window_Drop(object sender, DragEventArgs e)
        {
            DragDrop(e, true);
        }

        /// <summary>
        /// Detect drags
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Drag event args</param>
        private void Window_Drag(object sender, DragEventArgs e)
        {
            DragDrop(e, false);
        }
        /// <summary>
        /// Handles draging and dropping of a file into the program
        /// </summary>
        /// <param name="e">Event args</param>
        /// <param name="isDropped"> True if the file was dropped</param>
        private void DragDrop(DragEventArgs e, bool isDropped)
        {
            // Starts as None, so unsupported data, or a file the open command rejects, shows the
            // no-drop cursor.
            e.Effects = DragDropEffects.None;

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Only the first file of a multi-file drop is considered.
                var file = ((string[])e.Data.GetData(DataFormats.FileDrop))[0];
                var vm = DataContext as VM.MainWindowVM;
                // The drag and the drop use the same check, so the cursor matches what a drop will
                // do.
                if (vm.Open.CanExecute(file))
                {
                    if (isDropped) vm.Open.Execute(file);
                    e.Effects = DragDropEffects.Copy;
                }
            }

            // Marked handled in every case, so child controls never process the drag.
            e.Handled = true;
        }

        /// <summary>
        /// Retractible Application menu button, same menu as Standard but has caption
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Not used</param>
        private void SimpleMenuButton_Click(object sender, RoutedEventArgs e)
        {
            AppMenu.IsPopupOpen = false;
        }

        /// <summary>
        /// With this we can finally use a ribbon context menu
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void Ribbon_RibbonContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking it handled suppresses the ribbon's own context menu.
            e.Handled = true;
        }

        /// <summary>
        /// Saves the docking state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClosed(object sender, EventArgs e)
        {
            // Save docking state
            var adapter = this.GetChildOfType<Common.UI.SF.WpfUtilities.Docking.DockingAdapter>();
            // Nothing is saved when no docking adapter is found.
            adapter?.SaveState();
        }

        /// <summary>
        /// Gets the drafting window (both new and old)
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <returns>First vector draw</returns>
        private FrameworkElement GetVDraw(DependencyObject sender)
        {
            // VectorDrawWrapper is tried first, so it wins when both wrappers are present.
            FrameworkElement ret = sender.GetChildOfType<VectorDrawWrapper>();
            if (ret == null) ret = sender.GetChildOfType<VDrawWrapper>();
            return ret;
        }

        /// <summary>
        /// Override the internal key down processing
        /// </summary>
        /// <param name="e">Key event args</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // _inKeyDown stops re-entry, because the key event re-raised on the drawing control
            // bubbles back up to this window.
            if (!e.Handled & !_inKeyDown)
            {
                // A tab header is replaced by its content and a tab control by its parent, so the
                // hotkey filter and the drawing lookup see the hosting view.
                DependencyObject focus = (DependencyObject) e.OriginalSource;
                if (focus is TabItemExt tab) focus = tab.Content as DependencyObject;
                if (focus is TabControlExt tabControl) focus = tabControl.Parent;

                // Checks that it is not a text box that wants to process the key (or window wrapper indicating that it might be "wanted")
                foreach (var hotkey in _vm.Hotkeys)
                {
                    // Hotkeys other than All fire only when the key comes from the drawing wrapper
                    // or the input view.
                    if (hotkey.Applicability != HotKeyApplicability.AllArea && (focus is VectorDrawWrapper) == false &&
                        (focus is InputView) == false) continue;
                    var cmd = hotkey.GetCommand(e.Key);
                    if (cmd == null || !cmd.CanExecute(null)) continue;
                    cmd.Execute(null);
                    // The first executable hotkey wins, and the key is then not forwarded to the
                    // drawing.
                    return;

                }

                // Keys that no hotkey took go to the first drawing control under the focused
                // element.
                var vd = GetVDraw(focus);

                if (vd == null) return;
                _inKeyDown = true;
                try
                {
                    vd.RaiseEvent(e);
                }
                finally
                {
                    // Reset in finally so that a throwing drawing control does not block later
                    // keys.
                    _inKeyDown = false;
                }
            }
        }
    }
}
