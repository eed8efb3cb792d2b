/*
 * Loads and saves two settings objects as files in ErrorLogger.OutputDirectory through an injected
 * serializer. The constructor builds defaults from the supplied factories. It replaces the user
 * settings with the saved file only if that file exists, deserializes, and has the same concrete
 * type as the defaults. Verification settings are loaded and saved by separate calls that swallow
 * errors, while SaveUserSettings lets write errors reach the caller.
 */
using System;
using System.IO;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.Data.UserSettings
{
    public class UserSettingsManager
    {
        private readonly ISerializer _serializer;
        private readonly string _userSettingFile;
        private readonly string _verificationSettingFile;
        private const string UserSettingsFile = "userSettings.dat";

        public UserSettings Settings { get; }

        public VerificationSettings VerificationSettings { get; private set; }

        public UserSettingsManager(ISerializer serializer, Func<UserSettings> defaults, Func<VerificationSettings> verificationFunc)
        {
            _serializer = serializer;
            // Both paths are computed once here, so later saves and loads use the directory as it
            // was at construction.
            _userSettingFile = GetUserSettingFile();
            _verificationSettingFile = GetVerificationSettingFile();
            try
            {
                VerificationSettings = verificationFunc();
                Settings = defaults();
                // With no saved file, the factory defaults stay in place.
                if (!File.Exists(_userSettingFile)) return;

                var userSettings = _serializer.Read<UserSettings>(_userSettingFile);

                // A file written by a different UserSettings subclass fails the type check, so the
                // defaults are kept.
                if (userSettings == null || userSettings.GetType() != Settings.GetType()) return;
                Settings = userSettings;
            }
            catch (Exception ex)
            {
                // Every failure ends here, including one from verificationFunc or from the first
                // defaults() call. defaults() runs again, and if verificationFunc threw,
                // VerificationSettings stays null.
                Settings = defaults();
            }
        }

        public void SaveVerificationSettings()
        {
            try
            {
                _serializer.Write(VerificationSettings, _verificationSettingFile);
            }
            catch (Exception ex)
            {
            }
        }

        public void LoadVerificationSettings()
        {
            try
            {
                // If reading throws, the previous VerificationSettings object is kept.
                VerificationSettings = _serializer.Read<VerificationSettings>(_verificationSettingFile);
            }
            catch (Exception ex)
            {
            }
        }

        public void SaveUserSettings()
        {
            _serializer.Write(Settings, _userSettingFile);
        }

        public static string GetUserSettingFile()
        {
            return Path.Combine(ErrorLogger.OutputDirectory, UserSettingsFile);
        }

        private static string GetVerificationSettingFile()
        {
            return Path.Combine(ErrorLogger.OutputDirectory, "VerificationSettings.dat");
        }
    }

    /// <summary>
    /// Holds three display filters for verification messages, all on by default. They are written
    /// and read as three bools in the order errors, warnings, infos.
    /// </summary>
    public class VerificationSettings : ObservableObject, IMESSerializable
    {
        public VerificationSettings()
        {
            ShowErrors = true;
            ShowInfos = true;
            ShowWarnings = true;
        }

        public bool ShowErrors
        {
            get { return Get<bool>("ShowErrors"); }
            set { Set(value, "ShowErrors"); }
        }

        public bool ShowWarnings
        {
            get { return Get<bool>("ShowWarnings"); }
            set { Set(value, "ShowWarnings"); }
        }

        public bool ShowInfos
        {
            get { return Get<bool>("ShowInfos"); }
            set { Set(value, "ShowInfos"); }
        }

        public uint Version { get { return 1; } }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(ShowErrors);
            writer.Write(ShowWarnings);
            writer.Write(ShowInfos);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            ShowErrors = reader.ReadBoolean();
            ShowWarnings = reader.ReadBoolean();
            ShowInfos = reader.ReadBoolean();
        }
    }
}
