/*
 * User settings that own an EW user settings object and a DraNet user settings object. They expose
 * parts of the EW settings and supply a fresh Parameters instance as the default parameters.
 * Serialization writes both owned objects. Reading checks the version to decide how much of the
 * stream exists.
 */
using DALSARIO.EW3D.Data.UserSettings;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Data.Parameters;

namespace DALSARIO.MiTS.Data.UserSettings
{
    public class MiTSUserSettings : MiTS.Common.Data.UserSettings.UserSettings, IEWUserSettings, IMESSerializable
    {
        private readonly EWUserSettings _ewSettings;
        private readonly DraNet.Data.UserSettings.DraNetUserSettings _dranetSettings;

        public MiTSUserSettings()
        {
            _ewSettings = new EWUserSettings();
            _dranetSettings = new DraNet.Data.UserSettings.DraNetUserSettings();
            // Created once here and returned unchanged by DefaultParameters.
            DefaultParameters = new Parameters.Parameters();
        }

        public override IMasterParameter DefaultParameters { get; }
        /// <summary>
        /// Both shortcuts read from the EW settings object owned by this instance.
        /// </summary>
        public SurveyPointImport SurveyPointImport => _ewSettings.SurveyPointImport;
        public GoogleEarthUserSettings GoogleEarth => _ewSettings.GoogleEarth;

        uint IMESSerializable.Version
        {
            get { return 3; }
        }
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(_ewSettings);
            writer.Write(_dranetSettings);
        }
        /// <summary>
        /// Trace: version 1 stored only the survey point import, so only that sub-object is filled;
        /// version 2 stores the whole EW settings; version 3 adds DraNet settings. For versions
        /// below 3, _dranetSettings keeps its defaults.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            if (version == 1)
            {
                // from version 1 to version 2
                reader.ReadObject(_ewSettings.SurveyPointImport);
                return;
            }
            reader.ReadObject(_ewSettings);

            if (version <= 2)
                return;

            reader.ReadObject(_dranetSettings);
        }
    }
}
