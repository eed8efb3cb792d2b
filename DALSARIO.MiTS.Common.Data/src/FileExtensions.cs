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
public abstract class FileExtensions : IFileExtensions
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

    public bool IsKnownFile(string file) =>
        AllKnownExtensions.Any(e => string.Equals(System.IO.Path.GetExtension(file)?.TrimStart('.'), e.Extension, StringComparison.OrdinalIgnoreCase));
}

/// <summary>
/// The file types that a program opens and saves.
/// </summary>
public interface IFileExtensions
{
    FileExtension ProjectFileExtension { get; }

    IEnumerable<FileExtension> AllKnownExtensions { get; }

    IEnumerable<FileExtension> IntegratorExtension { get; }

    /// <summary>
    /// Whether the file's extension is one of AllKnownExtensions, whatever its case.
    /// </summary>
    bool IsKnownFile(string file);
}

/// <summary>
/// A program's project file type, which still opens the files of its former type.
/// </summary>
public class FileExtensionsWithLegacy : FileExtensions
{
    public FileExtensionsWithLegacy(string projectExtension, string legacyExtension)
    {
        ProjectFileExtension = new FileExtension(projectExtension);
        LegacyFileExtension = new FileExtension(legacyExtension);
    }

    public override FileExtension ProjectFileExtension { get; }

    public FileExtension LegacyFileExtension { get; }

    public override IEnumerable<FileExtension> AllKnownExtensions => base.AllKnownExtensions.Concat(new[] { LegacyFileExtension });
}
