/*
 * Packages logs by handing the call straight to the given packaging method.
 */
using Gibraltar.Agent;

namespace DALSARIO.Utilities.Logs
{
    public class LoupeLogManager : ILogManager
    {
        public void Package(IPackagingMethod method)
        {
            method.Package();
        }
    }
}
