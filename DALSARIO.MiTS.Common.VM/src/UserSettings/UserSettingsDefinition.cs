/*
 * Builds the user settings dialog from one view model per settings page and moves settings between
 * those view models and a serialized UserSettings object. Load reads a file with the given
 * serializer and passes the result to LoadFrom, which fills each page and then calls
 * CustomLoadFrom; SaveTo writes back the same way and then calls CustomSaveTo. Subclasses add
 * pages through CreateAdditionalTreeItem and extra data through the two custom hooks.
 */
using System.Collections.Generic;
using System.Reflection;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.VM.Parameters;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.Data.UserSettings;

namespace DALSARIO.MiTS.Common.VM.UserSettings
{
    public abstract class UserSettingsDefinition<T> : IParametersDefinition<T> where T : Data.UserSettings.UserSettings
    {
        public RecentProjectsVM RecentProjects;
        public ThreeDVM ThreeD;
        public LayoutVM Layout;

        public readonly GoogleMapsCacheVM GoogleMapsCache;
        public readonly BackupMachineSettingsVM BackupMachineSettings;

        public abstract Data.FileExtension Extension { get; }
        public virtual IEnumerable<Data.FileExtension> AdditionalExtensions
        {
            get
            {
               yield return new  Data.FileExtension("mset") { Description = "User Settings" };
            }
        }

        /// <summary>
        /// Named after the entry assembly, so each application gets its own default settings file
        /// name.
        /// </summary>
        public string DefaultFileName => Assembly.GetEntryAssembly().GetName().Name;

        public UserSettingsDefinition(MessageBoxService msgSrv)
        {
            RecentProjects = new RecentProjectsVM();
            ThreeD = new ThreeDVM(msgSrv);
            Layout = new LayoutVM();
            GoogleMapsCache = new GoogleMapsCacheVM(msgSrv);
            BackupMachineSettings = new BackupMachineSettingsVM();
        }

        /// <summary>
        /// Yields the five fixed pages in display order, then any subclass pages; Items calls this
        /// on each read, so new TreeItem objects are made every time, though they wrap the same
        /// page view models.
        /// </summary>
        private IEnumerable<TreeItem> CreateTreeItems()
        {
            yield return new TreeItem { Header = "Recent Projects", Content = RecentProjects };
            yield return new TreeItem { Header = "3D View", Content = ThreeD };
            yield return new TreeItem { Header = "Layout", Content = Layout };
            yield return new TreeItem { Header = "Google Map Cache", Content = GoogleMapsCache };
			yield return new TreeItem { Header = "Backup Settings", Content = BackupMachineSettings};

            foreach (var treeItem in CreateAdditionalTreeItem()) yield return treeItem;
        }

        protected virtual IEnumerable<TreeItem> CreateAdditionalTreeItem()
        {
            yield break;
        }

        public IEnumerable<TreeItem> Items => CreateTreeItems();

        public void Load(string file, ISerializer serializer)
        {
            LoadFrom(serializer.Read<T>(file));
        }

        protected virtual void CustomLoadFrom(T data)
        {
        }

        /// <summary>
        /// GoogleMapsCache is not loaded here because it holds no settings of its own.
        /// </summary>
        public void LoadFrom(T data)
        {
            RecentProjects.Load(data.RecentFiles);
            ThreeD.Load(data.ThreeD);
            Layout.Load(data.Layout);
            BackupMachineSettings.Load(data.BackupSettings);

            // Runs after the base pages, so a subclass can rely on them already being filled.
            CustomLoadFrom(data);
        }

        protected virtual void CustomSaveTo(T data, string projectDir)
        {
        }
        /// <summary>
        /// Layout and the map cache page are not saved; Layout carries only a reset command.
        /// </summary>
        public void SaveTo(T data, string projectDir)
        {
            RecentProjects.Save(data.RecentFiles);
            ThreeD.Save(data.ThreeD);
            BackupMachineSettings.Save(data.BackupSettings);

            CustomSaveTo(data, projectDir);
        }
    }
}
