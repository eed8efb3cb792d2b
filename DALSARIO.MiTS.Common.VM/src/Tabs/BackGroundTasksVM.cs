/*
 * Shows the current project's background task manager as a dockable tab under the "SpreadInput"
 * parent. Manager is read through the path ProjectState, then CurrentProject, then TaskManager,
 * and yields null when a link is missing. Each time Manager changes to a non-null value, the tab
 * listens for that manager's RequestFocus event and responds by activating itself. Tasks passes on
 * the manager's read-only task collection.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
  public class BackgroundTasksVM : DockElement
  {
    private ProjectState ProjectState{ get; }

    [ Delegator(nameof(ProjectState), nameof(ProjectState.CurrentProject), "TaskManager")]
    public BackgroundTasksManager Manager => ProjectState?.CurrentProject?.TaskManager;

    public BackgroundTasksVM(ProjectState state, LoggerHelpers axProp) : base("BackgroundTasks",
      new DockingConfig(DockingConfig.WPFTab) { ParentID = "SpreadInput" }, axProp)
    {
      ProjectState = state;
      // ProjectState is a get-only property that is assigned only here, so its change notification
      // is raised by hand right after the assignment.
      RaisePropertyChanged(nameof(ProjectState));

      Header = "Background Tasks";
      // This overrides the base constructor's choice. A non-null ParentID such as "SpreadInput"
      // makes the base pick DockState.Tab, so the tab would not start docked without this line.
      State = DockState.Dock;
    }

    protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnMyPropertyChanged(sender, e);
      // WPF's WeakEventManager holds the handler weakly, so the manager's event does not keep this
      // tab alive.
      if (e.PropertyName == nameof(Manager) && Manager != null) System.Windows.WeakEventManager<BackgroundTasksManager, System.EventArgs>.AddHandler(Manager, nameof(BackgroundTasksManager.RequestFocus), OnFocusRequested);
    }

    private void OnFocusRequested(object sender, System.EventArgs e)
    {
      Activate();
    }

    /// <summary>
    /// Unlike Manager, this property has no null check, so it needs a current project with a task
    /// manager.
    /// </summary>
    public ReadOnlyObservableCollection<IBackgroundTask> Tasks => Manager.Tasks;
  }
}
