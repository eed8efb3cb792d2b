/*
 * Prepares a support e-mail in the local Outlook client with diagnostics attached. ExecuteCommand
 * hands the work to the progress service through the IProgressMonitored interface, and failures
 * reported there are shown and logged. The interface's Execute receives a calculation context,
 * whose Description shows the current step. Execute builds the mail from a template embedded in
 * the assembly and packages the logs into a temporary folder. It adds a project backup when a
 * project is open, then displays the draft for the user to send.
 */
using Autofac.Features.Indexed;
using System;
using static DALSARIO.Library.Mvvm.ObservableObject;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Backup;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.Utilities.FileOp;
using DALSARIO.Utilities.Logs;
using System.IO;
using System.Reflection;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data;
using Microsoft.Office.Interop.Outlook;
using Application = Microsoft.Office.Interop.Outlook.Application;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class SupportCommand : CommandBase, IProgressMonitored
    {
        private readonly ProjectState _state;
        private readonly BackupFactory _backupFactory;
        private readonly MessageBoxService _msgBoxSvc;
        private readonly ILogManager _logManager;
        private readonly IIndex<LogPackagingMethod, IPackagingMethod> _packagingMethods;
        private readonly LogFileProvider _fileProvider;
        private readonly IProgress _progress;
        private readonly ILogger _logger;

        public SupportCommand(ProjectState state, BackupFactory backupFactory, MessageBoxService msgBox, ILogManager logManager, IIndex<LogPackagingMethod, IPackagingMethod> packagingMethods, LogFileProvider fileProvider, IProgress progress, ILogger logger)
        {
            _state = state;
            _backupFactory = backupFactory;
            _msgBoxSvc = msgBox;
            _logManager = logManager;
            _packagingMethods = packagingMethods;
            _fileProvider = fileProvider;
            _progress = progress;
            _logger = logger;
        }

        public override bool CanExecuteCommand()
        {
            return true;
        }

        public override void ExecuteCommand()
        {
            _progress.Monitor(this).OnFailed((t) =>
            {
                _msgBoxSvc.Show(t.InnerException.ToString(), "Support");
                _logger.Error("Supprtr", t.InnerException);
            });
        }

        public void Execute(CalculationContext context)
        {
            try
            {
                context.Description = "Preparing Message...";
                // Late-bound COM creation. The object is used through dynamic calls, so member
                // names are checked only at run time. A client that is missing or not set up
                // surfaces as the COMException caught below.
                dynamic outlook = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("0006F03A-0000-0000-C000-000000000046")));
                Folder drafts = outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderDrafts) as Folder;
                _MailItem mail;
                using (var tempFile = new TmpFile(".msg"))
                {
                    // The template is embedded in the assembly and copied to a temporary .msg
                    // file, because CreateItemFromTemplate takes a file path.
                    using (var stream = GetType().Assembly.GetManifestResourceStream("DALSARIO.MiTS.Common.VM.Menu.Groups.Support.msg"))
                    {
                        using (var ms = new MemoryStream())
                        {
                            stream.CopyTo(ms);
                            File.WriteAllBytes(tempFile.Path, ms.ToArray());
                        }
                    }

                    // The item is created in the Drafts folder obtained above.
                    mail = (_MailItem)outlook.CreateItemFromTemplate(tempFile.Path, drafts);
                    using (var tempFolder = new TmpFolder())
                    {
                        context.Description = "Packaging diagnostics data...";
                        // The provider path is set before packaging so that the file packaging
                        // method writes into the temporary folder. The same path is then attached.
                        _fileProvider.File = Path.Combine(tempFolder.Path, "diagnostics.glp");
                        _logManager.Package(_packagingMethods[LogPackagingMethod.File]);
                        // olByValue copies the file into the message, so the message keeps its own
                        // copy of the file.
                        mail.Attachments.Add(_fileProvider.File, OlAttachmentType.olByValue);
                        // The project backup is attached only when a project is open and its
                        // backup succeeds; the message is displayed either way.
                        if (_state.IsProjectOpen)
                        {
                            context.Description = "Creating project backup...";
                            var newProjName =
                                $"{_state.CurrentProject.Data.ProjectName()}-backup-{Assembly.GetEntryAssembly().GetName().Version}-{DateTime.Now.ToString("ddMMyyHHmmss")}(Auto).zip";
                            var newProjPath = Path.Combine(tempFolder.Path, newProjName);
                            string result = string.Empty;
                            var bRes = _backupFactory.Create(_state.CurrentProject.Data, _logger).CreateBackup(newProjPath, out result);
                            if (bRes)
                            {
                                mail.Attachments.Add(newProjPath, OlAttachmentType.olByValue);
                            }
                            else
                            {
                                // The backup factory's result text is shown as is, with an empty
                                // caption.
                                _msgBoxSvc.Show(result, "");
                            }
                        }
                        context.Description = "Opening e-mail...";
                        // Passing false makes Display non-modal, so Execute returns while the
                        // message window stays open.
                        mail.Display(false);

                    }
                }



            }
#pragma warning disable 168
            catch (System.Runtime.InteropServices.COMException e)
#pragma warning restore 168
            {
                // Only COM failures are handled here; any other exception leaves Execute.
                _msgBoxSvc.Show("Email can't be sent; email client like MS Outlook is not setup properly?", "");
            }
        }


    }
}
