/*
 * Builds the parameters content view model either from a project or from user settings.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.UserSettings;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public interface IParametersContentVMFactory
    {
        ParametersContentVM Create(IProject project);

        ParametersContentVM Create(Data.UserSettings.UserSettings settings);
    }
}
