/*
 * Links background loading tasks to a progress display. When a task is added to `Manager`, its
 * `IsFinished` notifications are watched and progress monitoring of this object starts. `Execute`
 * sets the description and blocks its thread on an auto-reset event until a finished notification
 * releases it.
 */
using System.ComponentModel;
using System.Collections.Specialized;
using System.Threading;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.WpfUtilities;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
	public class TracingLoadMonitor : IProgressMonitored
	{
		private readonly IProgress _progress;
		public readonly BackgroundTasksManager Manager = new BackgroundTasksManager();

		private readonly AutoResetEvent _evt = new AutoResetEvent(false);

		public TracingLoadMonitor(IProgress progress)
		{
			_progress = progress;
			((INotifyCollectionChanged)Manager.Tasks).CollectionChanged += OnCollectionChanged;
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				// Only the first new item is watched, and it must be a `LoadTracingProgress` or
				// the cast throws.
				var cn = (LoadTracingProgress)e.NewItems[0];
				cn.PropertyChanged += OnProgressChanged;
				StartMonitor();
			}
		}

		private async void StartMonitor()
		{
			await _progress.Monitor(this);
		}

		private void OnProgressChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any `IsFinished` change sets the event, whatever its new value. The `AutoResetEvent`
			// releases one waiting `Execute` and resets itself.
			if (e.PropertyName == nameof(LoadTracingProgress.IsFinished))
				_evt.Set();
		}

		public void Execute(CalculationContext context)
		{
			context.Description = "Opening file...";
			_evt.WaitOne();
		}
	}
}
