/*
 * Zips the project into a Backup subfolder every Interval minutes, but only when the project has
 * changed since the last backup, and deletes the oldest automatic backups beyond MaxFiles. A
 * System.Threading.Timer drives this: each tick stops the timer, runs the backup under a lock,
 * then restarts the timer unless Dispose has set the disposed flag under the same timer lock.
 * Backup names are built from the project folder name, the application version and a timestamp,
 * and end in "(Auto).zip", which is also the pattern that pruning matches.
 */
namespace DALSARIO.MiTS.Common.VM;
using System;
using System.IO;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Backup;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Utilities.Logs;

public class AutoBackup : ObservableObject, IDisposable
{
    private readonly IProject                 _project;
    private readonly string _applicationVersion;
    private readonly BackupCreator            _factory;
    private readonly ProgramStatus            _status;
    private readonly IProjectMonitorData      _monitorData;
    private readonly ILogger                  _logger;
    private          System.Threading.Timer   _timer;
    /// <summary>
    /// Starting at MinValue means the change check can never skip the first tick.
    /// </summary>
    private          DateTime                 _lastBackup;
    /// <summary>
    /// Guards _disposed so that a tick's restart and Dispose cannot interleave.
    /// </summary>
    private readonly object                   _timerLock = new object();
    private          bool                     _disposed;
    
    public BackupSettings Settings { get; private set; }

    [Delegator(nameof(Settings), nameof(BackupSettings.MaxFiles))]
    private uint MaxFiles => Settings.MaxFiles;
    [Delegator(nameof(Settings), nameof(BackupSettings.Interval))]
    private uint Interval => Settings.Interval;

    public AutoBackup(IProject project, BackupSettings settings, string applicationVersion, BackupCreator factory, ProgramStatus status, IProjectMonitorData monitorData, ILogger logger)
    {
        _project = project;
        _status = status;
        _factory = factory;
        _logger = logger;
        Settings = settings;
        base.RaisePropertyChanged(nameof(Settings));
        _applicationVersion = applicationVersion;
        _monitorData = monitorData;
        _lastBackup = DateTime.MinValue;
        // The timer starts in the constructor, so a backup can begin on a thread-pool thread
        // Interval minutes after construction.
        Start();
    }

    public void Start()
    {
        // A null backup creator or an interval of zero turns auto-backup off, and nothing is
        // scheduled.
        if (_factory == null || Interval == 0)
            return;
        // Converts minutes to milliseconds and uses the result as both the first delay and the
        // period; for example, Interval 5 gives 300000 ms.
        uint period = Interval * 60 * 1000;
        _timer = new System.Threading.Timer(OnTimerTick, null, period, period);
    }

    private void OnTimerTick(object state)
    {
        try
        {
            // The timer is disposed before backing up so a slow backup never overlaps the next
            // tick; finally restarts it unless the object has been disposed.
            Stop();
            CreateBackup();
        }
        finally
        {
            lock (_timerLock)
            {
                if (!_disposed)
                    Start();
            }
        }
    }

    public void Stop()
    {
        _timer?.Dispose();
    }

    private void CreateBackup()
    {
        lock (this)
        {
            // Skips only when the last backup is strictly newer than the last change; equal times
            // still produce a backup.
            if (_lastBackup > _monitorData.LastChange)
                return;
            string projectFolder = _project.ProjectFolder();
            if (!Directory.Exists(projectFolder))
                return;
            try
            {
                _status.Message = "Creating auto-backup...";
                string backupPath = projectFolder + "\\Backup";
                string str = FindUniqueFileName(backupPath, projectFolder);
                if (!Directory.Exists(backupPath))
                {
                    Directory.CreateDirectory(backupPath);
                }

                str = Path.Combine(backupPath, str);
                string errorMessage = string.Empty;
                // A failed backup is only logged, and _lastBackup is still set below, so the same
                // changes are not retried until a newer change arrives.
                bool isSuccess = _factory.CreateBackup(str, out errorMessage);
                if (!isSuccess)
                {
                    _logger.Error("autobackup", errorMessage);
                }

                _lastBackup = DateTime.Now;
                string[] allFiles =
                    Directory.GetFiles(backupPath, "*(Auto).zip", SearchOption.TopDirectoryOnly);
                // Only files that match the automatic-backup pattern count toward MaxFiles;
                // backups made any other way are never pruned.
                if (allFiles.Length > MaxFiles)
                {
                    RemoveOldestBackups(backupPath, allFiles);
                }

                _status.Message = "Auto-backup complete";
            }
            catch (Exception ex)
            {
                // On an exception the status message stays at "Creating auto-backup...".
                _logger.Error("autobackup", ex);
            }
        }
    }

    private string FindUniqueFileName(string backupPath, string projectDirectory)
    {
        string str1 = DateTime.Now.ToString("ddMMyyHHmmss");
        string str2 =
            $"{Path.GetFileName(projectDirectory)}-backup-{_applicationVersion}-{str1}(Auto).zip";
        string path2 = str2;
        char ch = 'a';
        int val1 = backupPath.Length;
        // Tries up to 26 names. Each candidate is cut from the front so that the folder path
        // length plus the name length is at most 258; for example, a 200-character folder and a
        // 70-character name lose their first 12 characters. If the name is taken, the next letter
        // from a to z is added to the untrimmed base name before ".zip", so the letters replace
        // each other instead of piling up.
        for (int index = 0; index < 26; ++index)
        {
            int length = Math.Max(0, val1 + path2.Length - 258);
            path2 = path2.Substring(length);
            if (!File.Exists(Path.Combine(backupPath, path2)))
            {
                str2 = path2;
                break;
            }

            path2 = Path.GetFileNameWithoutExtension(str2);
            path2 = path2 + ch.ToString() + ".zip";
            ++ch;
        }

        return path2;
    }

    private void RemoveOldestBackups(string backupPath, string[] allFiles)
    {
        // Deletes the surplus one file at a time; for example, 12 files with MaxFiles 10 gives 2
        // passes. Each pass removes the file with the earliest creation time before now, then
        // scans the folder again if another pass follows.
        int num1 = allFiles.Length - (int) MaxFiles;
        for (int index1 = 0; index1 < num1; ++index1)
        {
            DateTime now = DateTime.Now;
            int index2 = -1;
            for (int index3 = 0; index3 < allFiles.Length; ++index3)
            {
                DateTime creationTime = File.GetCreationTime(allFiles[index3]);
                if (creationTime < now)
                {
                    now = creationTime;
                    index2 = index3;
                }
            }

            if (index2 != -1)
                File.Delete(allFiles[index2]);
            if (index1 < num1 - 1)
                allFiles = Directory.GetFiles(backupPath, "*(Auto).zip",
                    SearchOption.TopDirectoryOnly);
        }
    }

    /// <summary>
    /// Because the flag is set under the timer lock, a tick that is already running sees it in its
    /// finally block and does not restart the timer.
    /// </summary>
    public void Dispose()
    {
        lock (_timerLock)
        {
            _disposed = true;
            Stop();
        }
    }
}
