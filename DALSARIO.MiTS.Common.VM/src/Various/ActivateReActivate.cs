/*
 * Static pass-through for license deactivation and reactivation: DeactivateCode returns the string
 * License_DeActivator produces, and ReactiveLicense hands the given code to License_DeActivator
 * and returns its boolean result unchanged.
 */
using IntelliLock.Licensing;
using DALSARIO.Protection.Connection;
using DALSARIO.Protection.Hardlock;
using DALSARIO.Protection.OpenCriteria;
using DALSARIO.Protection.Structs;
using DALSARIO.Protection.Utils;

namespace DALSARIO.MiTS.Common.VM.Various
{
    public static class ActivateReActivate
    {
        public static string DeactivateCode()
        {
            string s = License_DeActivator.DeactivateLicense();
            return s;
        }

        public static bool ReactiveLicense(string ReactiveLicense)
        {
            return License_DeActivator.ReactivateLicense(ReactiveLicense);
        }
    }
}
