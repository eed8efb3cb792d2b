using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Analytics;
using DALSARIO.MiTS.Common.UI.SF.ThreeDView;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities.Docking;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using DALSARIO.Protection;
using DALSARIO.Utilities.Logs;
using LogEndReason = DALSARIO.Utilities.Logs.LogEndReason;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>
    /// A base class for an application. Contains some initialization going on
    /// </summary>
    public class AppBase : Application
    {
        /// <summary>
        /// Our logger
        /// </summary>
        private ILogger _logger;

        /// <summary>
        /// A class for saving a crashed project
        /// </summary>
        private CrashProjectPackage _createPrjPackage;

        /// <summary>
        /// The save command
        /// </summary>
        private Save _saveCommand;

        /// <summary>
        /// The project state
        /// </summary>
        private ProjectState _prjState;

        /// <summary>
        /// Derived applications must override this. If the base runs, it throws inside the init
        /// task, and the faulted continuation shows the load error.
        /// </summary>
        protected virtual IAppInitialization GetInitialization(CommonInitialization common)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Must be overridden. It is called on the UI thread before the splash exists, so the base
        /// throwing ends startup at once.
        /// </summary>
        protected virtual ISplashScreenTextsFactory GetSplashScreenDefinition()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The dialog service
        /// </summary>
        private WpfDialogService _diagSvc;

        /// <summary>
        /// The UI services
        /// </summary>
        private UIServices _uiServices;

        /// <summary>
        /// Matched as a substring of a Win32Exception message to tell the quota failure apart from
        /// any other unhandled exception.
        /// </summary>
        private const string NotEnoughCommandMessage = @"Not enough quota is available to process this command";

        /// <summary>
        /// Constructor
        /// </summary>
        public AppBase()
        {
        }

        /// <summary>
        /// Hook run on the UI thread before the splash is shown; the base does nothing.
        /// </summary>
        protected virtual void AutoUpdaterCheck()
        {
        }

        /// <summary>
        /// On start of the application, shows the splash screen
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Runs first, before any Eyeshot type is created, including the ZBuffer built during
            // early assembly loading.
            EyeshotLicenseUnlocker.Unlock();
            _logger = new LoupeLogger();
            _logger.BeginLogging();
            // Handlers are attached before anything else can fail, so crashes and the exit code
            // reach the logger.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            Exit += CurrentOnExit;

            AutoUpdaterCheck();

            // The splash VM is shared with the init task, which sets Status from a worker thread.
            var splashVM = new SplashScreenVM(GetSplashScreenDefinition());
            var splash = new Dialogs.SplashScreen {DataContext = splashVM};
            splash.Show();

            // Created before the task starts so the crash handler has them even if initialization
            // fails.
            _diagSvc = new WpfDialogService(_logger);
            _prjState = new ProjectState();
            _uiServices = new UIServices(new WPFDispatcher(), new SynchronizationContexter(), new WPFWindowElement());

            // Everything in here runs on a thread-pool thread so the splash keeps rendering. The
            // three continuations below split success, fault and cancel.
            var initTask = System.Threading.Tasks.Task.Run(() =>
            {
                splashVM.Status = "Loading Assemblies";
                EarlyAsemblyLoading();

                var fresh = new VM.Various.FreshnessCheck();

                splashVM.Status = "Preparing Application";

                // The loader gets the same project state, dialog service, logger and UI services
                // that the crash handler uses later.
                var loader = GetInitialization(new CommonInitialization(_prjState, new OokiiDialogProvider(_diagSvc),
                    _diagSvc, _logger, _uiServices));
                // Only Item1 of the result is used.
                var res = loader.Process();

                var initResult = res.Item1;
                // Protection loading is long because it not only reads the dongle 
                // information, but also how much quota is left in the dongle.

                splashVM.Status = "Checking hardlock";
                while (initResult.Protection.VerificationState == State.Waiting)
                {
                }

                // On failure the protection object is released, and shutdown is requested through
                // the UI dispatcher because this code is on a worker thread.
                if (initResult.Protection.VerificationState == State.Fail)
                {
                    DisplayNoLicenseDialog(initResult.Protection);
                    initResult.Protection.Dispose();
                    Application.Current.Dispatcher.Invoker(() => Current.Shutdown());
                    return null;
                }

                // If there is no entry assembly the version falls back to 0.0.
                InformationInserter.InsertInformation(initResult.Protection.CurrentHardlock.HardlockInfo.HardlockID,
                    (int)initResult.Protection.CurrentHardlock.HardlockInfo.SerialNumber,
                    System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version ?? new Version());

                if (!fresh.CheckFresh())
            {
                var rand = new Random();
                int randNum = rand.Next();
                string randNumHex = randNum.ToString("X8");
                string errorCode = "0x" + randNumHex;

                MessageBox.Show("Windows error " + errorCode
                        + ". Did you just change or update your system? Please contact support for help.");
                initResult.Protection.Dispose();
                Application.Current.Dispatcher.Invoker(() => Current.Shutdown());
                fresh.Dispose();
                return null;
            }
            fresh.Dispose();

            // Dongle monitoring starts only after the licence and freshness checks have passed.
            initResult.MainWindowVM.StatusBarVM.MonitorDongle();

                splashVM.Status = "Initializing UI";
            // Blocks until the UI dispatcher has worked down to idle priority, so the splash has
            // handled its pending work before the main window is built.
            Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            System.Threading.Thread.Sleep(100);

                // Set only on success. Until then the crash handler sees null and skips the
                // crash-save dialog.
                _createPrjPackage = initResult.MainWindowVM.CrashPrjPackage;
                _saveCommand = initResult.SaveCommand;

                return initResult;
            });

            // Runs on the UI thread, because the scheduler is taken from the synchronization
            // context of OnStartup.
            initTask.ContinueWith(t =>
            {
                var mainWindow = new MainWindow();
                mainWindow.DataContext = t.Result.MainWindowVM;
                // The splash stays up until the main window has rendered its first frame, so there
                // is never a moment with no window.
                mainWindow.ContentRendered += (o, ev) =>
                {
                    splash.Close();
                };
                MainWindow = mainWindow;
                mainWindow.Show();

                // Check the command line
                string[] arguments = Environment.GetCommandLineArgs();
                // Exactly one argument after the executable path is opened as a file. Any other
                // count opens nothing.
                if (arguments.Length == 2)
                {
                    t.Result.OpenCommand?.Execute(arguments[1]);
                }
            }, System.Threading.CancellationToken.None,
                System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion,
                System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
            // The error dialog is modal, so the splash closes only after the user dismisses it.
            initTask.ContinueWith(t =>
            {
                _logger.Error("App Initialization", t.Exception);

                var dialog = new MessageBoxVM {Title = "Unknown Error", Content = "Failed to load the program."};

                var view = new Dialog {DataContext = dialog, WindowStartupLocation = WindowStartupLocation.CenterScreen};
                view.ShowDialog();

                splash.Close();
            }, System.Threading.CancellationToken.None,
                System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted,
                System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
            initTask.ContinueWith(t =>
            {
                splash.Close();
            }, System.Threading.CancellationToken.None,
                System.Threading.Tasks.TaskContinuationOptions.OnlyOnCanceled,
                System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Early assemblly loading
        /// It is more efficient when the assemblies are loaded here (think multithreading)
        /// </summary>
        private static void EarlyAsemblyLoading()
        {
            // A failure here does not stop startup. Any problem with these libraries shows up when
            // they are first used.
            try
            {
                // Creating a ZBuffer forces the Eyeshot graphics assembly to load on this worker
                // thread rather than later on the UI thread.
                _ = new devDept.Graphics.ZBuffer();
                AppDomain.CurrentDomain.Load("SharpDX");
            }
            catch
            {
                // Launch anyway
            }
        }

        /// <summary>
        /// True if we are obtaining license from V2021/V2022+
        /// </summary>
        /// <returns></returns>
        protected virtual bool ObtainLicenseFromOtherVersions()
        {
            // The base returns false, so the no-licence message is shown unless a derived class
            // overrides this.
            return false;
        }

        /// <summary>
        /// Display the "no license" dialog.
        /// Largely implementation detail
        /// </summary>
        /// <param name="protection">Protection object</param>
        private void DisplayNoLicenseDialog(DALSARIO.Protection.Protection protection)
        {
            // Do not display dialog if this is the case
            if (ObtainLicenseFromOtherVersions()) return;

            var state = protection.CurrentHardlock.Status;
            MessageBox.Show(state.GetDescription() + "\n\n Authorization status is:\n\n " + state.AuthorizationStatus + "\n\n Program will now exit.\n\n Tips: Can consider restart machine/change dongle to a different USB port if you are sure the hardlock is attached or contact info@vendor.example for license authorization", "Hardlock missing", MessageBoxButton.OK);
        }

        /// <summary>
        /// Detects application close and behaves accordingly
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="exitEventArgs"></param>
        private void CurrentOnExit(object sender, ExitEventArgs exitEventArgs)
        {
            // Any non-zero exit code is logged as a crash.
            _logger.EndLogging(exitEventArgs.ApplicationExitCode == 0
                ? new LogEndReason(LogEndReason.EndStatus.Normal, "Exited normally")
                : new LogEndReason(LogEndReason.EndStatus.Crashed, "Crashed"));
        }

        /// <summary>
        /// Checks if an exception was caused by not enough quota
        /// </summary>
        /// <param name="exception">The exception</param>
        /// <returns>True if it was caused by NEQ</returns>
        private static bool IsNotEnoughQuotaCommandException(Exception exception)
        {
            // Both the exception type and the message text have to match.
            return exception is System.ComponentModel.Win32Exception &&
                   exception.Message.Contains(NotEnoughCommandMessage);
        }

        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // Thrown objects that are not Exception instances are ignored.
            if (!(unhandledExceptionEventArgs.ExceptionObject is Exception exception)) return;

            if (IsNotEnoughQuotaCommandException(exception))
            {
                // Inform the user
                _logger.Fatal("Handled Exception", exception);

                // Yes saves through the save command and No saves nothing. Either way the app is
                // not restarted.
                var dialog = ConfirmationDialogVM.CreateYesNoDialog();
                dialog.Title = "Not enough quota";
                dialog.Content =
                    "Not enough quota is available to process this command. This usually means you will need to restart your machine due to insufficient virtual memory. Program will now shut down";
                dialog.YesContent = "Save project and exit";
                dialog.NoContent = "Just exit, don't save";

                // Start the crash prj plugin
                if (_diagSvc.ShowDialog(dialog) == true && _saveCommand != null && _saveCommand.CanExecute(null))
                {
                    _saveCommand.Execute(null);
                }
            }
            else
            {
                // Secondary logger pickup
                _createPrjPackage?.Logger.Fatal("Unhandled Exception", exception);


                // Started because otherwise when app terminates we are not showing dialog.
                bool? ok = null;
                // The crash-save dialog needs the package and save command, which are only set
                // once initialization has succeeded.
                if (_prjState != null && _createPrjPackage != null && _diagSvc != null)
                {
                    CaptureCrashPrjDialogVM vm =
                        new CaptureCrashPrjDialogVM(_prjState, _saveCommand, _createPrjPackage, _logger);
                    ok = _diagSvc.ShowDialog(vm);
                }


                // On confirmation a new instance is started with the project file quoted as its
                // single argument, which matches the one-argument check at startup.
                if (_prjState.CurrentProject != null && ok == true)
                    System.Diagnostics.Process.Start(Application.ResourceAssembly.Location,
                        "\"" + _prjState.CurrentProject.Data.File + "\"");
            }
        }
    }
}
