/*
 * Base for application user settings. The constructor sets defaults for the skin, the last visited
 * folder and the nested settings objects. Serialization writes these in a fixed order, together
 * with the parameters a subclass supplies through DefaultParameters.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.Data.UserSettings
{
    public abstract class UserSettings : ObservableObject, IMESSerializable
    {
        protected UserSettings()
        {
            LastVisitedFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            SkinName = "Office2007Blue";
            ThreeD = new ThreeD();
            RecentFiles = new RecentFiles();
            Layout = new Layout();
            BackupSettings = new BackupMachineSettings();
        }

        /// <summary>
        /// BackupSettings and Layout are get-only, so loading fills the existing BackupSettings in
        /// place, and Layout is never saved.
        /// </summary>
        public BackupMachineSettings BackupSettings { get; }

        public Layout Layout { get; }

        public ThreeD ThreeD
        {
            get { return Get<ThreeD>("ThreeD"); }
            set { Set(value, "ThreeD"); }
        }

        public RecentFiles RecentFiles
        {
            get { return Get<RecentFiles>("RecentFiles"); }
            set { Set(value, "RecentFiles"); }
        }

        public string SkinName
        {
            get { return Get<string>("SkinName"); }
            set { Set(value, property: "SkinName"); }
        }

        public string LastVisitedFolder
        {
            get { return Get<string>("LastVisitedFolder"); }
            set { Set(value, property: "LastVisitedFolder"); }
        }

        public abstract IMasterParameter DefaultParameters { get; }

        uint IMESSerializable.Version { get { return 1; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(SkinName);
            writer.Write(LastVisitedFolder);
            writer.Write(ThreeD);
            writer.Write(RecentFiles);
            // DefaultParameters is abstract, so the subclass decides what is written here, and the
            // same instance is read back into.
            writer.Write(DefaultParameters);
            writer.Write(BackupSettings);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            SkinName = reader.ReadString();
            LastVisitedFolder = reader.ReadString();
            // The version argument is not consulted, and the six values are read in the exact
            // order Serialize writes them. ThreeD and RecentFiles are replaced by newly read
            // objects, while DefaultParameters and BackupSettings are filled in place.
            ThreeD = reader.ReadObject<ThreeD>();
            RecentFiles = reader.ReadObject<RecentFiles>();
            reader.ReadObject(DefaultParameters);
            reader.ReadObject(BackupSettings);
        }
    }
}
