using System.Runtime.InteropServices;
using DALSARIO.Communication;
using DALSARIO.Communication.Enums;

namespace DALSARIO.EW3D.EWEngine.Protection
{
    /// <summary>
    /// The dongle check in front of the earthworks computations: a key must be connected and
    /// answer when it is opened.
    /// </summary>
    internal static class CheckHardLockAccess
    {
        public static bool IsDevDongleExist()
        {
            uint requiredSize = 0;
            if (SAPI.S4Enum(null, ref requiredSize) != SResultEnum.S4_SUCCESS)
                return false;
            var keys = new SENSE4_CONTEXT[requiredSize / Marshal.SizeOf(typeof(SENSE4_CONTEXT))];
            if (keys.Length == 0 || SAPI.S4Enum(keys, ref requiredSize) != SResultEnum.S4_SUCCESS)
                return false;
            var found = false;
            for (int i = 0; i < keys.Length; i++)
            {
                if (SAPI.S4Open(ref keys[i]) == SResultEnum.S4_SUCCESS)
                {
                    found = true;
                    SAPI.S4Close(ref keys[i]);
                }
            }
            return found;
        }
    }
}
