/*
 * User settings whose default parameters are a new PondCAD Parameters set, created once in the
 * constructor.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.PondCAD.Data.Parameters;

namespace DALSARIO.PondCAD.Data.UserSettings
{
    public class PondCADUserSettings : MiTS.Common.Data.UserSettings.UserSettings
    {
        public PondCADUserSettings()
        {
            DefaultParameters = new Parameters.Parameters();
        }
        public override IMasterParameter DefaultParameters { get; } 
    }
}
