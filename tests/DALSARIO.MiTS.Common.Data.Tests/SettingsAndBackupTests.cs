using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Backup;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;
using Xunit;

namespace DALSARIO.MiTS.Common.Data.Tests
{
    /// <summary>
    /// Only the tracing and export settings are stored, and they must be read in the order they are
    /// written.
    /// </summary>
    public class ModuleParameters : IMasterParameter
    {
        public bool IsUpdating { get; set; }
        public TracingSettings TracingSetting { get; } = new TracingSettings();
        public ExportFormats ExportFormats { get; } = new ExportFormats();
        public ProjectInfo ProjectInfo => null;
        public BackupSettings Backup => null;
        public CompatibilityOptions Compatibility => null;
        public TitleBlockInfo TitleBlock => null;
        public event PropertyChangedEventHandler PropertyChanged;

        public uint Version => 1;
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(TracingSetting);
            writer.Write(ExportFormats);
        }
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Both properties are read-only, so reading fills the existing instances.
            reader.ReadObject(TracingSetting);
            reader.ReadObject(ExportFormats);
        }
    }

    public class ModuleSettings : UserSettings.UserSettings
    {
        public override IMasterParameter DefaultParameters { get; } = new ModuleParameters();
    }

    /// <summary>
    /// A separate type, so settings it saves are not taken as ModuleSettings.
    /// </summary>
    public class OtherModuleSettings : ModuleSettings
    {
    }

    /// <summary>A project as a module's would be: it saves its name and copies a title block on backup.</summary>
    public class SiteProject : IProject
    {
        public string Name { get; set; }
        public string File { get; set; }
        public IMasterParameter Parameters => null;
        public TracingData TracingData => null;
        public string ProjectVersion => null;
        public void AfterOpenCorrection() { }
        /// <summary>
        /// The file written here must end up in the backup archive.
        /// </summary>
        public void BackupAction(string backupDir) => System.IO.File.WriteAllText(Path.Combine(backupDir, "title.pdf"), "title");
        public void EnsureExternalFilesPresent(string prevDir) { }
        public void SaveTracingFileInformation() { }
        public uint Version => 1;
        public void Serialize(IMESSerializer writer) => writer.Write(Name);
        public void Deserialize(IMESDeserializer reader, uint version) => Name = reader.ReadString();
    }

    public class SettingsAndBackupTests
    {
        /// <summary>
        /// Each call builds a new manager, as a fresh start of the program would.
        /// </summary>
        private static UserSettingsManager Manager<T>() where T : UserSettings.UserSettings, new()
            => new UserSettingsManager(Serializers.Binary, () => new T(), () => new VerificationSettings());

        [Fact]
        public void User_settings_saved_by_the_program_are_loaded_at_its_next_start()
        {
            using var log = new LogDir();
            var manager = Manager<ModuleSettings>();
            manager.Settings.SkinName = "Dark";
            manager.Settings.RecentFiles.MaxFiles = 3;
            manager.Settings.ThreeD.RenderType = ThreeD.RendererType.OpenGL;
            manager.Settings.DefaultParameters.TracingSetting.UseNativeFont = false;
            manager.Settings.DefaultParameters.ExportFormats.DrawingFormat = DrawingFormats.DXF2010;
            manager.Settings.BackupSettings.Extensions.Add(".tif");
            manager.SaveUserSettings();
            // Verification settings are saved apart from the user settings.
            manager.VerificationSettings.ShowInfos = false;
            manager.SaveVerificationSettings();

            var next = Manager<ModuleSettings>();
            // User settings are already loaded by the constructor, but verification settings need
            // this explicit load.
            next.LoadVerificationSettings();

            Assert.Equal(("Dark", 3, ThreeD.RendererType.OpenGL), (next.Settings.SkinName, next.Settings.RecentFiles.MaxFiles, next.Settings.ThreeD.RenderType));
            Assert.False(next.Settings.DefaultParameters.TracingSetting.UseNativeFont);
            Assert.Equal(DrawingFormats.DXF2010, next.Settings.DefaultParameters.ExportFormats.DrawingFormat);
            Assert.Equal(new[] { ".tif" }, next.Settings.BackupSettings.Extensions);
            Assert.False(next.VerificationSettings.ShowInfos);
        }

        [Fact]
        public void Settings_of_another_module_or_a_broken_file_leave_the_defaults()
        {
            using var log = new LogDir();
            var other = Manager<OtherModuleSettings>();
            other.Settings.SkinName = "Dark";
            other.SaveUserSettings();
            // Settings saved by another settings type are ignored, and the default skin stays.
            Assert.Equal("Office2007Blue", Manager<ModuleSettings>().Settings.SkinName);

            // An unreadable file still yields a ModuleSettings with defaults instead of an
            // exception.
            File.WriteAllText(UserSettingsManager.GetUserSettingFile(), "not settings");
            Assert.IsType<ModuleSettings>(Manager<ModuleSettings>().Settings);
        }

        [Fact]
        public void A_backup_zips_the_project_folder_with_the_project_saved_and_its_outside_files()
        {
            using var dir = new TempDir();
            // The file on disk holds stale text. The archive must contain the project as saved at
            // backup time.
            var project = new SiteProject { Name = "Site A", File = dir.File("site/site.mits2", "stale") };
            dir.File("site/tracing.vdcl", "drawing");
            // The .glp file is left out of the archive, while other files such as .tmp are kept.
            dir.File("site/site.glp", "lock");
            dir.File("site/notes.tmp", "notes");
            // Given without an extension; .zip is added to it.
            var zip = Path.Combine(dir.Path, "backup");

            var creator = new BackupFactory(Serializers.Binary).Create(project, null);
            Assert.True(creator.CreateBackup(zip, out var failure), failure);

            using var archive = ZipFile.OpenRead(zip + ".zip");
            Assert.Equal(new[] { "notes.tmp", "site.mits2", "title.pdf", "tracing.vdcl" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n));
            archive.GetEntry("site.mits2").ExtractToFile(Path.Combine(dir.Path, "saved.mits2"));
            Assert.Equal("Site A", Serializers.Binary.Read<SiteProject>(Path.Combine(dir.Path, "saved.mits2")).Name);
        }

        [Fact]
        public void A_project_not_yet_in_a_folder_backs_up_nothing_and_no_project_gets_no_creator()
        {
            using var dir = new TempDir();
            // The project's folder does not exist.
            var project = new SiteProject { File = Path.Combine(dir.Path, "gone", "site.mits2") };

            // This still reports success, but no archive is written.
            Assert.True(new BackupCreator(project, Serializers.Binary, null).CreateBackup(Path.Combine(dir.Path, "b.zip"), out _));
            Assert.False(File.Exists(Path.Combine(dir.Path, "b.zip")));
            Assert.Null(new BackupFactory(Serializers.Binary).Create(null, null));
        }
    }
}
