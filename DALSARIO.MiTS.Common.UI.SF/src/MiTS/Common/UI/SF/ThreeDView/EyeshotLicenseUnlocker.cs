/*
 * Provides a static, parameterless Unlock method whose body runs no statements.
 */
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    public static class EyeshotLicenseUnlocker
    {
        public static void Unlock()
        {
        }
    }
}
