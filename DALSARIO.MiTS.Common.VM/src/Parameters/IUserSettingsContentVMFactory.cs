/*
 * Builds the parameters content view model shown for user settings.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.UserSettings;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public interface IUserSettingsContentVMFactory
    {
        ParametersContentVM Create(Data.UserSettings.UserSettings settings);
    }
}
