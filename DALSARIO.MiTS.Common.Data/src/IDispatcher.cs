namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// Runs actions on the user interface thread.
/// </summary>
public interface IDispatcher
{
    /// <summary>Runs the action and waits for it.</summary>
    void Invoke(Action action);

    /// <summary>Queues the action and returns at once.</summary>
    void BeginInvoke(Action action);
}
