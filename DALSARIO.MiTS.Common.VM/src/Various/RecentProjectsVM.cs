/*
 * Keeps the recent-projects list in step with the open project. When the current project's file
 * path changes to a non-null value, the path is queued on the dispatcher and added to the
 * container. Projects and the open command are exposed for binding.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;

namespace DALSARIO.MiTS.Common.VM.Various
{
  public class RecentProjectsVM : ObservableObject
  {
    private ProjectState State
    {
        get;
    }

    [Delegator(nameof(State), nameof(ProjectState.CurrentProject), "Data", "File")]
    private string CurrProjectFile => State.IsProjectOpen ? State.CurrentProject.Data.File : null;
    private readonly IRecentProjectsContainer _data;
    private readonly IDispatcher _dispatcher;
    
    public RecentProjectsVM(Open openCommand, ProjectState state, IRecentProjectsContainer data, IDispatcher dispatcher)
    {
      OpenProject = openCommand;
      State = state;
      RaisePropertyChanged(nameof(State));
      _data = data;
      _dispatcher = dispatcher;
    }
    
    protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      base.OnMyPropertyChanged(sender, args);

      if ((args.PropertyName == nameof(CurrProjectFile)) && CurrProjectFile != null)
      {
        // Deferred through BeginInvoke. AddProjectFile reads CurrProjectFile again when it runs,
        // so it records the path that is current at that moment.
        _dispatcher.BeginInvoke(new Action(AddProjectFile));
      }
    }

    private void AddProjectFile()
    {
      _data.Add(CurrProjectFile);
    }

    public ObservableCollection<string> Projects => _data.Projects;
    public ICommand OpenProject { get; }
  }
}
