/*
 * Provides user settings whose DefaultParameters is a new SewNet Parameters object, built once in
 * the constructor and read-only afterwards.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.SewNet.Data.Parameters;

namespace DALSARIO.SewNet.Data.UserSettings
{
    public class SewNetUserSettings : MiTS.Common.Data.UserSettings.UserSettings
    {
        public SewNetUserSettings() : base()
        {
            this.DefaultParameters = new Parameters.Parameters();
        }

        public override IMasterParameter DefaultParameters { get; }
    }

}
