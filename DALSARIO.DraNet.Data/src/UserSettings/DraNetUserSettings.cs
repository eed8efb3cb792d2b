/*
 * Provides the user settings, whose DefaultParameters is one Parameters instance built in the
 * constructor; the get-only property cannot be reassigned afterwards.
 */
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.DraNet.Data.UserSettings
{
    public class DraNetUserSettings : DALSARIO.MiTS.Common.Data.UserSettings.UserSettings
    {
        public DraNetUserSettings()
        {
            DefaultParameters = new Parameters.Parameters();
        }

        public override IMasterParameter DefaultParameters { get; }
    }
}
