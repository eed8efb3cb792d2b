/*
 * Edits backup settings: whether the log file is included, a log collection duration and a list of
 * file extensions. Load copies a data object into the view model and creates the add and delete
 * commands, so the commands are null until Load or SetToDefaults has run. The commands edit
 * ExtList in place, and Save writes the flag, duration and a copy of the list back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Parameters;
using DALSARIO.MiTS.Common.VM.Various;
using LogFileCollectDate = DALSARIO.MiTS.Common.Data.UserSettings.LogFileCollectDate;

namespace DALSARIO.MiTS.Common.VM.UserSettings
{
	public class BackupMachineSettingsVM : ObservableObject, IParameterContent
    {

        string selectedExt;
        public string SelectedExt
        {
            get
            {
                return selectedExt;
            }
            set
            {
                if (selectedExt != value)
                {
                    selectedExt = value;
                    RaisePropertyChanged("SelectedExt");
                }
            }
        }
        string newExt;
        public string NewExt
        {
            get
            {
                return newExt;
            }
            set
            {
                if (newExt != value)
                {
                    newExt = value;
                    RaisePropertyChanged("NewExt");
                }
            }
        }
        ObservableCollection<string> extList;
        [Delegator("NewExt")]
        public ObservableCollection<string> ExtList
        {
            get
            {
                return extList;
            }
            set
            {
                if (extList != value)
                {
                    extList = value;
                    RaisePropertyChanged("ExtList");
                }
            }
        }

        public ICommand AddExtCommand { get; private set; }
        public ICommand DeleteExtCommand { get; private set; }
        /// <summary>
        /// Loads a freshly constructed data object, so the defaults are whatever that type's
        /// constructor sets.
        /// </summary>
        public void SetToDefaults()
        {
            Load(new Data.UserSettings.BackupMachineSettings());
        }

        public void Load(Data.UserSettings.BackupMachineSettings data) 
        {
            IncludeLogFile = data.IncludeLogFile.ToYesNo();
            Duration = data.Duration;
            
            // The new collection copies the extensions, so edits leave data.Extensions untouched
            // until Save.
            ExtList = new ObservableCollection<string>(data.Extensions);
            // Created here rather than in a constructor, so they exist only after the first Load
            // and are replaced on each later one.
            AddExtCommand = new SimpleCommand(()=>AddExt());
            DeleteExtCommand = new SimpleCommand(()=>DeleteExt());
        }
        /// <summary>
        /// Removes the selected entry and clears the selection; if the extension appears more than
        /// once, Remove drops only the first match.
        /// </summary>
        void DeleteExt()
        {
            if(!string.IsNullOrEmpty(SelectedExt))
            {
                ExtList.Remove(SelectedExt);
                SelectedExt = null;
            }
        }
        /// <summary>
        /// Prefixes a dot, so typing txt adds .txt; empty or whitespace-only input is ignored, the
        /// text is not trimmed, no duplicate check is made, and the input box is cleared
        /// afterwards.
        /// </summary>
        void AddExt()
        {
            if(!string.IsNullOrWhiteSpace(NewExt))
            {
                ExtList.Add("." + NewExt);
                NewExt = string.Empty;
            }
            
        }
		
        public void Save(Data.UserSettings.BackupMachineSettings data) 
        {
            data.IncludeLogFile = IncludeLogFile.ToBoolean();
            data.Duration = Duration;
            // Copies the list, so later edits to ExtList do not change the saved data.
            data.Extensions = extList.ToList();
        }

        public LogFileCollectDate Duration
        {
	        get => Get<LogFileCollectDate>();
	        set => Set(value);
        }

        public Confirmation IncludeLogFile
        {
	        get => Get<Confirmation>();
	        set => Set(value);
        }

		public bool PrepareCommit()
		{
			return true;
		}
	}
}
