/*
 * Base view model for dockable panels. It holds an ID, a fixed docking configuration, logging and
 * message-box helpers, and observable header, state, current parent, printer and exporter values.
 * The close, float, dock, auto-hide, side and parent settings are read straight from the
 * configuration given to the constructor. Dispose, DoHide and Activate only raise events. The
 * docking host must subscribe to them to remove, hide or focus the element. The export hooks are
 * empty virtual methods that subclasses can override.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Tabs.Print;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
  public class DockElement : CachingObservableObject, IDockElement, ILoggerElement, IPrintableExportable
  {
    private readonly DockingConfig _config;
    public LoggerHelpers LoggerProps { get; }
    public ILogger Logger => LoggerProps.Logger;
    public MessageBoxService MessageBoxService => LoggerProps.MessageBoxService;

    public virtual IPrinter Printer
    {
      get => Get<IPrinter>();
      set => Set(value);
    }

    public virtual IExporter Exporter
    {
      get => Get<IExporter>();
      set => Set(value);
    }

    public DockElement(string id, DockingConfig config, LoggerHelpers axProperties)
    {
      LoggerProps = axProperties;
      ID = id;
      _config = config;

      // Only a Tabbed element with no parent starts docked. A Tabbed config with ParentID
      // "Properties" starts as Tab, and so does any other side with no parent.
      State = _config.Side == DockSide.Tabbed && _config.ParentID == null ? DockState.Dock : DockState.Tab;
      // ParentID stays fixed to the configuration, while CurrentParent starts at the same value
      // and can be changed later.
      CurrentParent = ParentID;
    }

    public virtual void BeforeExporting(object args)
    {
    }

    public virtual void AfterExporting(object args)
    {
    }

    #region IDockElement

    public string ID { get; }

    public string Header
    {
      get => Get<string>();
      set => Set(value);
    }

    public event EventHandler DisposeRequested;

    public DockState State
    {
      get => Get<DockState>();
      set => Set(value);
    }

    public bool CanClose => _config.CanClose;

    public bool CanFloat => _config.CanFloat;

    public bool CanDock => _config.CanDock;
    public bool CanAutoHide => _config.CanAutoHide;
    public DockSide Side => _config.Side;
    public string ParentID => _config.ParentID;

    public string CurrentParent
    {
      get => Get<string>();
      set => Set(value);
    }
    public virtual bool SetExportUnitFromExportFormat => true;

    /// <summary>
    /// Only raises DisposeRequested. Anything that must be released is left to its subscribers.
    /// </summary>
    public virtual void Dispose()
    {
      DisposeRequested?.Invoke(this, EventArgs.Empty);
    }

    public void DoHide()
    {
      RequestHide?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler RequestHide;

    public void Activate()
    {
      RequestActivate?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler RequestActivate;

    #endregion
  }
}
