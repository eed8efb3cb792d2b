using System.IO;

namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// The parts of a project's file path.
/// </summary>
public static class ProjectExtensions
{
    /// <summary>
    /// The folder the file is in; for C:\a\p.mits2, C:\a.
    /// </summary>
    public static string ProjectFolder(this IFile file) => Path.GetDirectoryName(file.File);

    /// <summary>
    /// The file name without extension; for C:\a\p.mits2, p.
    /// </summary>
    public static string ProjectName(this IFile file) => Path.GetFileNameWithoutExtension(file.File);

    /// <summary>
    /// The extension with its dot; for C:\a\p.mits2, .mits2.
    /// </summary>
    public static string FileExtension(this IFile file) => Path.GetExtension(file.File);

    /// <summary>
    /// The folder that holds the project's own folder; for C:\a\p\p.mits2, C:\a; null for an
    /// unsaved project.
    /// </summary>
    public static string RootFolder(this IFile file) => file.File == null ? null : Path.GetDirectoryName(file.ProjectFolder());
}
