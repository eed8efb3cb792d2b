/*
 * Road user settings that add default road parameters, survey point import settings and Google
 * Earth settings to the common user settings. The object serializes as version 2 by writing the
 * two sub-settings in a fixed order, and reading follows that same order. Version 1 data stops
 * after the survey point import settings.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.Road.Data.Parameters;

namespace DALSARIO.Road.Data.UserSettings
{
    using UserSettings = DALSARIO.MiTS.Common.Data.UserSettings.UserSettings;
    public class RoadUserSettings : UserSettings, DALSARIO.EW3D.Data.UserSettings.IEWUserSettings, IMESSerializable
    {
        public RoadUserSettings() : base()
        {
            DefaultParameters = new RoadParameters();
            SurveyPointImport = new DALSARIO.EW3D.Data.UserSettings.SurveyPointImport();
            GoogleEarth = new DALSARIO.EW3D.Data.UserSettings.GoogleEarthUserSettings();
        }

        /// <summary>
        /// These properties are get-only and set once in the constructor, so deserialization reads
        /// into the existing instances instead of replacing them.
        /// </summary>
        public override IMasterParameter DefaultParameters { get; }
        public DALSARIO.EW3D.Data.UserSettings.SurveyPointImport SurveyPointImport { get; }
        public DALSARIO.EW3D.Data.UserSettings.GoogleEarthUserSettings GoogleEarth { get; }

        /// <summary>
        /// Raising this number needs a matching version branch in Deserialize.
        /// </summary>
        uint IMESSerializable.Version => 2;
        /// <summary>
        /// DefaultParameters is not written here.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // The write order must match the read order in Deserialize, because the settings are
            // read back by position.
            writer.Write(SurveyPointImport);
            writer.Write(GoogleEarth);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(SurveyPointImport);
            // Version 1 files end after the survey point import settings, so GoogleEarth keeps its
            // defaults.
            if (version <= 1)
                return;

            reader.ReadObject(GoogleEarth);
        }
    }
}
