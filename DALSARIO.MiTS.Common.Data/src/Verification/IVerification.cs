using System.ComponentModel;

namespace DALSARIO.MiTS.Common.Data.Verification;

/// <summary>
/// A check of the project's data, with the messages it currently reports.
/// </summary>
public interface IVerification : INotifyPropertyChanged, IDisposable
{
    IEnumerable<IVerificationOutput> Outputs { get; }

    /// <summary>True while a background check has not yet given its outputs.</summary>
    bool IsComputing { get; }

    event EventHandler OutputsChanged;
}

/// <summary>
/// One message of a check, with a suggestion, and a way to show what it is about.
/// </summary>
public interface IVerificationOutput
{
    string Message { get; }

    VerificationOutput.Level Type { get; }

    string Suggestion { get; }

    void Display();
}

/// <summary>
/// A message about one entity.
/// </summary>
public interface IEntityVerificationOutput : IVerificationOutput
{
    IMarkedEntity Entity { get; }
}

/// <summary>
/// Shows an entity, or a set of entities, to the user.
/// </summary>
public interface IEntityDisplay
{
    void Display(object parameter = null);
}

/// <summary>
/// Creates the display of an entity (or a set of them).
/// </summary>
public interface IEntityDisplayFactory<in T>
{
    IEntityDisplay Create(T entity);
}
