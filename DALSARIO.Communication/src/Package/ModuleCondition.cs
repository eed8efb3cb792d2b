/*
 * Install state of a module, stored as a byte: 0 or 1.
 */
namespace DALSARIO.Communication.Package
{
    public enum ModuleCondition:byte
    {
        NotInstalled=0,
        Installed=1,
    }
}
