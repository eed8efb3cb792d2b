/*
 * Asks for a project name and a parent folder and checks both through `IDataErrorInfo`, which also
 * drives whether OK is enabled. `Commit` rejects file-name characters and, after confirmation,
 * deletes an existing folder of the same name. It then creates the folder, points the project file
 * into it, remembers the parent folder in user settings and closes with true. I/O and access
 * errors are logged, shown with a help message, and close the dialog with false.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Resources;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities.Logs;
using Path = System.IO.Path;


namespace DALSARIO.MiTS.Common.VM.Dialogs
{
	public class SaveAsDialogVM : ObservableObject, IDialogVM, IDataErrorInfo
	{
		private readonly IProject _project;

		/// <summary>
		/// The name of the required file extensions in computers using this project.
		/// </summary>
		private readonly IFileExtensions _extension;


		private readonly IFileDialogProvider _dialogProvider;
		private readonly IDialogService _dialogSvc;
		private readonly UserSettingsManager _settingsManager;
		private readonly MessageBoxService _msgSrv;
		private readonly ILogger _logger;
	
		public SaveAsDialogVM(IProject project, IFileExtensions extension, IFileDialogProvider dialogProvider, IDialogService dialogSvc,UserSettingsManager settings,MessageBoxService msgSrv, ILogger logger)
		{
			_msgSrv = msgSrv;
			_logger = logger;
			_project = project;
			_extension = extension;
			_dialogProvider = dialogProvider;
			_dialogSvc = dialogSvc;
			_settingsManager = settings;
			Name = project.ProjectName();
			RootFolder = project.RootFolder();
			// A project without a root folder starts in the folder remembered from the last
			// successful commit.
			if (string.IsNullOrEmpty(RootFolder)) RootFolder = _settingsManager.Settings.LastVisitedFolder;
		}

		public string Title => _project.File == null ? "New Project" : "Save As";
		public int Width => 300;

		public int Height => 1;

		public SizeToContent SizeType => SizeToContent.WidthAndHeight;

		public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;

		public WindowStyle WindowStyle => WindowStyle.ToolWindow;

		public ResizeMode ResizeMode => ResizeMode.CanResize;

		public string Name
		{
			get => Get<string>();
			set => Set(value);
		}

		public string RootFolder
		{
			get => Get<string>();
			set => Set(value);
		}

		[Delegator(nameof(Name), nameof(RootFolder))]
		public string ProjectFolder => Path.Combine(RootFolder, Name.Trim());

		/// <summary>
		/// A `null` return from the directory dialog keeps the current folder.
		/// </summary>
		public ICommand SelectRootFolder => new SimpleCommand(() => RootFolder = _dialogProvider.ShowDirectoryDialog(RootFolder) ?? RootFolder);

		public ICommand OK => new ObservingConditionalCommand(this, nameof(CanCommit), Commit);

		public ICommand Cancel => new SimpleCommand(() => RequestClose(false));

		[Delegator(nameof(Name), nameof(RootFolder))]
		public bool CanCommit => this[nameof(Name)] == null && this[nameof(RootFolder)] == null;


		private void Commit()
		{
			try
			{
				// File-name characters are a wider set than the path characters the indexer
				// checks. A name with a slash passes validation but is stopped here.
				char[] invalidFileChars = Path.GetInvalidFileNameChars();
				if (this.Name.Any(nn => invalidFileChars.Contains(nn)))
				{
					_msgSrv.Show("File Name contains invalid characters; project not created", "");
					return;
				}

				if (System.IO.Directory.Exists(ProjectFolder))
				{
					var dialog = ConfirmationDialogVM.CreateYesNoDialog();
					dialog.Title = "Overwrite";
					dialog.Content = "There is a project under the same project location.\nOverwrite?";
					this._dialogSvc.ShowDialog(dialog);
					// A closed dialog with no answer counts as No, and nothing is written.
					if (!(dialog.Result ?? false)) return;

					// Delete the directory, so that all files in the directory are also deleted
					// User will not know what is in this directory anyway since this is all hidden stuff
					System.IO.Directory.Delete(ProjectFolder, true);
				}

				System.IO.Directory.CreateDirectory(ProjectFolder);
				// The file is named after the untrimmed name and the extension from `_extension`,
				// inside the new folder.
				_project.File = ProjectFolder + Path.DirectorySeparatorChar + Name + "." + _extension.ProjectFileExtension.Extension;
				_settingsManager.Settings.LastVisitedFolder = RootFolder;
				_settingsManager.SaveUserSettings();
				RequestClose(true);
			}
			catch (Exception ex) when (ex is System.IO.IOException || ex is System.UnauthorizedAccessException)
			{
				_logger.Warning(LogCategory.General, ex);
				string errorNumber = "Unable to Save. ";
				string except;
				// `PathTooLongException` derives from `IOException`, so it is tested before the
				// general I/O branch. `UnauthorizedAccessException` is tested first because it is
				// a separate type.
				if(ex is System.UnauthorizedAccessException)
				{
					errorNumber += $"{Menu.Commands.FileCommands.FileSaveErrorEnum.UnauthorizedAccessException}";
					except = $"Unable to save file because the project is locked by other process, please try to release the lock and save again \n\n";

					string link0 = WebsiteResources.DALSARIO100 + "/blog/error-messages-due-to-antivirus/";
					// The tripled braces in the interpolated string emit literal braces around the
					// link inside the anchor text.
					except += $"Or, it could also be due to antivirus interference, see <a>{{{link0}}}here</a> for solutions";

				}
				else if (ex is System.IO.PathTooLongException)
				{
					errorNumber += $"{Menu.Commands.FileCommands.FileSaveErrorEnum.PathTooLongException}";
					except = $"Move the project files to a shallower directories or use shorter file nameto avoid this exception";
				}
				else
				{

					errorNumber += $"{Menu.Commands.FileCommands.FileSaveErrorEnum.GeneralIOException}";
					string link0 = WebsiteResources.DALSARIO100 + "/blog/guide-on-what-to-do-when-software-crash-during-modelling-and-when-backup-a-project-file/";

					except = "";
					except += $"You may try to clear the %temp% folder manually, see <a>{{{link0}}}here</a>";
				}



				this._msgSrv.Show(except,errorNumber);
				
				// The dialog closes with false after the error is shown, so the caller sees a
				// failed save.
				RequestClose(false);
			}
			
		}

		private void RequestClose(bool result)
		{
			RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(result));
			
		}

		public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;

		public string Error => null;

		/// <summary>
		/// Returns a message for an invalid property or `null` for a valid one. `CanCommit` relies
		/// on that `null`.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				if (columnName == nameof(Name))
				{
					if (string.IsNullOrWhiteSpace(Name)) return "Please enter a project name.";
					if (Name.IndexOfAny(Path.GetInvalidPathChars()) >= 0) return "There are illegal characters in your project name, change that";
				}
				else if (columnName == nameof(RootFolder))
				{
					if (RootFolder == null) return "Please enter a project folder.";
					// The folder's existence is checked each time the indexer is queried, so a
					// folder removed while the dialog is open invalidates it.
					if (!System.IO.Directory.Exists(RootFolder)) return "Project folder does not exist.";
				}
				return null;
			}
		}
	}
}
