using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// Something stored in, or read from, one file.
/// </summary>
public interface IFile
{
    string File { get; }
}

/// <summary>
/// A module's project: its file, parameters and tracing drawing, saved through IMESSerializable.
/// </summary>
public interface IProject : IFile, IMESSerializable
{
    new string File { get; set; }

    IMasterParameter Parameters { get; }

    TracingData TracingData { get; }

    string ProjectVersion { get; }

    /// <summary>
    /// Mends paths that point outside the folder the project was opened from.
    /// </summary>
    void AfterOpenCorrection();

    /// <summary>
    /// Copies the files the project refers to into the backup folder.
    /// </summary>
    void BackupAction(string backupDir);

    /// <summary>
    /// Copies the files the project refers to next to it after it moved from prevDir.
    /// </summary>
    void EnsureExternalFilesPresent(string prevDir);

    void SaveTracingFileInformation();
}

/// <summary>
/// Records that a project changed since it was last saved.
/// </summary>
public interface IProjectMonitorData
{
    bool IsDirty { get; }

    DateTime LastChange { get; }

    void NotifyChange();

    void OnSaved();
}

/// <summary>
/// Watches one project's data and reports each change to its IProjectMonitorData.
/// </summary>
public interface IProjectChangedMonitor
{
}
