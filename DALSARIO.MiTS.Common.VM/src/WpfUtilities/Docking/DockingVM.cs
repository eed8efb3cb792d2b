using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.Tabs.Print;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.VM.WpfUtilities.Docking
{
    /// <summary>
    /// Where a docked element sits.
    /// </summary>
    public enum DockSide
    {
        Tabbed,
        Right,
        Bottom
    }

    /// <summary>
    /// The state of a docked element, as the docking view shows it.
    /// </summary>
    public enum DockState
    {
        Unknown,
        Dock,
        Tab,
        Document,
        Float,
        AutoHidden,
        Hidden,
        Closed,
        Docked = Dock,
        Floating = Float,
        Hide = Hidden
    }

    /// <summary>
    /// A document or tool window of the docking view.
    /// </summary>
    public interface IDockElement : IPrintableExportable, IDisposable, System.ComponentModel.INotifyPropertyChanged
    {
        string ID { get; }

        string Header { get; set; }

        DockState State { get; set; }

        bool CanClose { get; }

        bool CanFloat { get; }

        bool CanDock { get; }

        bool CanAutoHide { get; }

        DockSide Side { get; }

        string ParentID { get; }

        string CurrentParent { get; set; }

        event EventHandler DisposeRequested;

        event EventHandler RequestHide;

        event EventHandler RequestActivate;

        void DoHide();

        void Activate();
    }

    /// <summary>
    /// The docked workspace: its documents, in the order given, and the one that is active.
    /// </summary>
    public class DockingVM : ObservableObject
    {
        public DockingVM(IEnumerable<IDockElement> documents, ILogger logger)
        {
            Documents = new ObservableCollection<IDockElement>(documents);
            Logger = logger;
        }

        public ObservableCollection<IDockElement> Documents { get; }

        public ILogger Logger { get; }

        public IDockElement ActiveDocument
        {
            get => Get<IDockElement>();
            set => Set(value);
        }
    }
}
