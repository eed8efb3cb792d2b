/*
 * Edits the recent-projects settings, the maximum file count and whether missing files are
 * removed, by copying them from and back to a RecentFiles data object. SetToDefaults loads a new
 * RecentFiles, so the defaults come from its constructor. No validation happens; PrepareCommit
 * always accepts.
 */
using System.Drawing.Imaging;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Parameters;

namespace DALSARIO.MiTS.Common.VM.UserSettings
{
    public class RecentProjectsVM : ObservableObject, IParameterContent
    {
        public void Load(Data.UserSettings.RecentFiles data)
        {
            MaxFiles = data.MaxFiles;
            RemoveMissingFiles = data.RemoveMissingFiles;
        }

        public void SetToDefaults()
        {
            Load(new Data.UserSettings.RecentFiles());
        }

        public void Save(RecentFiles data)
        {
            data.RemoveMissingFiles = RemoveMissingFiles;
            data.MaxFiles = MaxFiles;
        }

		public bool PrepareCommit()
		{
			return true;
		}

		public int MaxFiles
        {
            get => Get<int>();
            set => Set(value);
        }

        public bool RemoveMissingFiles
        {
            get => Get<bool>(); 
            set => Set(value);
        }

    }
}
