using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Async;
using System;

namespace DALSARIO.MiTS.Common.VM
{
  public class LoadTracingProgress : ObservableObject, IBackgroundTask, IDisposable
  {
    /// <summary>
    /// Share of the bar per loading stage; they sum to 100.
    /// </summary>
    private static readonly int[] statePercentages = { 10, 5, 65, 20 };
    private int _state = 0;
    private readonly BackgroundTasksManager _manager;

    public LoadTracingProgress(BackgroundTasksManager manager)
    {
      _manager = manager;
      // The task is registered on construction; Dispose ends it, so always dispose.
      _manager.BeginTask(this);
    }

    public IBackgroundTask? BlockedBy => null;

    public string Description { get => "Loading tracing file"; }

    public bool IsFinished { get => Get<bool>(); private set => Set(value); }

    public int Progress { get => Get<int>(); private set => Set(value); }

    public void Update(string description, int percent)
    {
      var newProgress = 0;
      for (int i = 0; i < Math.Min(statePercentages.Length, _state); i++)
        newProgress += statePercentages[i]; // start of state
      if (_state < statePercentages.Length)
        newProgress += percent * statePercentages[_state] / 100; // in state
      // A drop means the loader moved to a new stage with percent restarting; the finished stage's
      // share is added, the stage advances, staying on the last, and percent applies to its share.
      // Example: stage 0 at 100 gives 10; then 20 gives 2, becomes 11, stage 1.
      if (newProgress < Progress)
      {
        newProgress -= percent * statePercentages[_state] / 100;
        newProgress += statePercentages[_state];
        _state++;
        if (!(_state < statePercentages.Length)) _state--;
        newProgress += percent * statePercentages[_state] / 100;
      }
      // Capped so progress never exceeds 100.
      Progress = Math.Min(100, newProgress);
    }

    public void Dispose()
    {
      Progress = 100;
      IsFinished = true;
      _manager.EndTask(this);
    }
  }
}
