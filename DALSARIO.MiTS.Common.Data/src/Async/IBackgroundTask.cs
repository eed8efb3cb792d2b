using System.ComponentModel;

namespace DALSARIO.MiTS.Common.Data.Async
{
    /// <summary>
    /// Work running in the background, as the list of running tasks shows it.
    /// </summary>
    public interface IBackgroundTask : INotifyPropertyChanged
    {
        string Description { get; }

        /// <summary>Percent done, 0 to 100.</summary>
        int Progress { get; }

        bool IsFinished { get; }

        /// <summary>The task this one waits for, or null.</summary>
        IBackgroundTask BlockedBy { get; }
    }
}
