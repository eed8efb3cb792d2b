/*
 * Supplies user settings whose default parameters are a LoopWin Parameters object built once per
 * settings instance and exposed read-only.
 */
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.LoopWin.Data.UserSettings
{
    public class LoopWinUserSettings : DALSARIO.MiTS.Common.Data.UserSettings.UserSettings
    {
        public LoopWinUserSettings()
        {
            DefaultParameters = new Parameters.Parameters();
        }

        public override IMasterParameter DefaultParameters { get; }
    }
}
