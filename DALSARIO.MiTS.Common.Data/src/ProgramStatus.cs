using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// The program's status line: the message that the views show about what is going on.
/// </summary>
public class ProgramStatus : ObservableObject
{
    public string Message
    {
        get => Get<string>();
        set => Set(value);
    }
}

/// <summary>
/// Tells whether an undoable action is running, so that work can wait until it is over.
/// </summary>
public interface IActionMonitor : System.ComponentModel.INotifyPropertyChanged
{
    bool IsInAction { get; }

    /// <summary>
    /// Runs the work now, or, while an action runs, once it is over.
    /// </summary>
    void ExecuteAfterAction(System.Action action);
}

/// <summary>
/// How a clash between two entities is judged: they overlap, come closer than the tolerance, or
/// are clear of each other.
/// </summary>
public enum GeneralClashStatus
{
    NoClash,
    Tolerance,
    Clash,
    Comfortable = NoClash,
    Soft = Tolerance,
    Hard = Clash
}
