/*
 * Builds support messages from a fixed prefix, a space and the Description() text of a
 * C3DLackingAPI value. OnSwapPressurePart covers the SwapPressurePart case.
 */
using DALSARIO.Utilities.Utils;

namespace DALSARIO.Civil3DIntegrator
{
    public static class ContactC3DSupportMessage
    {
        public static string Contact3DSupportPrefix = "Please Contact Civil 3D for API support";

        public static string OnSwapPressurePart()
        {
            return OnMessage(C3DLackingAPI.SwapPressurePart);
        }

        public static string OnMessage(C3DLackingAPI eC3DLackingApi)
        {
            return Contact3DSupportPrefix + " " + eC3DLackingApi.Description();
        }
    }
}
