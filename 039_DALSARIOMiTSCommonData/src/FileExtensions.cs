namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// A file extension without its dot, and the text that file dialogs show for it.
/// </summary>
public class FileExtension
{
    public FileExtension(string extension)
    {
        Extension = extension;
    }

    public string Extension { get; }

    public string Description { get; set; }
}

/// <summary>
/// The extensions of a program's files.
/// </summary>
public abstract class FileExtensions
{
    public abstract FileExtension ProjectFileExtension { get; }

    /// <summary>
    /// Every extension that the program opens; by default only the project's.
    /// </summary>
    public virtual IEnumerable<FileExtension> AllKnownExtensions
    {
        get { yield return ProjectFileExtension; }
    }

    /// <summary>
    /// Extensions of the files exchanged with the CAD integrator; by default none.
    /// </summary>
    public virtual IEnumerable<FileExtension> IntegratorExtension => Enumerable.Empty<FileExtension>();
}
