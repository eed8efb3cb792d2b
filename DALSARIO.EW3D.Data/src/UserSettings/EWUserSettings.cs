/*
 * Bundles survey point import settings and API key settings with a default parameter set, and
 * persists only the first two, at version 5. Deserialize reads the nested settings into the
 * instances built in the constructor. Parts that an older stream lacks therefore keep their
 * constructed values, and DefaultParameters is never written.
 */
using System;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;

namespace DALSARIO.EW3D.Data.UserSettings
{
    using UserSettings = DALSARIO.MiTS.Common.Data.UserSettings.UserSettings;
    public class EWUserSettings : UserSettings, IEWUserSettings, IMESSerializable
    {
        public EWUserSettings()
        {
            this.DefaultParameters = new EW3DParameters();
            this.SurveyPointImport = new SurveyPointImport();
            this.GoogleEarth = new GoogleEarthUserSettings();
        }

        public override IMasterParameter DefaultParameters { get; }
        public GoogleEarthUserSettings GoogleEarth { get; }

        public SurveyPointImport SurveyPointImport { get; }

        uint IMESSerializable.Version => 5;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.SurveyPointImport);
            writer.Write(this.GoogleEarth);
        }

        

        /// <summary>
        /// Handles layouts before version 4. Version 1 holds only the survey import settings,
        /// version 2 adds one polygon import block and version 3 adds two. Those blocks are read
        /// into a throwaway object only to move the reader past them.
        /// </summary>
        private void DeserializeVerLessThan4(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(this.SurveyPointImport);
            if (version == 1) return;
            Polygon2DImport polygon = new Polygon2DImport();
            reader.ReadObject(polygon);
            if (version == 2) return;
            reader.ReadObject(polygon);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            if (version < 4)
            {
                this.DeserializeVerLessThan4(reader, version);
                return;
            }

            reader.ReadObject(this.SurveyPointImport);
            // Version 4 streams end here, which leaves GoogleEarth as constructed.
            if (version < 5) return;

            reader.ReadObject(this.GoogleEarth);
        }
    }
}
