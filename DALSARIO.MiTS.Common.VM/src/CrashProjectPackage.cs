using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Backup;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities.Logs;

using Autofac.Features.Indexed;

namespace DALSARIO.MiTS.Common.VM
{
    /// <summary>
    /// Provider for log filename
    /// </summary>
    /// <remarks>
    /// Uses mutable shared state. Autofac specifies as singleton by default.
    /// Explicitly specify SingleInstance if it is not.
    /// </remarks>
    public class LogFileProvider
    {
        /// <summary>
        /// Log file name
        /// </summary>
        public string File { get; set; }
    }

    /// <summary>
    /// Class for getting packages, filesystem, settings and backup folder
    /// </summary>
    public class CrashProjectPackage
    {

        #region Properties

        /// <summary>
        /// Dialog interface
        /// </summary>
        public IFileDialogProvider Dialog { get; }

        /// <summary>
        /// Backup folder
        /// </summary>
        public BackupFactory BackFac { get; }

        /// <summary>
        /// Log manager
        /// </summary>
        public ILogManager LogManager { get; }

        /// <summary>
        /// Pack mode
        /// </summary>
        public IIndex<LogPackagingMethod, IPackagingMethod> PackageMethods { get; }

        /// <summary>
        /// Property for which file to save the package to
        /// </summary>
        public LogFileProvider FileProvider { get; }

        /// <summary>
        /// Global logger
        /// </summary>
        public ILogger Logger { get; }
        #endregion //Properties

        /// <summary>
        /// Constructor that implements all required parameters
        /// </summary>
        /// <param name="dialog"> Interface to specify where files are logged </param>
        /// <param name="backFac"> Factory to access backup folder </param>
        /// <param name="logManager"> Log manager to deal with logs </param>
        /// <param name="packageMethods"> Autofac Registration for all instances of pack methods </param>
        /// <param name="fileProvider"> File name provider </param>
        /// <param name="logger"> Global logger </param>
        public CrashProjectPackage(IFileDialogProvider dialog,
                                    BackupFactory backFac,
                                    ILogManager logManager,
                                    IIndex<LogPackagingMethod, IPackagingMethod> packageMethods,
                                    LogFileProvider fileProvider,
                                    ILogger logger)
        {
            // All dependencies are stored as given. No null checks are made.
            Dialog = dialog;
            BackFac = backFac;
            LogManager = logManager;
            // The index resolves a method lazily by key. Looking up a key that has no registration
            // throws.
            PackageMethods = packageMethods;
            // This is the same LogFileProvider instance that the file packaging method reads its
            // save path from. Setting File here changes where that method saves.
            FileProvider = fileProvider;
            Logger = logger;
        }
    }
}
