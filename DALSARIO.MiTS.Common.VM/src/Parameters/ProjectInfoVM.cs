/*
 * Edits project details and auto-backup settings as observable properties shown in a property
 * grid. Load copies values from the two data objects into the properties, and Save writes them
 * back onto the objects passed in.
 */
using System.ComponentModel;

using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Utilities;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class ProjectInfoVM : PropertiesParameters
    {
        public void Load(ProjectInfo data, BackupSettings backup)
        {
            CompanyName = data.CompanyName;
            DesignerName = data.DesignerName;
            ProjectName = data.ProjectName;
            // Wraps the logo path with a picture-file filter for the file chooser.
            Logo = new Path(data.Logo)
            {
                Filter = "Picture|*.bmp;*.gif;*.Jpeg;*.Png;*.Tiff",
            };
            BackupInterval = backup.Interval;
            MaxBackups = backup.MaxFiles;
        }

        public override void SetToDefaults()
        {
            // Defaults are whatever freshly constructed ProjectInfo and BackupSettings hold.
            Load(new ProjectInfo(), new BackupSettings());
        }

        public void Save(ProjectInfo data, BackupSettings backup)
        {
            data.CompanyName = CompanyName;
            data.DesignerName = DesignerName;
            data.ProjectName = ProjectName;
            // Only Load sets Logo, so Save needs Load or SetToDefaults to have run first.
            data.Logo = Logo.FullPath;
            backup.Interval = BackupInterval;
            backup.MaxFiles = MaxBackups;
        }

        /// <summary>
        /// The category text starts with a tab character, which sorts ahead of letters wherever
        /// categories are ordered by their text. PropertyOrder numbering restarts within each
        /// category.
        /// </summary>
        [DisplayName("Company Name"), PropertyOrder(1), Category(@"	General")]
        public string CompanyName
        {
            get => Get<string>();
            set => Set(value);
        }

        [DisplayName("Design By"), PropertyOrder(2), Category(@"	General")]
        public string DesignerName
        {
            get => Get<string>();
            set => Set(value);
        }

        [DisplayName("Job Title"), PropertyOrder(3), Category(@"	General")]
        public string ProjectName
        {
            get =>Get<string>();
            set => Set(value);
        }

        [DisplayName("Logo File"), PropertyOrder(4), Category(@"	General")]
        public Path Logo
        {
            get => Get<Path>();
            set => Set(value);
        }

        [DisplayName("Backup Interval"), PropertyOrder(1), Category(@"Auto Backup"), Description("The time in minutes to auto backup the project. Set 0 to disable auto backup.")]
        public uint BackupInterval
        {
            get => Get<uint>();
            set => Set(value);
        }

        [DisplayName("Max. backup files"), PropertyOrder(2), Category(@"Auto Backup")]
        public uint MaxBackups
        {
            get => Get<uint>();
            set => Set(value);
        }
    }
}
