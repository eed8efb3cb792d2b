/*
 * Offers two actions on the map tile cache, clearing it and copying it from a backup, and shows
 * each outcome in a message box. Each property read builds a new command.
 */
using System.Windows.Input;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;

namespace DALSARIO.MiTS.Common.VM.UserSettings
{
	public class GoogleMapsCacheVM : IParameterContent
	{
		private readonly MessageBoxService _messageBoxService;
		public GoogleMapsCacheVM(MessageBoxService messageBoxService)
		{
			_messageBoxService = messageBoxService;
		}


		public ICommand ClearCache
		{
			get
			{
				return new SimpleCommand(() =>DisplayMessage(GoogleMapsCache.ClearCache(), "Clear Cache" ));
			}
		}

		/// <summary>
		/// Joins the operation name with a success or failure hint, e.g. Clear Cache plus "
		/// successful! Restart Application to see effect".
		/// </summary>
		void DisplayMessage(bool res, string operationMessage)
		{
			var message= res ?
				operationMessage + " successful! Restart Application to see effect" :
				operationMessage + " fails. Restart application and try again. Do this BEFORE you load a project" ;
			_messageBoxService.Show(message, "");
		}
		public ICommand CopyCache
		{
			get
			{
				return new SimpleCommand(() =>DisplayMessage(GoogleMapsCache.CopyFromBackup(), "Copy Cache" ));
			}
		}

        public void SetToDefaults()
        {
            return;
        }
		
		public bool PrepareCommit()
		{
            return true; 
		}
	}
}
