/*
 * Declares a static assertion entry point that takes two doubles, a tolerance and an optional
 * message.
 */
namespace DALSARIO.Utilities
{
    public static class DebugEx
    {
        public static void Assert(double x1, double x2, double tol, string message = "")
        {
        }
    }
}
