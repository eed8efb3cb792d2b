/*
 * Holds backup options as observable properties, with defaults set in the constructor: whether to
 * include the log file, how far back to collect, and a list of extensions. Writing and reading
 * follow one fixed field order, and the version number tells the reader whether the extension list
 * is present.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Common.Data.UserSettings
{
    public class BackupMachineSettings : ObservableObject, IMESSerializable
    {
        public BackupMachineSettings()
        {
            LoadDefaults();
        }

        public bool IncludeLogFile
        {
            get { return Get<bool>("IncludeLogFile"); }
            set { Set(value, "IncludeLogFile"); }
        }

        public LogFileCollectDate Duration
        {
            get { return Get<LogFileCollectDate>("Duration"); }
            set { Set(value, "Duration"); }
        }

        public List<string> Extensions
        {
            get { return Get<List<string>>("Extensions"); }
            set { Set(value, "Extensions"); }
        }

        public uint Version
        {
            get { return 2; }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(IncludeLogFile);
            writer.Write(Duration);
            writer.Write(Extensions);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            IncludeLogFile = reader.ReadBoolean();
            Duration = reader.ReadEnum<LogFileCollectDate>();

            // Version 1 data ends after Duration, so Extensions keeps its default empty list;
            // version 2 adds the list.
            if (version == 1)
                return;

            // The as cast gives null if ReadList returns anything other than a List<string>.
            Extensions = reader.ReadList<string>() as List<string>;
        }

        private void LoadDefaults()
        {
            IncludeLogFile = true;
            Duration = LogFileCollectDate.SixMonth;
            Extensions = new List<string>();
        }
    }
}
