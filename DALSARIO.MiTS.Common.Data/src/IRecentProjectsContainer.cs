using System.Collections.ObjectModel;

namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// The recently opened project files, most recent first.
/// </summary>
public interface IRecentProjectsContainer
{
    ObservableCollection<string> Projects { get; }

    void Add(string file);

    void RemoveMissingProjectAction();
}
