namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// An entity that the user names by a mark, such as "D1" for a drain.
/// </summary>
public interface IMarkedEntity
{
    string Mark { get; }
}
